/*
 * Drives the main menu's settings strip, a sliding info bar, language cycling, store and share
 * links, and a hold-to-reset countdown. Each frame, Update either picks the nearest settings bar
 * while the user drags or eases settingsHolder toward the chosen bar after release. The info bar
 * moves between a hidden and a shown position computed once in Start. The info, restart and reset
 * coroutines all move it, and each is started after StopAllCoroutines. Other components are
 * reached through SendMessage, and game service events keep the scores button in step with the
 * connection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using I2.Loc;

public class MenuSystem : MonoBehaviour {
	public string iosAppId;
	public string androidAppId;
	public Button scoresButton;
	public RectTransform[] settingsBarElements;
	public RectTransform referenceBar;
	public RectTransform settingsHolder;
	public RectTransform center;
	public ScrollRect scrollView;
	public RectTransform[] settingsBars;
	public RectTransform infoText;
	public float animationTime;
	public float restartAnimationTime;
	public AnimationCurve restartAnimationCurve;
	public AnimationCurve infoAnimationCurve;
	public int restartHoldTime;
	public Image[] settingsArrows;
	public Sprite[] languageFlags;
	public Image languageImage;

	Vector3[] infoBarPositions;

    /// <summary>
    /// One entry per settings bar, allocated in SetDistance during Start before Update first fills
    /// it.
    /// </summary>
    float[] distance;
	bool dragging;
	float barDistance;
	/// <summary>
	/// minBarNum is the bar being snapped to; currentBarNum copies it on each snap and is the bar
	/// whose distance FindClosestBar triples.
	/// </summary>
	int minBarNum;
	int currentBarNum;

	List<string> languages;
	int currentLanguage;

	// Called during startup.
    void Start() {
		if (UM_GameServiceManager.Instance.IsConnected == true) {
			EnableScoresButton();
		} else {
			DisableScoresButton();
		}

		SetDistance();
        SetSettingsBarWidth();

		SetInfoBarValues();

		// After the check above, these events keep the scores button matching later connects and
		// disconnects.
		UM_GameServiceManager.OnPlayerConnected += OnPlayerConnected;
		UM_GameServiceManager.OnPlayerDisconnected += OnPlayerDisconnected;

		// Getting all language values.
		languages = LocalizationManager.GetAllLanguages();
		// languageFlags is indexed by position in this list, so its sprites must follow the order
		// GetAllLanguages returns.
		currentLanguage = languages.IndexOf(LocalizationManager.CurrentLanguage);
		SetLanguageIcon(currentLanguage);
    }

	void DisableGameInput() {
		SendMessage("DisableInputs");
		DisablePanel();
	}

	void EnableGameInput() {
		SendMessage("EnableInputs");
		EnablePanel();
	}

	void OnPlayerConnected() {
		EnableScoresButton();
	}

	void OnPlayerDisconnected() {
		DisableScoresButton();
	}

	public void ChangeLanguage() {
		// Changing the current language.
		currentLanguage = (currentLanguage + 1) % languages.Count;
		LocalizationManager.CurrentLanguage = languages[currentLanguage];

		// Changing the language icon.
		SetLanguageIcon(currentLanguage);

		// Plaing info animation.
		SendMessage("PlayInfoAnimation", ScriptLocalization.LANGUAGE_NAME);
	}

	void SetLanguageIcon(int languageNumber) {
		languageImage.sprite = languageFlags[languageNumber];
	}

	public void RestartCountdown(bool isStarted) {
		if (isStarted == true) {
			StopAllCoroutines();

			StartCoroutine(RestartHoldSequence());
		} else if (isStarted == false) {
			StopAllCoroutines();

			StartCoroutine(RestartCompleteSequence(false));
		}
	}
	
	// Called on every frame.
	void Update() {
		if (dragging == true) {
			FindClosestBar();
		} else {
			SnapToBar();
		}
	}

	void PlayInfoAnimation(string iText) {
		SetInfoText(iText);

		StopAllCoroutines();

		StartCoroutine(InfoMoveSequence(infoBarPositions[0], infoBarPositions[1]));
	}

	void SetInfoBarValues() {
		infoBarPositions = new Vector3[2];

		Rect infoBarRect = infoText.rect;

		// The hidden spot is 1.3 bar heights below the shown one: a 40-unit tall bar hides 52
		// units lower.
		infoBarPositions[0] = infoText.position - new Vector3(0, infoBarRect.height) * 1.3f;
		infoBarPositions[1] = infoText.position;

		infoText.position = infoBarPositions[0];
	}

	void SetInfoText(string newText) {
		infoText.GetComponent<Text>().text = newText;
	}

	void ClearInfoText() {
		infoText.GetComponent<Text>().text = string.Empty;
	}

	void FindClosestBar() {
        // Calculating and getting distance between the marker and center.
        for (int i = 0; i < settingsBars.Length; i++) {
            distance[i] = Mathf.Abs(center.transform.position.x - settingsBars[i].transform.position.x);

			// Tripling the current bar's distance lets a swipe of a little over a quarter bar width
			// leave the current bar for its neighbour.
			if (i == currentBarNum) {
				distance[i] *= 3;
			}
        }

		// Finding the nearest one.
		float nearestDistance = Mathf.Min(distance);
		for (int i = 0; i < settingsBars.Length; i++) {
			// On a tie the later index wins, since the loop keeps overwriting minBarNum.
			if (nearestDistance == distance[i]) {
				minBarNum = i;
			}
		}
	}

	void SnapToBar() {
		// The target x puts bar minBarNum in place: with barDistance 100 and minBarNum 2 it is
		// -250. Lerping by deltaTime*5 closes about 8% of the gap per frame at 60 fps, so the
		// motion eases out instead of taking a fixed time.
		float newX = Mathf.Lerp(settingsHolder.localPosition.x, -(barDistance * minBarNum) - (barDistance / 2), Time.deltaTime * 5f);

        Vector2 newTargetPos = new Vector2(newX, 0);

        settingsHolder.localPosition = newTargetPos;

		currentBarNum = minBarNum;
	}

    void SetDistance() {
        distance = new float[settingsBars.Length];
    }

    void SetSettingsBarWidth() {
        Rect barSize = referenceBar.rect;

		barDistance = barSize.width;

        // The first element spans three bar widths and the rest one width each.
        settingsBarElements[0].sizeDelta = new Vector2(barSize.width * 3, barSize.height);

        for (int i = 1; i < settingsBarElements.Length; i++) {
            settingsBarElements[i].sizeDelta = new Vector2(barSize.width, barSize.height);
        }

		// Sent after resizing but before repositioning, so any receiver records positions from
		// this intermediate layout.
		SendMessage("SetStartingPositions");

		for (int i = 1; i < settingsBarElements.Length; i++) {
			// Element 1 starts at x 0 and each next one sits one width further: with width 100,
			// elements 1, 2, 3 go to 0, 100, 200.
			settingsBarElements[i].localPosition = new Vector3(barSize.width * (i - 1), 0, 0);
		}
    }

    public void SetDragging(bool isDragging) {
		dragging = isDragging;

		if (dragging == true) {
			// The arrows fade out while dragging and back in on release, each over a fixed 0.2
			// seconds.
			StartCoroutine(FadeArrowSequence(0f));
		} else {
			StartCoroutine(FadeArrowSequence(1f));
		}
    }

    public void SetInputs(bool isEnabled) {
        if (isEnabled == false) {
			SendMessage("DisableInputs");
        } else {
			SendMessage("EnableInputs");
        }
    }

	void DisablePanel() {
		scrollView.enabled = false;
	}

	void EnablePanel() {
		scrollView.enabled = true;
	}

	void EnableScoresButton() {
		scoresButton.interactable = true;
	}

	void DisableScoresButton() {
		scoresButton.interactable = false;
	}

	public void GoToStorePage() {
		// Other platforms open nothing.
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// App store link.
			Application.OpenURL("itms-apps://itunes.apple.com/app/id" + iosAppId);
		} else if (Application.platform == RuntimePlatform.Android) {
			// Play store link.
			Application.OpenURL("market://details?id=" + androidAppId);
		}
	}

	public void ShareOnSocial() {
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			// App store link.
			UM_ShareUtility.ShareMedia(string.Empty, "#LVLgame https://itunes.apple.com/tr/app/id" + iosAppId);
		} else if (Application.platform == RuntimePlatform.Android) {
			// Play store link.
			UM_ShareUtility.ShareMedia(string.Empty, "#LVLgame https://play.google.com/store/apps/details?id=" + androidAppId);
		}
	}

	void ResetGame() {
		string[] savedFiles = Directory.GetFiles(Application.persistentDataPath);

		// Deleting the PlayerPref.
		PlayerPrefs.DeleteKey("LastUIPosition");

		// Removing all files that has a level tag.
		foreach (string file in savedFiles) {
			// Any file in persistent data whose path contains lowercase "level" is deleted,
			// including the level_selection.json that LevelSelectionSystem writes.
			if (file.Contains("level")) {
				File.Delete(file);
			}
		}
	}

	IEnumerator FadeArrowSequence(float targetAlpha) {
		Color tempColor = settingsArrows[0].color;
		float startAlpha = tempColor.a;

		float t = 0.0f;
		while (t < 1.0f) {
			tempColor.a = Mathf.Lerp(startAlpha, targetAlpha, t);

			foreach (Image settingsArrow in settingsArrows) {
				settingsArrow.color = tempColor;
			}

			yield return null;

			t += Time.deltaTime / 0.2f;
		}

		tempColor.a = targetAlpha;
		foreach (Image settingsArrow in settingsArrows) {
			settingsArrow.color = tempColor;
		}
	}

	IEnumerator RestartHoldSequence() {
		float startTime = Time.time;
		Vector3 startVector = infoBarPositions[0];
		Vector3 targetVector = infoBarPositions[1];

		// The singular string is used when the count is exactly one.
		if (restartHoldTime == 1) {
			SetInfoText(ScriptLocalization.RESET_INFO_SINGULAR.Replace("{TIME}", restartHoldTime.ToString()));
		} else {
			SetInfoText(ScriptLocalization.RESET_INFO.Replace("{TIME}", restartHoldTime.ToString()));
		}

		float t = 0.0f;
		while (t < 1.0f) {
			Vector3 tweenValue = Curve(DeltaTime(startTime, restartAnimationTime), startVector, targetVector, restartAnimationCurve);

			infoText.position = tweenValue;

			yield return null;

			t += Time.deltaTime / restartAnimationTime;
		}

		// Counts down one second per step, showing restartHoldTime and each lower number down to
		// 1, before the reset runs.
		for (int i = restartHoldTime; i > 0; i--) {
			if (i == 1) {
				SetInfoText(ScriptLocalization.RESET_INFO_SINGULAR.Replace("{TIME}", i.ToString()));
			} else {
				SetInfoText(ScriptLocalization.RESET_INFO.Replace("{TIME}", i.ToString()));
			}

			float t2 = 0.0f;
			while (t2 < 1.0f) {
				yield return null;

				t2 += Time.deltaTime / 1f;
			}
		}

		// Reaching this line means the hold lasted the full countdown, so the reset branch runs.
		StartCoroutine(RestartCompleteSequence(true));
	}

	IEnumerator RestartCompleteSequence(bool isRestarted) {
		if (isRestarted == true) {
			for (int i = 0; i < 2; i++) {
				ResetGame();

				SetInfoText(ScriptLocalization.RESET_DONE);

				float t = 0.0f;
				while (t < 1.0f) {
					yield return null;

					t += Time.deltaTime / 1f;
				}
			}
		}

		// Slides from wherever the bar is now, so a release mid-slide retracts it from that point.
		float startTime = Time.time;
		Vector3 startVector = infoText.position;
		Vector3 targetVector = infoBarPositions[0];

		float t3 = 0.0f;
		while (t3 < 1.0f) {
			Vector3 tweenValue = Curve(DeltaTime(startTime, restartAnimationTime), startVector, targetVector, restartAnimationCurve);

			infoText.position = tweenValue;

			yield return null;

			t3 += Time.deltaTime / restartAnimationTime;
		}

		infoText.position = targetVector;

		ClearInfoText();
	}

	IEnumerator InfoMoveSequence(Vector3 startVector, Vector3 targetVector) {
		float startTime = Time.time;

		float t = 0.0f;
		while (t < 1.0f) {
			Vector3 tweenValue = Curve(DeltaTime(startTime, animationTime), startVector, targetVector, infoAnimationCurve);

			infoText.position = tweenValue;

			yield return null;

			t += Time.deltaTime / animationTime;
		}

		// The bar ends at the start position rather than the target, so infoAnimationCurve alone
		// shapes how it rises and falls.
		infoText.position = startVector;

		ClearInfoText();
	}

	/// <summary>
	/// Gives elapsed time as a fraction of tweenTime, clamped to 1: with tweenTime 0.5 and 0.2 s
	/// elapsed it returns 0.4.
	/// </summary>
	float DeltaTime(float startTime, float tweenTime) {
		float dt = Time.time - startTime;

		if (dt < tweenTime) {
			return dt / tweenTime;
		} else {
			return 1f;
		}
	}

	Vector3 Curve(float delta, Vector3 startVector, Vector3 endVector, AnimationCurve animationCurve) {
		// Curve values outside 0 to 1 move past the endpoints: a value of 1.1 overshoots the end
		// by a tenth of the distance.
		return ((endVector - startVector) * animationCurve.Evaluate(delta)) + startVector;
	}
}
