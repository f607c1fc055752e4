/*
 * Tweens this object's world position, Euler angles or local scale from startValues to endValues
 * along curve, timed from Start. With swapEndWithStart set, it swaps the ends and restarts the
 * clock each time the fraction reaches 1, so it ping-pongs forever. Otherwise it stops updating
 * after one pass.
 */
using UnityEngine;

public class TweenAnimation : MonoBehaviour 
{
	public AnimationType animationType;
	public AnimationCurve curve;

	public Vector3 startValues;
	public Vector3 endValues;

	public float tweenTime = 2f;

	public bool swapEndWithStart;

	private float startTime;

	private bool isActive;

	private void Awake()
	{
		this.isActive = true;
	}

	private void Start()
	{
		this.startTime = Time.time;
	}

	private void Update()
	{
		if (isActive)
		{
			Vector3 tweenValues = Curve(DeltaTime());
	
			switch (animationType)
			{
				case AnimationType.Move:
					transform.position = tweenValues;
					break;
				case AnimationType.Rotate:
					transform.eulerAngles = tweenValues;
					break;
				case AnimationType.Scale:
					transform.localScale = tweenValues;
					break;
			}

			if (swapEndWithStart)
			{
				SwapStartEnd();
			}
			else
			{
				// The exact comparison works because DeltaTime returns the literal 1f once
				// tweenTime has elapsed.
				if (this.DeltaTime() == 1)
				{
					isActive = false;
				}
			}
		}
	}

	private float DeltaTime()
	{
		float time = Time.time - startTime;
	
		if (time < tweenTime)
		{
			return time / tweenTime;
		}

		return 1f;
	}

	private void SwapStartEnd()
	{
		if (DeltaTime() == 1)
		{
			Vector3 tempVector = endValues;
		
			endValues   = startValues;
			startValues = tempVector;

			startTime = Time.time;
		}
	}

	private Vector3 Curve(float delta)
	{
		return ((endValues - startValues) * curve.Evaluate(delta)) + startValues;
	}
}
