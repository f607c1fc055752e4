/*
 * Fades a pause menu in and out through a CanvasGroup and slides a share panel between two
 * reference positions. Both toggles stop every running coroutine first, so toggling one also halts
 * an animation of the other midway.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameMenuSystem : MonoBehaviour {
	public CanvasGroup pauseMenuCanvasGroup;
	public Image pauseImage;
	public float fadeTime;
	public float travelTime;

	public RectTransform[] references;
	public RectTransform shareHolder;

	bool isPauseMenuOn = false;
	bool isShareMenuOn;

	/// <summary>
	/// Captured in Start so unpausing restores the button's original tint after pausing turns it
	/// white.
	/// </summary>
	Color pauseButtonColor;

	// Called during startup.
	void Start() {
		pauseButtonColor = pauseImage.color;
	}

	public void TogglePauseMenu() {
		if (isPauseMenuOn == false) {
			StopAllCoroutines();

			// isPauseMenuOn is set only when PauseMenuFadeSequence finishes, so it reflects the
			// completed state, not the fade in progress.
			StartCoroutine(PauseMenuFadeSequence(1, fadeTime));

			pauseImage.color = Color.white;

			pauseMenuCanvasGroup.interactable = true;

			// Pausing the game.
			SendMessage("OnPauseMode", true);
		} else {
			StopAllCoroutines();

			StartCoroutine(PauseMenuFadeSequence(0, fadeTime));

			pauseImage.color = pauseButtonColor;

			// Resuming the game.
			SendMessage("OnPauseMode", false);
		}
	}

	public void ToggleShareMenu() {
		if (isShareMenuOn == false) {
			StopAllCoroutines();

			// references[1] is the open position and references[0] the closed one.
			StartCoroutine(TravelSequence(shareHolder, references[1].position));

			isShareMenuOn = true;
		} else {
			StopAllCoroutines();

			StartCoroutine(TravelSequence(shareHolder, references[0].position));

			isShareMenuOn = false;
		}
	}

	IEnumerator PauseMenuFadeSequence(float alphaValue, float fadeTime) {
		float startAlpha = pauseMenuCanvasGroup.alpha;

		float t = 0.0f;
		while (t < 1.0f) {
			float tempAlpha = Mathf.Lerp(startAlpha, alphaValue, t);
			pauseMenuCanvasGroup.alpha = tempAlpha;

			yield return null;

			t += Time.deltaTime / fadeTime;
		}

		pauseMenuCanvasGroup.alpha = alphaValue;

		if (alphaValue == 1) {
			isPauseMenuOn = true;
		}

		if (alphaValue == 0) {
			// Interaction is switched off only after a full fade-out, while opening enables it
			// immediately in TogglePauseMenu.
			pauseMenuCanvasGroup.interactable = false;

			isPauseMenuOn = false;
		}
	}

	IEnumerator TravelSequence(RectTransform targetTransform, Vector3 targetPosition) {
		Vector3 tempPosition = targetTransform.position;
		Vector3 startingPosition = tempPosition;

		float t = 0.0f;
		while (t < 1.0f) {
			tempPosition = Vector3.Lerp(startingPosition, targetPosition, t);
			targetTransform.position = tempPosition;

			yield return null;

			t += Time.deltaTime / travelTime;
		}

		targetTransform.position = targetPosition;
	}
}
