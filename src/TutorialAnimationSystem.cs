/*
 * Runs two endless tutorial hints on UI elements. A pulse scales scaleTransform from zero to full
 * size and fades alphaShiftImage; it runs from Start and again after each touch ends. A slide
 * moves moveTransform right and back; it runs from the start of a touch. Every switch between them
 * stops all coroutines on this behaviour and restores the starting pose with ResetValues. Each
 * sequence eases a value with Curve and the clamped fraction from DeltaTime, snaps to its end
 * value, then starts the next coroutine itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TutorialAnimationSystem : MonoBehaviour 
{
	public AnimationCurve moveAnimationCurve;
	public AnimationCurve rotateAnimationCurve;
	public AnimationCurve scaleAnimationCurve;
	public AnimationCurve alphaShiftAnimationCurve;

	public float tweenTime;

	public Transform moveTransform;
	public Transform rotateTransform;
	public Transform scaleTransform;
	public Image alphaShiftImage;

	private void Start()
	{
		PressButtonSequence();	
	}

	// Update is called once per frame
	private void Update() 
	{
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Began)
			{
				SwipeButtonSequence();
			}

			if(Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				PressButtonSequence();
			}
		}
	}

	private void PressButtonSequence()
	{
		// The sequences restart themselves, so stopping all coroutines is what ends the previous
		// loop before a new one starts.
		this.StopAllCoroutines();
		ResetValues();

		StartCoroutine(ScaleSequence());
	}

	private void SwipeButtonSequence()
	{
		this.StopAllCoroutines();
		ResetValues();

		StartCoroutine(MoveSequence());
	}

	private void ResetValues()
	{
		rotateTransform.eulerAngles = Vector3.zero;
		// -140 is the left end of MoveSequence's path.
		moveTransform.localPosition = new Vector3(-140f, 0f, 0f);
		scaleTransform.localScale   = Vector3.zero;

		Color tempColor   = alphaShiftImage.color;
		      tempColor.a = 1f;

		alphaShiftImage.color = tempColor;
	}

	private IEnumerator RotateSequence()
	{
		float startTime = Time.time;
	
		// The counter adds deltaTime / tweenTime, so the loop ends after about tweenTime seconds,
		// while the eased value comes from the elapsed time measured by DeltaTime.
		for (float i = 0; i < 1; i += (Time.deltaTime / tweenTime)) 
		{
			float tweenValue = Curve(DeltaTime(startTime, tweenTime), rotateAnimationCurve, 0f, -360f);

			rotateTransform.eulerAngles = new Vector3(0f, 0f, tweenValue);

			yield return null;
		}
	
		rotateTransform.eulerAngles = Vector3.zero;
	}

	private IEnumerator MoveSequence()
	{
		float startTime = Time.time;

		for (float i = 0; i < 1f; i += (Time.deltaTime / tweenTime)) 
		{
			float tweenValue = Curve(DeltaTime(startTime, tweenTime), moveAnimationCurve, -140f, 140f);

			moveTransform.localPosition = new Vector3(tweenValue, 0f, 0f);

			yield return null;
		}
		
		moveTransform.localPosition = new Vector3(140f, 0f, 0f);

		StartCoroutine(MoveBackSequence());
	}

	private IEnumerator MoveBackSequence()
	{
		float startTime = Time.time;
		// The return slide takes a third of tweenTime; for example, 1.5 s out and 0.5 s back.
		float tweenBackTime = tweenTime / 3;

		for (float i = 0; i < 1f; i += (Time.deltaTime / tweenBackTime)) 
		{
			float tweenValue = Curve(DeltaTime(startTime, tweenBackTime), moveAnimationCurve, 140f, -140f);

			moveTransform.localPosition = new Vector3(tweenValue, 0f, 0f);

			yield return null;
		}

		moveTransform.localPosition = new Vector3(-140f, 0f, 0f);

		StartCoroutine(MoveSequence());
	}

	private IEnumerator ScaleSequence()
	{
		// Each pulse starts a new fade from the image's current colour.
		StartCoroutine(AlphaShiftSequence());

		float startTime = Time.time;
	
		for (float i = 0; i < 1; i += (Time.deltaTime / tweenTime)) 
		{
			Vector3 tweenValues = Curve(DeltaTime(startTime, tweenTime), scaleAnimationCurve, Vector3.zero, Vector3.one);

			scaleTransform.localScale = tweenValues;

			yield return null;
		}
	
		scaleTransform.localScale = Vector3.one;

		StartCoroutine(ScaleSequence());
	}

	private IEnumerator AlphaShiftSequence()
	{
		float startTime = Time.time;

		Color startColor = alphaShiftImage.color;
		Color tempColor = startColor;

		for (float i = 0; i < 1; i += (Time.deltaTime / tweenTime)) 
		{
			float tweenValue = Curve(DeltaTime(startTime, tweenTime), alphaShiftAnimationCurve, 1f, 0f);

			tempColor.a = tweenValue;

			alphaShiftImage.color = tempColor;

			yield return null;
		}
		
		// Restores the colour captured at the start, alpha included.
		alphaShiftImage.color = startColor;
	}

	private float DeltaTime(float startTime, float tweenTime)
	{
		float time = Time.time - startTime;
		
		// Gives the fraction of tweenTime elapsed, clamped at 1. For example, 0.5 s into 2 s gives
		// 0.25, and a zero tweenTime gives 1 at once.
		if (time < tweenTime)
		{
			return time / tweenTime;
		}

		return 1f;
	}

	private float Curve(float delta, AnimationCurve animationCurve, float startValue, float endValue)
	{
		// For example, start -140, end 140 and a curve value of 0.5 give 0.
		return ((endValue - startValue) * animationCurve.Evaluate(delta)) + startValue;
	}

	private Vector3 Curve(float delta, AnimationCurve animationCurve, Vector3 startValue, Vector3 endValue)
	{
		return ((endValue - startValue) * animationCurve.Evaluate(delta)) + startValue;
	}
}
