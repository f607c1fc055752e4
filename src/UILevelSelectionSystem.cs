/*
 * Restores level tiles from the shared save file, applies the result of a level just finished, and
 * remembers where the list was scrolled. Start builds the parallel tiles and states lists, then
 * uses the result in the "SceneDataFromLevel" pref: it marks the finished tile, opens its
 * neighbours, may open the inner level, sends the score and saves. LoadLevel writes the chosen
 * level to a pref for the game scene and stores the scroll position that Start restores on return.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

/// <summary>
/// 2D level selection. The tiles sit under levelsHolder in one holder per face, and their states
/// (0 locked, 1 open, 3 finished) are kept in the 3D selection's level_selection.json, so both
/// selections show one progress.
/// </summary>
public class UILevelSelectionSystem : MonoBehaviour
{
    public Transform levelsHolder;
    public Transform view;

    string saveFilePath;

    /// <summary>
    /// tiles and states are parallel lists joined by IndexOf, so any tile passed to SetState must
    /// already be in tiles.
    /// </summary>
    List<UILevelSelectComponent> tiles = new List<UILevelSelectComponent>();
    List<int> states = new List<int>();

    void Start()
    {
        saveFilePath = Application.persistentDataPath + "/level_selection.json";

        JSONNode jason = JSON.Parse(File.Exists(saveFilePath) ? File.ReadAllText(saveFilePath) : "{ }");

        // Tiles keep their scene state where the file has none.
        foreach (Transform faceTransform in levelsHolder)
        {
            foreach (Transform levelTransform in faceTransform)
            {
                UILevelSelectComponent tile = levelTransform.GetComponent<UILevelSelectComponent>();
                JSONNode savedLevel = jason[faceTransform.name][levelTransform.name];

                tiles.Add(tile);
                // A placeholder 0 is added first so that SetState's IndexOf finds a slot to write
                // into.
                states.Add(0);
                // With no saved entry, a tile marked levelUnlocked in the scene starts at 1 and
                // any other tile at 0.
                SetState(tile, savedLevel.Count > 0 ? savedLevel["state"].AsInt : (tile.levelUnlocked ? 1 : 0));
            }
        }

        if (PlayerPrefs.HasKey("SceneDataFromLevel"))
        {
            JSONNode sceneData = JSON.Parse(PlayerPrefs.GetString("SceneDataFromLevel"));
            // The key is removed right away, so the finished level is applied once and not again
            // on a later return to this scene.
            PlayerPrefs.DeleteKey("SceneDataFromLevel");

            UILevelSelectComponent recentLevel = levelsHolder.FindChild(sceneData["FinishedLevelFace"].Value).FindChild(sceneData["FinishedLevelId"].Value).GetComponent<UILevelSelectComponent>();
            SetState(recentLevel, 3);

            foreach (UILevelSelectComponent levelToUnlock in recentLevel.levelsToUnlock)
            {
                // A neighbour that is already finished keeps state 3 and does not drop back to
                // open.
                if (states[tiles.IndexOf(levelToUnlock)] != 3)
                {
                    SetState(levelToUnlock, 1);
                }
            }

            // The inner level opens once every other level is finished.
            if (tiles.TrueForAll(tile => tile.innerLevel || states[tiles.IndexOf(tile)] == 3))
            {
                UnlockLastLevel();
            }

            // The score is the number of finished tiles; for example, five tiles at state 3 send
            // 5.
            GetComponent<HighScoreSystem>().SendScore(states.FindAll(state => state == 3).Count);

            Save();
        }

        if (PlayerPrefs.HasKey("LastUIPosition"))
        {
            Vector3 viewPosition = view.position;
            // Only y changes, so the list comes back at the height saved by
            // SaveCurrentViewPosition before the level was loaded.
            viewPosition.y = PlayerPrefs.GetFloat("LastUIPosition");
            view.position = viewPosition;
        }
    }

    /// <summary>
    /// Written as LevelSelectionSystem.OnSelectLevel writes it, for the game scene to read.
    /// </summary>
    public void LoadLevel(UILevelSelectComponent levelSelectComponent)
    {
        JSONNode jason = JSON.Parse("{ }");
        jason["ActiveLevelFace"] = levelSelectComponent.transform.parent.name;
        jason["ActiveLevelId"] = levelSelectComponent.transform.name;
        jason["ActiveLevelFile"] = levelSelectComponent.fileName;
        PlayerPrefs.SetString("SceneDataFromLevelSelection", jason.ToJSON(0));

        SaveCurrentViewPosition();

        if (levelSelectComponent.fileName.Equals("level_0_01.json"))
        {
            SendMessage("LoadWithFade", 3);
        }
        else
        {
            SendMessage("LoadWithFade", 1);
        }
    }

    void SaveCurrentViewPosition()
    {
        PlayerPrefs.SetFloat("LastUIPosition", view.position.y);
    }

    /// <summary>
    /// Opens the inner level and saves every tile that is open now, so an unlock by DebugSystem lasts.
    /// </summary>
    void UnlockLastLevel()
    {
        foreach (UILevelSelectComponent tile in tiles)
        {
            // Only locked tiles are opened here; tiles that are open or finished keep their state.
            if ((tile.innerLevel || tile.levelUnlocked) && states[tiles.IndexOf(tile)] == 0)
            {
                SetState(tile, 1);
            }
        }

        Save();
    }

    void SetState(UILevelSelectComponent tile, int state)
    {
        states[tiles.IndexOf(tile)] = state;

        // Both state 1 and state 3 enable the tile, so finished levels can still be played.
        if (state > 0)
        {
            tile.EnableLevel();
        }
        else
        {
            tile.DisableLevel();
        }

        // finishedFaces and levelFaces are walked by the same index, so levelFaces needs at least
        // as many entries.
        for (int i = 0; i < tile.finishedFaces.Length; i++)
        {
            tile.finishedFaces[i] = state == 3;
            tile.levelFaces[i].SetActive(state == 3);
        }
    }

    void Save()
    {
        JSONNode jason = JSON.Parse("{ }");

        foreach (UILevelSelectComponent tile in tiles)
        {
            // The key path is the face holder's name, then the tile's name, which is the same path
            // Start reads back.
            jason[tile.transform.parent.name][tile.transform.name]["state"].AsInt = states[tiles.IndexOf(tile)];
        }

        File.WriteAllText(saveFilePath, jason.ToJSON(0));
    }
}
