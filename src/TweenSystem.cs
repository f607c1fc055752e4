/*
 * Plays entrance and unlock tweens as coroutines. On Start, if playStartingAnim is set and the
 * StartsFromIntro preference is 1 or unset, it disables game input by message and starts each
 * entry of startingTweenComponent as its own coroutine, all at once. It then sets the preference
 * to 0 so later loads skip the entrance. Entries tween a transform, an Image colour or an Image
 * alpha, and transform entries can send EnableGameInput when done. OnLevelUnlock separately fades
 * each level's _BorderColor material property to its difficulty colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class TweenSystem : MonoBehaviour 
{
	public float animationSpeedMultiplier = 1.0f;

	public float defaultTweenTime;
	public float defaultDelayTime;

	public Color[] difficultyColors;

	public TweenComponent startingTweenComponent;
	public bool playStartingAnim;

	private void Start()
	{
		// The && keeps CheckPlayerPrefData, and its DisableGameInput message, from running when
		// playStartingAnim is off.
		if (playStartingAnim && CheckPlayerPrefData())
		{
			PlayAnimationList(startingTweenComponent.levelAnimationComponents);
			PlayerPrefs.SetInt("StartsFromIntro", 0);
		}
	}

	/// <summary>
	/// Each opened level's border tweens to the colour of its difficulty.
	/// </summary>
	private void OnLevelUnlock(Transform[] levels)
	{
		foreach (Transform level in levels)
		{
			Color startColor = level.GetComponent<MeshRenderer>().material.GetColor("_BorderColor");

			// The level's difficulty must be a valid index into difficultyColors. The tween starts
			// from the current border colour.
			StartCoroutine(BorderColorTweenSequence(level, startColor, difficultyColors[level.GetComponent<LevelComponent>().difficulty], defaultTweenTime, defaultDelayTime));
		}
	}

	private bool CheckPlayerPrefData()
	{
		// A missing key counts as 1.
		if (PlayerPrefs.GetInt("StartsFromIntro", 1) == 1)
		{
			this.SendMessage("DisableGameInput");
			return true;
		}

		return false;
	}

	private void PlayAnimationList(List<LevelAnimationComponent> tweenAnimations)
	{
		foreach (LevelAnimationComponent levelAnimationComponent in tweenAnimations)
		{
			Vector3 startTweenVector;
			Vector3 endTweenVector;

			switch (levelAnimationComponent.animationType)
			{
				case AnimationType.Move:
					startTweenVector = levelAnimationComponent.targetTransform.position;
					break;
				case AnimationType.Rotate:
					startTweenVector = levelAnimationComponent.targetTransform.eulerAngles;
					break;
				case AnimationType.Scale:
					startTweenVector = levelAnimationComponent.targetTransform.localScale;
					break;
				default:
					startTweenVector = Vector3.zero;
					endTweenVector   = Vector3.zero;
					break;
			}

			// The tween always starts from the entry's startVector3, replacing what the switch
			// read from the transform.
			startTweenVector = levelAnimationComponent.startVector3;
			endTweenVector   = levelAnimationComponent.endVector3;
			
			if (levelAnimationComponent.useCurrentPointAsEndPoint)
			{
				// localPosition is used here whatever the animation type is.
				endTweenVector = levelAnimationComponent.targetTransform.localPosition;
			}

			if (levelAnimationComponent.animationType == AnimationType.Color)
			{
				// Colour entries use their times as given, without animationSpeedMultiplier, and
				// ignore the curve.
				StartCoroutine(ColorTweenSequence(levelAnimationComponent.targetTransform, levelAnimationComponent.startColor, levelAnimationComponent.endColor, levelAnimationComponent.tweenTime, levelAnimationComponent.delayTime));
			}
			else if (levelAnimationComponent.animationType == AnimationType.ImageAlpha)
			{
				// Alpha entries use only tweenTime, with no delay, curve or multiplier.
				StartCoroutine(ImageAlphaShiftSequence(levelAnimationComponent.targetTransform.GetComponent<Image>(), levelAnimationComponent.tweenTime));
			}
			else
			{
				// Transform tweens are sped up by animationSpeedMultiplier; for example, tweenTime
				// 1 with a multiplier of 2 gives 0.5 s.
				StartCoroutine(TweenSequence( levelAnimationComponent.animationType, 
				                             levelAnimationComponent.animationCurve, 
				                             levelAnimationComponent.targetTransform, 
				                             startTweenVector, 
				                             endTweenVector, 
				                             levelAnimationComponent.tweenTime / animationSpeedMultiplier, 
				                             levelAnimationComponent.delayTime / animationSpeedMultiplier,
											 levelAnimationComponent.sendStartInputMessage));
			}
		}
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

	private IEnumerator TweenSequence(AnimationType animationType, AnimationCurve animationCurve, Transform targetTransform, Vector3 startVector, Vector3 endVector, float tweenTime, float delayTime, bool sendMessage)
	{
		// During the delay the target is pinned to its start value every frame. The counter starts
		// at 0, so the body runs once even with zero delay, and the tween begins a frame later.
		for (float i = 0; i < 1; i += (Time.deltaTime / delayTime)) 
		{
			switch (animationType)
			{
				case AnimationType.Move:
					targetTransform.localPosition = startVector;
					break;
				case AnimationType.Rotate:
					targetTransform.eulerAngles = startVector;
					break;
				case AnimationType.Scale:
					targetTransform.localScale = startVector;
					break;
			}

			yield return null;
		}
	
		float startTime = Time.time;
		Vector3 tweenValues;

		for (float i = 0; i < 1; i += (Time.deltaTime / tweenTime)) 
		{
			// Move writes localPosition here, not the world position.
			tweenValues = Curve(DeltaTime(startTime, tweenTime), animationCurve, startVector, endVector);

			switch (animationType)
			{
				case AnimationType.Move:
					targetTransform.localPosition = tweenValues;
					break;
				case AnimationType.Rotate:
					targetTransform.eulerAngles = tweenValues;
					break;
				case AnimationType.Scale:
					targetTransform.localScale = tweenValues;
					break;
			}

			yield return null;
		}

		// Snaps to the exact end value, since the last frame's fraction may be below 1.
		switch (animationType)
		{
			case AnimationType.Move:
				targetTransform.localPosition = endVector;
				break;
			case AnimationType.Rotate:
				targetTransform.eulerAngles = endVector;
				break;
			case AnimationType.Scale:
				targetTransform.localScale = endVector;
				break;
		}

		if (sendMessage)
		{
			// This pairs with the DisableGameInput message sent in CheckPlayerPrefData.
			this.SendMessage("EnableGameInput");	
		}
	}

	private IEnumerator ColorTweenSequence(Transform targetTransform, Color startColor, Color endColor, float tweenTime, float delayTime)
	{
		Image targetImage = targetTransform.GetComponent<Image>();

		// Set before the delay so the start colour shows while waiting.
		targetImage.color = startColor;

		for (float i = 0; i < 1; i += (Time.deltaTime / delayTime)) 
		{
			yield return null;
		}

		for (float i = 0; i < 1; i += (Time.deltaTime / tweenTime)) 
		{
			// A linear fade that uses the loop counter directly, with no curve.
			Color tempColor = Color.Lerp(startColor, endColor, i);

			targetImage.color = tempColor;

			yield return null;
		}

		targetImage.color = endColor;
	}

	private IEnumerator BorderColorTweenSequence(Transform targetTransform, Color startColor, Color endColor, float tweenTime, float delayTime)
	{
		MeshRenderer targetRenderer = targetTransform.GetComponent<MeshRenderer>();

		for (float i = 0; i < 1; i += (Time.deltaTime / delayTime)) 
		{
			// The start colour is rewritten on every frame of the delay.
			targetRenderer.material.SetColor("_BorderColor", startColor);
			
			yield return null;
		}
		
		for (float i = 0; i < 1; i += (Time.deltaTime / tweenTime)) 
		{
			Color tempColor = Color.Lerp(startColor, endColor, i);

			targetRenderer.material.SetColor("_BorderColor", tempColor);
			
			yield return null;
		}

		targetRenderer.material.SetColor("_BorderColor", endColor);
	}

	private IEnumerator ImageAlphaShiftSequence(Image targetImage, float colorShiftTime)
	{
		Color tempColor = targetImage.color;
		
		// Alpha starts at 0, and the RGB comes from the image's current colour.
		tempColor.a = 0f;
		targetImage.color = tempColor;
		
		for (float i = 0; i < 1; i += (Time.deltaTime / colorShiftTime)) 
		{
			float tweenValue = Mathf.Lerp(0, 1, i);
			
			tempColor.a = tweenValue;
			
			targetImage.color   = tempColor;
			
			yield return null;
		}
		
		tempColor.a = 1f;
		targetImage.color = tempColor;
	}

	private Vector3 Curve(float delta, AnimationCurve animationCurve, Vector3 startVector, Vector3 endVector)
	{
		return ((endVector - startVector) * animationCurve.Evaluate(delta)) + startVector;
	}
}
