/*
 * Scrolls a camera pivot vertically with touch drags. Every frame with a touch, the pivot moves by
 * the frame's drag. A tween then starts toward the nearest whole-number height, or toward a limit
 * once the pivot passes bottomLimit or topLimit. The tween restarts every touch frame, so it only
 * runs to the end after the finger lifts.
 */
using System.Collections;
using UnityEngine;

public class LevelSelectionMovementSystem : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float bottomLimit;
    public float topLimit;
    public float sensivity = 0.01f;
    public float tweenTime = 0.2f;

    public Transform cameraPivot;
    
    private Vector2 touchPosition;
    private Vector3 cameraPosition; 
    private float dragAmount;

    void Update()
    {
        // On Began the reference point is reset, so the first frame's drag is zero.
        if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            touchPosition = Input.GetTouch(0).position;
        }

        if(Input.touchCount > 0)
        {
            CalculateDrag();
            MoveCamera();
        }
    }

    void CalculateDrag()
    {
        // The sign is inverted: 100 px of upward finger movement with sensitivity 0.01 gives −1,
        // which moves the camera down.
        dragAmount = (touchPosition - Input.GetTouch(0).position).y * sensivity;
        touchPosition = Input.GetTouch(0).position;
    }

    void MoveCamera()
    {
        cameraPosition = cameraPivot.position;
        cameraPosition.y += dragAmount;
        cameraPivot.position = cameraPosition;

        if(cameraPosition.y < bottomLimit)
        {
            StopAllCoroutines();
            // Past a limit, the pivot stays where the drag put it for this frame and then tweens
            // back to that limit.
            cameraPosition.y = bottomLimit;
            StartCoroutine(MoveSequence(cameraPosition));
        }
        else if(cameraPosition.y > topLimit)
        {
            StopAllCoroutines();
            cameraPosition.y = topLimit;
            StartCoroutine(MoveSequence(cameraPosition));
        }
        else
        {
            StopAllCoroutines();
            // Inside the limits, the target is the nearest whole unit; for example, 2.4 tweens to
            // 2.
            cameraPosition.y = Mathf.Round(cameraPosition.y);
            StartCoroutine(MoveSequence(cameraPosition));
        }
    }

    //Move Sequence
    IEnumerator MoveSequence(Vector3 endVector)
    {
        float startTime = Time.time;
        Vector3 startVector = cameraPivot.position;
        
        // The loop counts frames by t, but the position comes from elapsed Time.time; both cover
        // tweenTime.
        for(float t = 0.0f; t < 1.0f; t += Time.deltaTime / tweenTime)
        {
            Vector3 tweenValues = Curve(DeltaTime(startTime,tweenTime),startVector,endVector);
            cameraPivot.position = tweenValues;

            yield return null;
        }

        // Forces the exact end point whether or not the curve reached it.
        cameraPivot.position = endVector;
    }

    // Returns DeltaTime
    float DeltaTime(float startTime, float tweenTime)
    {
        float timeSinceStarted = Time.time - startTime;

        if(timeSinceStarted < tweenTime)
        {
            return timeSinceStarted / tweenTime;
        }

        return 1f;
    }

    //Returns Current Lerp Value
    Vector3 Curve(float delta, Vector3 startVector, Vector3 endVector)
    {
        // The curve turns progress (0 to 1) into a blend factor; an evaluated value of 0.5 puts
        // the pivot halfway.
        return ((endVector - startVector) * animationCurve.Evaluate(delta)) + startVector;
    }
}
