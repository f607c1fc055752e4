// Stand-in for the EasyTween UI animation plug-in: each call closes, then the next opens, the object by its scale.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EasyTween : MonoBehaviour
{
    public float duration = 0.25f;
    public UnityEvent onCloseEnd = new UnityEvent();

    bool open = true;

    public void OpenCloseObjectAnimation()
    {
        open = !open;
        StopAllCoroutines();
        StartCoroutine(ScaleSequence(open ? 1f : 0f));
    }

    IEnumerator ScaleSequence(float target)
    {
        float start = transform.localScale.x;
        for (float t = 0; t < 1; t += Time.deltaTime / duration)
        {
            transform.localScale = Vector3.one * Mathf.Lerp(start, target, t);
            yield return null;
        }
        transform.localScale = Vector3.one * target;
        if (!open) onCloseEnd.Invoke();
    }
}
