/*
 * Drives a settings menu with two on/off toggles, one for sound effects and one for music. Start
 * reads the stored volumes from PlayerPrefs (1 when nothing is stored) and picks the button
 * sprites from them. Each toggle flips its volume between 1 and 0 and passes the new value to the
 * AudioSystem found in Awake. It then asks a component on this GameObject to play a localized info
 * animation and refreshes the sprites. The two volume fields hold the toggle state shared by the
 * toggles and SetSprites.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class SettingsMenuSystem : MonoBehaviour {
	public Image sfxButtonImage;				// SFX Button Image
	public Image musicButtonImage;				// Music Button Image
	public Transform achievementButton;			// Achievement Menu Button
	/// <summary>
	/// Needs at least four entries: SetSprites uses index 0 or 1 for sound effects and 2 or 3 for
	/// music.
	/// </summary>
	public Sprite[] settingsSprites;			// On/Off Button Sprites

	private AudioSystem audioSystem;			// AudioSystem Store
	private float sfxVolumePercent;				// SFX Volume Percent
	private float musicVolumePercent;			// Music Volume Percent

	/// -----------------------------------------------------------------------------------
	/// Awake is called when the script instance is being loaded.
	/// -----------------------------------------------------------------------------------
	void Awake() {
		// Looked up in Awake so it is set before Start and before any toggle uses it.
		audioSystem = FindObjectOfType<AudioSystem> ();
	}

	/// -----------------------------------------------------------------------------------
	/// Start is called just before any of the Update methods is first invoked.
	/// -----------------------------------------------------------------------------------
	void Start() {
		// Must run before SetSprites, which builds its indices from these values.
		GetCurrentValues();
		SetSprites ();
	}

	/// -----------------------------------------------------------------------------------
	/// Enables achievement button.
	/// -----------------------------------------------------------------------------------
	void EnableAchievementButton() {
		// The null check lets the scene leave the achievement button unassigned.
		if (achievementButton != null) {
			achievementButton.gameObject.SetActive (true);
		}
	}

	/// -----------------------------------------------------------------------------------
	/// Disables achievement button.
	/// -----------------------------------------------------------------------------------
	void DisableAchievementButton() {
		if (achievementButton != null) {
			achievementButton.gameObject.SetActive (false);
		}
	}

	/// -----------------------------------------------------------------------------------
	/// Gets current volume states.
	/// -----------------------------------------------------------------------------------
	void GetCurrentValues() {
		sfxVolumePercent = PlayerPrefs.GetFloat ("sfx vol", 1);
		musicVolumePercent = PlayerPrefs.GetFloat ("music vol", 1);
	}

	/// -----------------------------------------------------------------------------------
	/// Sets button sprites.
	/// -----------------------------------------------------------------------------------
	void SetSprites() {
		// The cast truncates, so a stored 0.5 gives index 0, the same as 0. Music is offset by 2,
		// so music at 1 uses index 3.
		sfxButtonImage.sprite = settingsSprites [(int)sfxVolumePercent];
		musicButtonImage.sprite = settingsSprites [(int)musicVolumePercent + 2];
	}

	/// -----------------------------------------------------------------------------------
	/// Sets volumes.
	/// -----------------------------------------------------------------------------------
	void SetVolume(float volumePercent, AudioChannel channel){
		// Channels other than Sfx and Music send nothing.
		switch (channel){
		case AudioChannel.Sfx:
			audioSystem.SendMessage("SetSFXVolume", volumePercent);
			break;
		case AudioChannel.Music:
			audioSystem.SendMessage("SetMusicVolume", volumePercent);
			break;
		}
	}

	/// -----------------------------------------------------------------------------------
	/// Toggles SFX states.
	/// -----------------------------------------------------------------------------------
	public void ToggleSFX() {
		// Only exactly 1 counts as on; any other value, such as 0.5, toggles to 1.
		if (sfxVolumePercent == 1) {
			sfxVolumePercent = 0;
			// SendMessage reaches components on this same GameObject and passes the localized
			// text.
			SendMessage("PlayInfoAnimation", ScriptLocalization.SOUND_OFF);
		} else {
			sfxVolumePercent = 1;
			SendMessage("PlayInfoAnimation", ScriptLocalization.SOUND_ON);
		}

		SetVolume (sfxVolumePercent, AudioChannel.Sfx);
		SetSprites ();
	}

	/// -----------------------------------------------------------------------------------
	/// Toggles music states.
	/// -----------------------------------------------------------------------------------
	public void ToggleMusic() {
		if (musicVolumePercent == 1) {
			musicVolumePercent = 0;
			// Besides the volume, music toggling also switches the AudioSystem's music sources off
			// or on.
			audioSystem.ToggleMusicSources (false);
			SendMessage("PlayInfoAnimation", ScriptLocalization.MUSIC_OFF);
		} else {
			musicVolumePercent = 1;
			audioSystem.ToggleMusicSources (true);
			SendMessage("PlayInfoAnimation", ScriptLocalization.MUSIC_ON);
		}

		SetVolume (musicVolumePercent, AudioChannel.Music);
		SetSprites ();
	}
}
