using UnityEngine;
using System.IO;
using SimpleJSON;

/// <summary>
/// Keeps each level's state on a cube of faces, saves it to a JSON file and unlocks neighbours when
/// a level is finished. State 0 is locked; 3 is finished.
/// </summary>
public class LevelSelectionSystem : MonoBehaviour {
	public bool loadSavedFile;
	public Transform levelsTransform;
	public Material[] difficultyMetarials;

	string saveFilePath;

	JSONNode levels;
	Transform touchedLevel;

	// Called during startup.
	void Start() {
		// Setting saved file path for later usage.
		saveFilePath = Application.persistentDataPath + "/level_selection.json";

		// Checking if we are loading from a saved file.
		if (loadSavedFile) {
			// Checking if there is a level selection save file; if not, creating it with new properties.
			if (File.Exists(saveFilePath) == true) {
				// Load runs before the finished-level data below, so the newly finished level is
				// applied over the saved states and then saved again.
				Load();
			} else {
				// Saving new LevelSelection.json file.
				Save();
			}
		}

		// Checking for a level selection data.
		if (PlayerPrefs.HasKey("SceneDataFromLevel") == true) {
			// Caching data.
			string sceneData = PlayerPrefs.GetString("SceneDataFromLevel");

			// Deleting the PlayerPref.
			PlayerPrefs.DeleteKey("SceneDataFromLevel");

			// Parsing the data.
			JSONNode jason = JSON.Parse(sceneData);

			// Finding the most recent level.
			Transform recentLevelTransform = levelsTransform.FindChild(jason["FinishedLevelFace"].Value).FindChild(jason["FinishedLevelId"].Value);

			// Caching required values.
			LevelComponent recentLevelComponent = recentLevelTransform.GetComponent<LevelComponent>();
			// Face and level are found by child name, so the scene hierarchy names must match the
			// names written by OnSelectLevel.
			TweenComponent recentTweenComponent = recentLevelTransform.GetComponent<TweenComponent>();

			// Finishing it.
			FinishLevel(recentLevelComponent, recentTweenComponent);

			// Unlocking adjacent levels.
			UnlockAdjacentLevels(recentLevelComponent);

			// Saving all level states.
			Save();
		}

		// Going over all levels.
		foreach (Transform faceTransform in levelsTransform) {
			// Materials and scale are set only after loading and unlocking, so every level shows
			// its final state for this session.
			foreach (Transform levelTransform in faceTransform) {
				LevelComponent tempLevelComponent = levelTransform.GetComponent<LevelComponent>();

				// Changing the marerial / appereance.
				ChangeCubeMaterialByDifficulty(tempLevelComponent);

				// Setting the cube size of uncollectable meshes.
				SetModelScale(levelTransform);
			}
		}
	}

