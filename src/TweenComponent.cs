/*
 * Holds a list of tween descriptions that TweenSystem plays. LevelAnimationComponent is
 * serializable, so its entries can be edited in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenComponent : MonoBehaviour 
{
	public List<LevelAnimationComponent> levelAnimationComponents = new List<LevelAnimationComponent>();
}

[System.Serializable]
public class LevelAnimationComponent
{
	public AnimationType animationType;

	public Transform targetTransform;

	public AnimationCurve animationCurve;

	public Vector3 startVector3;
	public Vector3 endVector3;

	public Color startColor;
	public Color endColor;

	public float tweenTime;
	public float delayTime;

	[Header("Extras")]
	public bool useCurrentPointAsEndPoint;

	/// <summary>
	/// When set, TweenSystem sends EnableGameInput once this entry's transform tween finishes.
	/// </summary>
	public bool sendStartInputMessage;

	/// <summary>
	/// Neither constructor sets animationCurve or the Extras flags. The colour constructor leaves
	/// both vectors zero, and the vector constructor leaves both colours zero.
	/// </summary>
	public LevelAnimationComponent(AnimationType _animationType, Transform _targetTransform, Color _startColor, Color _endColor, float _tweenTime, float _delayTime)
	{
		animationType = _animationType;

		targetTransform = _targetTransform;

		this.startColor = _startColor;
		this.endColor   = _endColor;

		this.tweenTime  = _tweenTime;
		this.delayTime  = _delayTime;
	}

	public LevelAnimationComponent(AnimationType _animationType, Transform _targetTransform, Vector3 _startVector, Vector3 _endVector, float _tweenTime, float _delayTime)
	{
		animationType = _animationType;

		targetTransform = _targetTransform;

		this.startVector3 = _startVector;
		this.endVector3   = _endVector;
		
		this.tweenTime  = _tweenTime;
		this.delayTime  = _delayTime;
	}
}
