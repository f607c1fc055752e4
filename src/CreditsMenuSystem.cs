/*
 * Animates a credits panel of team member buttons. Selecting one fades the others out, slides it
 * to the first member's spot, and fades in its name, job and a social link button. A second press
 * or a two-second timeout reverses all of this. SelectTeamMember switches between ShowMember and
 * HideMember using isMemberActive, and both first stop every running coroutine, so new fades start
 * from whatever alpha was reached. Travel and fade coroutines advance a normalised t by
 * Time.deltaTime over travelTime or fadeTime, then snap to the exact end value.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using I2.Loc;

public class CreditsMenuSystem : MonoBehaviour {
	public Text textHolder;
	public ScrollRect scrollView;
	public RectTransform socialMediaButton;
	/// <summary>
	/// members, names, socialMediaLinks and jobs share one member ID as index, and jobs holds four
	/// entries, so IDs run 0 to 3.
	/// </summary>
	public RectTransform[] members;
	public string[] names;
	public string[] socialMediaLinks;
	string[] jobs;
	public float travelTime;
	public float fadeTime;

	Vector3[] memberPositions;
	bool isMemberActive;
	int activeMemberID;

	public void OpenSocialMediaLink() {
		Application.OpenURL(socialMediaLinks[activeMemberID]);
	}

	/// <summary>
	/// While a member is shown, FadeSequence leaves every other member button non-interactable, so
	/// the only press that reaches here is on the shown member and memberID equals activeMemberID.
	/// </summary>
	public void SelectTeamMember(int memberID) {
		if (isMemberActive == false) {
			ShowMember(memberID);
		} else {
			HideMember(memberID);
		}
	}

	void ShowMember(int memberID) {
		StopAllCoroutines();

		// Member 0 already sits at the spot the others travel to, so it is not moved.
		if (memberID != 0) {
			TravelTeamMember(memberID);
		}
		FadeOutTeamMembers(memberID);
		FadeInText(memberID);
		FadeInSocialMediaButton(memberID);
		activeMemberID = memberID;

		// The scroll view comes back only when the text's FadeSequence completes a fade to zero; a
		// fade-out cut short by StopAllCoroutines leaves it disabled.
		scrollView.enabled = false;

		isMemberActive = true;

		// The HideMember call inside StopAllCoroutines cancels this timeout when the user closes
		// the member first.
		StartCoroutine(TimeoutSequence(memberID, 2f));
	}

	void HideMember(int memberID) {
		StopAllCoroutines();

		FadeInTeamMembers(memberID);
		TravelTeamMemberBack(memberID);
		FadeOutText();
		FadeOutSocialMediaButton();

		isMemberActive = false;
	}

	void FadeOutTeamMembers(int memberID) {
		foreach (RectTransform memberTransform in members) {
			if (memberTransform != members[memberID]) {
				StartCoroutine(FadeSequence(memberTransform.GetComponent<Image>(), memberTransform.GetComponent<Button>(), 0));
			}
		}
	}

	void FadeInTeamMembers(int memberID) {
		foreach (RectTransform memberTransform in members) {
			if (memberTransform != members[memberID]) {
				StartCoroutine(FadeSequence(memberTransform.GetComponent<Image>(), memberTransform.GetComponent<Button>(), 1));
			}
		}
	}

	void TravelTeamMember(int memberID) {
		StartCoroutine(TravelSequence(members[memberID], members[0].position));
	}

	void TravelTeamMemberBack(int memberID) {
		StartCoroutine(TravelSequence(members[memberID], memberPositions[memberID]));
	}

	void FadeInText(int memberID) {
		jobs = new string[4];
		jobs[0] = ScriptLocalization.GAME_DESIGNER;
		jobs[1] = ScriptLocalization.DEVELOPER;
		jobs[2] = ScriptLocalization.DEVELOPER;
		jobs[3] = ScriptLocalization.COMPOSER;

		// Example: memberID 3 shows names[3] above the localized composer title.
		textHolder.text = names[memberID] + "\n" + jobs[memberID];

		StartCoroutine(FadeSequence(textHolder, 1));
	}

	void FadeOutText() {
		StartCoroutine(FadeSequence(textHolder, 0));
	}

	void FadeInSocialMediaButton(int memberID) {
		StartCoroutine(FadeSequence(socialMediaButton.GetComponent<Image>(), 1));

		socialMediaButton.GetComponent<Button>().interactable = true;
	}

	void FadeOutSocialMediaButton() {
		StartCoroutine(FadeSequence(socialMediaButton.GetComponent<Image>(), 0));

		socialMediaButton.GetComponent<Button>().interactable = false;
	}

	/// <summary>
	/// Records each member's resting position for TravelTeamMemberBack; nothing in this class calls
	/// it, though MenuSystem.SetSettingsBarWidth sends a message by this name.
	/// </summary>
	void SetStartingPositions() {
		memberPositions = new Vector3[members.Length];

		for (int i = 0; i < members.Length; i++) {
			memberPositions[i] = members[i].position;
		}
	}

	IEnumerator TimeoutSequence(int memberID, float timeoutTime) {
		float t = 0.0f;
		while (t < 1.0f) {
			yield return null;

			// t reaches 1 after timeoutTime seconds: at 60 fps with 2 s, t grows about 0.0083 a
			// frame, roughly 120 frames.
			t += Time.deltaTime / timeoutTime;
		}

		HideMember(memberID);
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

		// t can pass 1 on the last step before the loop exits, so the exact target is set here.
		targetTransform.position = targetPosition;
	}

	IEnumerator FadeSequence(Image targetImage, int fadeValue) {
		Color tempColor = targetImage.color;
		float startingAlpha = tempColor.a;

		float t = 0.0f;
		while (t < 1.0f) {
			tempColor.a = Mathf.Lerp(startingAlpha, fadeValue, t);
			targetImage.color = tempColor;

			yield return null;

			t += Time.deltaTime / fadeTime;
		}

		tempColor.a = fadeValue;
		targetImage.color = tempColor;
	}

	IEnumerator FadeSequence(Text targetText, int fadeValue) {
		Color tempColor = targetText.color;
		float startingAlpha = tempColor.a;

		float t = 0.0f;
		while (t < 1.0f) {
			tempColor.a = Mathf.Lerp(startingAlpha, fadeValue, t);
			targetText.color = tempColor;

			yield return null;

			t += Time.deltaTime / fadeTime;
		}

		tempColor.a = fadeValue;
		targetText.color = tempColor;

		if (fadeValue == 0) {
			scrollView.enabled = true;
		}
	}

	IEnumerator FadeSequence(Image memberImage, Button memberButton, int fadeValue) {
		Color tempColor = memberImage.color;
		float startingAlpha = tempColor.a;
		// Disabled at once and re-enabled only after a completed fade to 1, so a fading member
		// cannot be pressed.
		memberButton.interactable = false;

		float t = 0.0f;
		while (t < 1.0f) {
			tempColor.a = Mathf.Lerp(startingAlpha, fadeValue, t);
			memberImage.color = tempColor;

			yield return null;

			t += Time.deltaTime / fadeTime;
		}

		tempColor.a = fadeValue;
		memberImage.color = tempColor;

		if (fadeValue == 1) {
			memberButton.interactable = true;
		}
	}
}