	/// <summary>
	/// A touch that begins and ends on the same level cube selects that level.
	/// </summary>
	void Update() {
		if (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Ended)) {
			RaycastHit hit;
			Transform level = Physics.Raycast(Camera.main.ScreenPointToRay(Input.GetTouch(0).position), out hit) ? hit.transform : null;

			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				touchedLevel = level;
			} else if (level != null && level == touchedLevel && level.GetComponent<LevelComponent>()) {
				OnSelectLevel(level.GetComponent<LevelComponent>());
			}
		}
	}

	/// <summary>
	/// Locked levels (state 0) ignore the selection. The face, id and file are kept in a PlayerPref
	/// for the game scene to read.
	/// </summary>
	void OnSelectLevel(LevelComponent levelComponent) {
		// Checking if the level is not locked.
		if (levelComponent.state != 0) {
			JSONNode jason = JSON.Parse("{ }");

			// Caching data of level and its face value.
			jason["ActiveLevelFace"] = levelComponent.transform.parent.name;

			// Caching level value.
			jason["ActiveLevelId"] = levelComponent.transform.name;

			// Caching the filename made of required values to easily find it when loaded in game.
			jason["ActiveLevelFile"] = levelComponent.levelFile;

			// Saving cached data.
			PlayerPrefs.SetString("SceneDataFromLevelSelection", jason.ToJSON(0));

			// Loading the level.
			if (levelComponent.levelFile.Equals("level_0_01.json")) {
				// The first level file loads a different scene index than every other level.
				SendMessage("LoadWithFade", 3);
			} else {
				SendMessage("LoadWithFade", 1);
			}
		}
	}

	/// <summary>
	/// Levels missing from the file read as 0 through AsInt, so a level added after the save starts
	/// out locked.
	/// </summary>
	void Load() {
		string levelSelectionJason = File.ReadAllText(saveFilePath);

		JSONNode jason = JSON.Parse(levelSelectionJason);

		foreach (Transform levelFaceTransform in levelsTransform) {
			foreach (Transform levelTransform in levelFaceTransform) {
				LevelComponent levelComponent = levelTransform.GetComponent<LevelComponent>();

				// Keys are face name and then level name, the same nesting that Save writes.
				levelComponent.state = jason[levelFaceTransform.name][levelTransform.name]["state"].AsInt;
			}
		}
	}

	/// <summary>
	/// The whole file is rebuilt from the current component states each time, so levels no longer
	/// in the scene drop out of it.
	/// </summary>
	void Save() {
		JSONNode jason = JSON.Parse("{ }");

		foreach (Transform levelFaceTransform in levelsTransform) {
			foreach (Transform levelTransform in levelFaceTransform) {
				LevelComponent levelComponent = levelTransform.GetComponent<LevelComponent>();

				jason[levelFaceTransform.name][levelTransform.name]["state"].AsInt = levelComponent.state;
			}
		}

		File.WriteAllText(saveFilePath, jason.ToJSON(0));
	}

	/// <summary>
	/// Locked levels keep whatever material the scene gives them. difficulty must be a valid index
	/// into difficultyMetarials.
	/// </summary>
	void ChangeCubeMaterialByDifficulty(LevelComponent levelComponent) {
		if (levelComponent.state > 0) {
			MeshRenderer meshRenderer = levelComponent.GetComponent<MeshRenderer>();

			meshRenderer.material = difficultyMetarials[levelComponent.difficulty];
		}
	}

	void FinishLevel(LevelComponent levelComponent, TweenComponent tweenComponent) {
		// Checking if it is finished or not.
		if (levelComponent.state != 3) {
			// OnLevelUnlock is sent only the first time a level is finished, so finishing it again
			// does not announce the unlock twice.
			SendMessage("OnLevelUnlock", levelComponent.adjacentLevels);
		}

		// Transforming it into a finished level.
		levelComponent.state = 3;
	}

	void SetModelScale(Transform levelTransform) {
		LevelComponent levelComponent = levelTransform.GetComponent<LevelComponent>();

		if (levelComponent.state > 0) {
			// The thin axis follows the face normal, so cubes on X faces are flattened in x, Y
			// faces in y and Z faces in z. Locked levels keep their scale.
			if (levelComponent.levelCubemapFace == CubemapFace.NegativeX || levelComponent.levelCubemapFace == CubemapFace.PositiveX) {
				levelTransform.localScale = new Vector3(0.45f, 1.4f, 1.4f);
			} else if (levelComponent.levelCubemapFace == CubemapFace.NegativeY || levelComponent.levelCubemapFace == CubemapFace.PositiveY) {
				levelTransform.localScale = new Vector3(0.85f, 0.45f, 0.85f);
			} else if (levelComponent.levelCubemapFace == CubemapFace.NegativeZ || levelComponent.levelCubemapFace == CubemapFace.PositiveZ) {
				levelTransform.localScale = new Vector3(1.05f, 1.05f, 0.45f);
			}
		}
	}

	void SetBorderColor(Transform borderTransform) {
		MeshRenderer meshRenderer = borderTransform.GetComponent<MeshRenderer>();

		meshRenderer.material.SetColor("_BorderColor", difficultyMetarials[3].color);
	}

	void UnlockAdjacentLevels(LevelComponent levelComponent) {
		// Checking adjacent levels for state.
		foreach (Transform adjacentTransform in levelComponent.adjacentLevels) {
			LevelComponent adjacentLevelComponent = adjacentTransform.GetComponent<LevelComponent>();

			// A finished neighbour stays at 3; any other neighbour, locked or already open,
			// becomes 1.
			if (adjacentLevelComponent.state != 3) {
				adjacentLevelComponent.state = 1;
			}

			ChangeCubeMaterialByDifficulty(adjacentLevelComponent);
		}
	}
}
