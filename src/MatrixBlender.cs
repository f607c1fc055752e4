/*
 * Animates the camera projection from its current matrix to a target over a given time by blending
 * all sixteen entries linearly. BlendToMatrix stops any running blend first, so a new request
 * starts from wherever the last one left the camera.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Camera))]
public class MatrixBlender : MonoBehaviour
{
    private Camera mainCam;

    private void Awake()
    {
        mainCam = GetComponent<Camera>();
    }

    /// <summary>
    /// Mathf.Lerp clamps t to 0..1; an entry going from 1 to 3 at time 0.25 becomes 1.5.
    /// </summary>
    public static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float time)
    {
        var matrix4x4 = new Matrix4x4();
        for (int i = 0; i < 16; i++)
        {
            matrix4x4[i] = Mathf.Lerp(from[i], to[i], time);
        }
        return matrix4x4;
    }

    private IEnumerator LerpFromTo(Matrix4x4 src, Matrix4x4 dest, float duration)
    {
        var startTime = Time.time;
        while (Time.time - startTime < duration)
        {
            mainCam.projectionMatrix = MatrixLerp(src, dest, (Time.time - startTime) / duration);
            yield return 1;
        }
        // The loop exits before t reaches 1, so this sets the exact target; with a duration of 0
        // it is the only assignment.
        mainCam.projectionMatrix = dest;
    }

    public Coroutine BlendToMatrix(Matrix4x4 targetMatrix, float duration)
    {
        StopAllCoroutines();
        return StartCoroutine(LerpFromTo(mainCam.projectionMatrix, targetMatrix, duration));
    }
}
