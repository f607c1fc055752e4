/*
 * Moves one selected game piece in three modes held in state: Holding nudges it by an offset
 * worked out from the first touch, while Fitting and Escaping glide it from where it stands to a
 * given target. Each Play method resets the clock and records the target, then Update advances
 * localAnimationTime each frame and positions the piece through GetVectorOnCurve.
 * CalculateTargetPosition needs a selected piece, an active touch and a faceRotation set
 * beforehand, by SetFaceRotation or the inspector, because FindBottomPosition reads it. When
 * Fitting or Escaping finishes, the piece is released and AfterAnimationFinished is sent to this
 * GameObject.
 */
using UnityEngine;

public class AnimationSystem : MonoBehaviour 
{
	public Camera mainCamera;
	public Transform reference;
	public AnimationCurve curve;

	public bool playHoldingAnimation;
	public float animationTime;

	/// <summary>
	/// Extra distance added to pushValue.y when holdingDif is computed.
	/// </summary>
	public float fingerValue;

	private GameObject piece;
	/// <summary>
	/// Defaults to Holding, the enum's first member, so a selected piece is treated as held until
	/// another Play method runs.
	/// </summary>
	private                  PieceAnimation state;
	/// <summary>
	/// Seconds since the last Play call. Update stops adding to it once it reaches animationTime,
	/// so it can overshoot by one frame's deltaTime.
	/// </summary>
	private float            localAnimationTime = 0.0f;

	private Vector3 targetPosition;
	private Vector3 startPosition;

	private FaceRotationComponent faceRotationComponent;
	public FaceRotation faceRotation;

	private Vector2 pushValue;
	private Vector2 holdingDif;

	private enum PieceAnimation 
	{
		Holding,
		Fitting,
		Escaping
	}

	private void SelectPiece(GameObject piece) 
	{
		this.piece = piece;
	}

	private void DeselectPiece()
	{
		piece          = null;
		// With the target zeroed, a later PlayHoldingAnimation with playHoldingAnimation off adds
		// no offset.
		targetPosition = Vector3.zero;
	}
	
	private void PlayHoldingAnimation()
	{
		state = PieceAnimation.Holding;
		AudioSystem.instance.PlaySound2D("Plop");

		localAnimationTime = 0.0f;

		// When the flag is off, targetPosition keeps its previous value, which is zero after
		// DeselectPiece.
		if (playHoldingAnimation) 
		{
			CalculateTargetPosition();
		}
	}

	private void PlayFittingAnimation(Vector3 targetPosition)
	{
		state = PieceAnimation.Fitting;
		AudioSystem.instance.PlaySound2D("SuccessPlop");

		localAnimationTime   = 0.0f;
		this.targetPosition  = targetPosition;
		// Needs a selected piece. The start is captured once, so the glide runs between two fixed
		// ends.
		this.startPosition   = this.piece.transform.position;
	}
	
	private void PlayEscapingAnimation(Vector3 targetPosition)
	{
		state = PieceAnimation.Escaping;
		AudioSystem.instance.PlaySound2D("FailPlop");

		localAnimationTime   = 0.0f;
		this.targetPosition  = targetPosition;
		this.startPosition   = this.piece.transform.position;
	}

	private void Update()
	{
		if (piece != null)
		{
			if (localAnimationTime < animationTime)
			{
				IncreaseLocalAnimationTime();
			}
		
			switch (state)
			{
				case PieceAnimation.Holding:
					// Holding adds the curve-scaled offset to the current position every frame
					// instead of setting it, so the offsets build up. For example, targetPosition
					// (0,2,0) with a curve value of 0.5 moves the piece up 1 unit in that frame.
					// The time fraction needs a positive animationTime.
					piece.transform.position = piece.transform.position + GetVectorOnCurve(Vector3.zero, targetPosition, (localAnimationTime * (1.0f / animationTime)));
					break;
				case PieceAnimation.Fitting:
					// Fitting and Escaping set an absolute position between startPosition and
					// targetPosition.
					piece.transform.position = GetVectorOnCurve(startPosition, targetPosition, (localAnimationTime * (1.0f / animationTime)));
					break;
				case PieceAnimation.Escaping:
					piece.transform.position = GetVectorOnCurve(startPosition, targetPosition, (localAnimationTime * (1.0f / animationTime)));
					break;
			}

			// Holding never ends on its own, so only Fitting and Escaping release the piece.
			// Because the piece is deselected before SendMessage, receivers see no selected piece,
			// and a piece they select is not cleared afterwards.
			if (localAnimationTime >= animationTime && state != PieceAnimation.Holding)
			{
				this.DeselectPiece();
				this.SendMessage("AfterAnimationFinished");
			}
		}
	}

	private void IncreaseLocalAnimationTime()
	{
		localAnimationTime += Time.deltaTime;
	}
	
	private Vector3 GetVectorOnCurve(Vector3 start, Vector3 end, float delta)
	{
		// The curve value scales the start-to-end span. For example, start (0,0,0), end (0,4,0)
		// and a curve value of 0.25 give (0,1,0). Curve values outside 0..1 overshoot the ends.
		return ((end - start) * curve.Evaluate(delta)) + start;
	}

