using System;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class IntroSystem: MonoBehaviour 
{
	/* Intro System
	 * You may use this script to control opening screen and first impression of the application.
	 * By placing this script in opening scene it will wait for introTime and then ask for level 2
	 * to be loaded with a fade.
	 */

	/* There are two transform references in this script for calculating the aspect ratio,
	 * which are placed on the left and right (x axis).
	 * Their distance in screen space gets saved to the player prefs as "RefDif"
	 * and will be used as the Unified UI Width.
	 */

	public Transform leftReference;
	public Transform rightReference;
	public GameObject title;

	public float introTime;
	public bool deletePlayerPrefsAtBeginning;

	//PrivateMember
	private Boolean fadeLock;
	float localTime;


	// Use this for initialization
	void Start () 
	{
		Application.targetFrameRate = 60;
		fadeLock = false;	

		Input.multiTouchEnabled = false;
		Input.simulateMouseWithTouches = false;
		string check = Application.persistentDataPath + "/version_1.0_player_prefs";
		// The marker file under persistentDataPath shows that prefs were already cleared, so the
		// wipe runs only on a launch where that file is absent.
		if (!File.Exists (check)) 
		{
			PlayerPrefs.DeleteAll ();
			var versionCheck = File.Create (check);
			versionCheck.Close ();
		}
		PlayerPrefs.SetInt ("StartsFromIntro", 1);

		Vector3 leftUpV3 = Camera.main.WorldToScreenPoint(leftReference.position);
		Vector3 rightUpV3 = Camera.main.WorldToScreenPoint(rightReference.position);
		Vector3 diff = rightUpV3 - leftUpV3;

		for(int i = 0; i < 3; i++)
		{
			// Axes whose distance rounds to zero pixels are skipped; if several axes qualify, the
			// later one (z over y over x) is the value kept.
			if (Mathf.RoundToInt (Mathf.Abs (diff [i])) != 0) 
			{
				PlayerPrefs.SetFloat ("RefDif", Mathf.Abs(diff[i]));
			}
		}
		if (deletePlayerPrefsAtBeginning) 
		{
			PlayerPrefs.DeleteAll ();
		}

		UM_GameServiceManager.Instance.Connect ();
	}

	void Update()
	{
		localTime += Time.deltaTime;
		// fadeLock makes the load request fire only once, although Update keeps running after
		// introTime passes.
		if (localTime >= introTime && !fadeLock) 
		{
			// SendMessage invokes LoadWithFade on this GameObject's components, passing scene
			// index 2.
			SendMessage ("LoadWithFade", 2);
			fadeLock = true;
		}
	}
}
