/*
 * PlayWinAnimation sends CubeZoomOut to this GameObject and starts an endless chain of 90-degree
 * turns on cubeTransform, alternating about x and y. Each RotateSequence eases from the current
 * Euler angles to those angles plus the given turn over tweenTime, snaps to the end, then starts
 * the next turn.
 */
using UnityEngine;
using System.Collections;

public class TweenGameSystem : MonoBehaviour 
{
	public float           tweenTime;
	public AnimationCurve  animationCurve;

	public Transform       cubeTransform;

	private void PlayWinAnimation()
	{
		SendMessage("CubeZoomOut");

		StartCoroutine(RotateSequence(new Vector3(90f, 0f, 0f)));
	}

	private float DeltaTime(float startTime, float tweenTime)
	{
		float time = Time.time - startTime;
		
		if (time < tweenTime)
		{
			return time / tweenTime;
		}

		return 1f;
	}

	private IEnumerator RotateSequence(Vector3 rotationDirection)
	{
		float startTime = Time.time;
	
		Vector3 startVector = cubeTransform.eulerAngles;
		Vector3 endVector   = startVector + rotationDirection;

		Vector3 tweenValues;

		for (float i = 0; i < 1; i += (Time.deltaTime / tweenTime)) 
		{
			tweenValues = Curve(DeltaTime(startTime, tweenTime), animationCurve, startVector, endVector);

			cubeTransform.eulerAngles = tweenValues;

			yield return null;
		}

		cubeTransform.eulerAngles = endVector;

		// An x turn is followed by a y turn, and a y turn by an x turn. Any other direction leads
		// to a z turn.
		if (rotationDirection == new Vector3(90f, 0f, 0f))
		{
			StartCoroutine(RotateSequence(new Vector3(0f, 90f, 0f)));
		}
		else if (rotationDirection == new Vector3(0f, 90f, 0f))
		{
			StartCoroutine(RotateSequence(new Vector3(90f, 0f, 0f)));
		}
		else
		{
			StartCoroutine(RotateSequence(new Vector3(0f, 0f, 90f)));
		}
	}

	private Vector3 Curve(float delta, AnimationCurve animationCurve, Vector3 startVector, Vector3 endVector)
	{
		return ((endVector - startVector) * animationCurve.Evaluate(delta)) + startVector;
	}
}