	private void CalculateTargetPosition()
	{
		// Projects the first touch into world space at the near clip plane distance, so at least
		// one touch must be active.
		Vector3 hitPosition = mainCamera.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x,
		                                          											Input.GetTouch(0).position.y,
		                                          											mainCamera.nearClipPlane));

		this.FindBottomPosition();

		// Only holdingDif.y is used below. For example, pushValue.y 2.5 and fingerValue 0.5 give
		// 3.
		holdingDif = new Vector2(pushValue.x, pushValue.y + fingerValue);


		// The first axis of the rounded reference position that equals -1 or 1 picks the group,
		// checked in the order x, y, z. Whether the next axis in that order (z wraps to x) rounds
		// to ±2 or ±3 then picks which world axis the offset lies on. Each offset is the signed
		// holdingDif.y plus the hit coordinate minus the piece coordinate on that axis. If nothing
		// matches, targetPosition is left unchanged.
		if (Mathf.RoundToInt(reference.position.x) == -1)
		{
			if (Mathf.RoundToInt(reference.position.y) == -2)
			{
				// For example, hit.y 1, piece.y 0 and holdingDif.y 0.75 give an offset of (0,
				// 0.25, 0).
				targetPosition = new Vector3(0, -holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
			else if (Mathf.RoundToInt(reference.position.y) == 2)
			{
				targetPosition = new Vector3(0, holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
			else if (Mathf.RoundToInt(reference.position.y) == -3)
			{
				targetPosition = new Vector3(0, 0, -holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
			else if (Mathf.RoundToInt(reference.position.y) == 3)
			{
				targetPosition = new Vector3(0, 0, holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
		}
		else if (Mathf.RoundToInt(reference.position.x) == 1)
		{
			if (Mathf.RoundToInt(reference.position.y) == -2)
			{
				targetPosition = new Vector3(0, -holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
			else if (Mathf.RoundToInt(reference.position.y) == 2)
			{
				targetPosition = new Vector3(0, holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
			else if (Mathf.RoundToInt(reference.position.y) == -3)
			{
				targetPosition = new Vector3(0, 0, holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
			else if (Mathf.RoundToInt(reference.position.y) == 3)
			{
				targetPosition = new Vector3(0, 0, -holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
		}
		else if (Mathf.RoundToInt(reference.position.y) == -1)
		{
			if (Mathf.RoundToInt(reference.position.z) == -2)
			{
				targetPosition = new Vector3(0, 0, -holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
			else if (Mathf.RoundToInt(reference.position.z) == 2)
			{
				targetPosition = new Vector3(0, 0, holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
			else if (Mathf.RoundToInt(reference.position.z) == -3)
			{
				targetPosition = new Vector3(-holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
			else if (Mathf.RoundToInt(reference.position.z) == 3)
			{
				targetPosition = new Vector3(holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
		}
		else if (Mathf.RoundToInt(reference.position.y) == 1)
		{
			if (Mathf.RoundToInt(reference.position.z) == -2)
			{
				targetPosition = new Vector3(0, 0, -holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
			else if (Mathf.RoundToInt(reference.position.z) == 2)
			{
				targetPosition = new Vector3(0, 0, holdingDif.y - piece.transform.position.z + hitPosition.z);
			}
			else if (Mathf.RoundToInt(reference.position.z) == -3)
			{
				targetPosition = new Vector3(holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
			else if (Mathf.RoundToInt(reference.position.z) == 3)
			{
				targetPosition = new Vector3(-holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
		}
		else if (Mathf.RoundToInt(reference.position.z) == -1)
		{
			if (Mathf.RoundToInt(reference.position.x) == -2)
			{
				targetPosition = new Vector3(-holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
			else if (Mathf.RoundToInt(reference.position.x) == 2)
			{
				targetPosition = new Vector3(holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
			else if (Mathf.RoundToInt(reference.position.x) == -3)
			{
				targetPosition = new Vector3(0, -holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
			else if (Mathf.RoundToInt(reference.position.x) == 3)
			{
				targetPosition = new Vector3(0, holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
		}
		else if (Mathf.RoundToInt(reference.position.z) == 1)
		{
			if (Mathf.RoundToInt(reference.position.x) == -2)
			{
				targetPosition = new Vector3(-holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
			else if (Mathf.RoundToInt(reference.position.x) == 2)
			{
				targetPosition = new Vector3(holdingDif.y - piece.transform.position.x + hitPosition.x, 0, 0);
			}
			else if (Mathf.RoundToInt(reference.position.x) == -3)
			{
				targetPosition = new Vector3(0, holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
			else if (Mathf.RoundToInt(reference.position.x) == 3)
			{
				targetPosition = new Vector3(0, -holdingDif.y - piece.transform.position.y + hitPosition.y, 0);
			}
		}
	}

	private void SetFaceRotation(FaceRotationComponent _faceRotationComponent)
	{
		this.faceRotationComponent = _faceRotationComponent;
		// Copies the enum value, so a later change to the component's field takes effect only
		// after another call.
		this.faceRotation = faceRotationComponent.faceRotation;
	}

	private void FindBottomPosition()
	{
		// The selected piece must carry a SelectableComponent.
		SelectableComponent selectable = this.piece.GetComponent<SelectableComponent>();

		switch (this.faceRotation)
		{
			case FaceRotation.Up:
				// This is the row count minus half a cell, scaled. For example, 3 rows at
				// modelScale 2 give 5.
				pushValue = new Vector2(0, (selectable.numberOfRows - 0.5f) * selectable.modelScale); 
				break;
			case FaceRotation.Down:
				pushValue = new Vector2(0, 0.5f * selectable.modelScale);
				break;
			case FaceRotation.Left:
				pushValue = new Vector2(0, (selectable.numberOfColumns - 0.5f) * selectable.modelScale);
				break;
			case FaceRotation.Right:
				pushValue = new Vector2(0, 0.5f * selectable.modelScale);
				break;
			default:
				// Any other rotation falls back to (1,1), which makes holdingDif.y 1 plus
				// fingerValue.
				pushValue = new Vector2(1f, 1f);
				break;
		}
	}
}
