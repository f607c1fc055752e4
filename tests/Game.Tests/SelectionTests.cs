/*
 * Tests the two level selection scenes, the cube one opened as scene 5 and the tile one opened as
 * scene 4. Each test can seed the saved states file before launch and a finished-level PlayerPrefs
 * record just before the scene loads. It then taps, drags or sends messages, and checks
 * components, materials, the states file, PlayerPrefs and the log. Open must run first in every
 * test, because it is what launches the game.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SelectionTests : Play
{
    /// <summary>
    /// The file lives in the per-test data folder, so each test starts without saved states unless
    /// Open writes them.
    /// </summary>
    string SaveFile => Path.Combine(data, "level_selection.json");

    /// Launches, then opens a selection; a finished level is written as the game writes it.
    void Open(int scene, string states = null, string finishedId = null)
    {
        if (states != null) File.WriteAllText(SaveFile, states);
        Launch();
        // Written after Launch but before the selection loads. "0/2" splits into face "0", its
        // first character, and id "2", everything from index 2, so this helper assumes a
        // one-character face.
        if (finishedId != null) PlayerPrefs.SetString("SceneDataFromLevel", "{\"FinishedLevelFace\":\"" + finishedId[0] + "\",\"FinishedLevelId\":\"" + finishedId.Substring(2) + "\"}");
        Press("Systems", "LoadWithFade", scene);
        Wait(0.5f);
    }

    void Tap(string level)
    {
        // Converts the cube's world position to screen pixels, so the touch lands on that cube.
        Vector3 screen = Camera.main.WorldToScreenPoint(Find(level).transform.position);
        Touch(screen.x, screen.y);
        Release();
    }

    [Fact]
    public void LevelCubesShowTheSavedStatesWithTheirMaterialAndScale()
    {
        // Outer keys match the first path segment under Levels and inner keys the second: 0/1, 0/2
        // and 0/3 have states 3, 1 and 0, and 1/4 has state 0.
        Open(5, "{\"0\":{\"1\":{\"state\":3},\"2\":{\"state\":1},\"3\":{\"state\":0}},\"1\":{\"4\":{\"state\":0}}}");
        Assert.Equal(3, Get<LevelComponent>("Levels/0/1").state);
        Assert.Equal("Medium", Get<MeshRenderer>("Levels/0/2").sharedMaterial.name);
        // A state-1 cube gets the Medium material and a flattened scale, while a state-0 cube gets
        // Locked and unit scale.
        Assert.Equal(new Vector3(1.05f, 1.05f, 0.45f), Find("Levels/0/2").transform.localScale);
        Assert.Equal("Locked", Get<MeshRenderer>("Levels/0/3").sharedMaterial.name);
        Assert.Equal(Vector3.one, Find("Levels/0/3").transform.localScale);
    }

    [Fact]
    public void TappingAnOpenLevelCubePlaysItAndALockedOneIsRefused()
    {
        Open(5);
        // With nothing seeded, the game writes a file in which 0/1 and 0/2 start at state 1 and
        // the rest start at 0.
        Assert.Equal("{\"0\":{\"1\":{\"state\":1},\"2\":{\"state\":1},\"3\":{\"state\":0}},\"1\":{\"4\":{\"state\":0}}}", File.ReadAllText(SaveFile));

        Tap("Levels/0/3");
        // After the refused tap, a five-frame drag from y 960 to 1800 must not load a level
        // either.
        Touch(540, 960);
        Move(540, 1800, 5);
        Release();
        Wait(0.5f);
        Assert.Equal("4levelSelectionScene", Host.ActiveSceneName);

        Tap("Levels/0/2");
        Wait(0.5f);
        Assert.Equal("1gameScene", Host.ActiveSceneName);
        // The opened level 0/2 has two pieces under parentPieces.
        Assert.Equal(2, Get<LevelSystem>("Systems").parentPieces.childCount);
    }

    [Fact]
    public void AFinishedLevelCubeOpensItsNeighbourWithTheUnlockTween()
    {
        Open(5, null, "0/2");
        // Finishing 0/2 sets it to 3 and raises 0/3 from 0 to 1. It also removes the PlayerPrefs
        // record and saves the new state to the file.
        Assert.Equal(3, Get<LevelComponent>("Levels/0/2").state);
        Assert.Equal(1, Get<LevelComponent>("Levels/0/3").state);
        Assert.Equal("Hard", Get<MeshRenderer>("Levels/0/3").sharedMaterial.name);
        Assert.False(PlayerPrefs.HasKey("SceneDataFromLevel"));
        Assert.Contains("\"3\":{\"state\":1}", File.ReadAllText(SaveFile));

        // A second later the unlock tween has set the border to difficultyColors[2], the third
        // entry.
        Wait(1f);
        Color hard = Get<TweenSystem>("Systems").difficultyColors[2];
        Assert.Equal(hard, Get<MeshRenderer>("Levels/0/3").sharedMaterial.GetColor("_BorderColor"));
    }

    [Fact]
    public void ATileOpensItsLevelAndALockedTileIsRefused()
    {
        Open(4);
        // Tile 0/3 is locked in the default states, so the tile scene stays active.
        Press("Levels/0/3", "LoadLevel");
        Wait(0.5f);
        Assert.Equal("2DLevelSelectionScene", Host.ActiveSceneName);

        Press("Levels/0/1", "LoadLevel");
        Wait(0.5f);
        Assert.Equal("3tutorialScene", Host.ActiveSceneName);
        // The open tile 0/1 loads the tutorial scene and passes face, id and level file through
        // this record.
        Assert.Equal("{\"ActiveLevelFace\":\"0\",\"ActiveLevelId\":\"1\",\"ActiveLevelFile\":\"level_0_01.json\"}", PlayerPrefs.GetString("SceneDataFromLevelSelection"));
    }

    [Fact]
    public void FinishingTheLastOtherLevelOpensTheInnerLevelAndSubmitsTheCount()
    {
        Open(4, "{\"0\":{\"1\":{\"state\":3},\"2\":{\"state\":3},\"3\":{\"state\":1}},\"1\":{\"4\":{\"state\":0}}}", "0/3");
        // 0/3 was the last unfinished level on face 0. Finishing it shows its Face2 child, unlocks
        // 1/4, logs a score of 3 and saves 1/4 at state 1.
        Assert.True(Find("Levels/0/3/Face2").activeSelf);
        Assert.True(Get<UILevelSelectComponent>("Levels/1/4").levelUnlocked);
        Assert.Contains("score 3 submitted to com.squarecube.lvl.leaderboards.scores", log);
        Assert.Contains("\"4\":{\"state\":1}", File.ReadAllText(SaveFile));

        // Reopening the cube scene reads back both changed states.
        Press("Systems", "LoadWithFade", 5);
        Wait(0.5f);
        Assert.Equal(3, Get<LevelComponent>("Levels/0/3").state);
        Assert.Equal(1, Get<LevelComponent>("Levels/1/4").state);
    }

    [Fact]
    public void FinishingALevelOpensOnlyTheLevelsItUnlocksAndKeepsFinishedOnes()
    {
        // Finishing 0/1 while 0/2 is already at 3 keeps both shown as finished and leaves 0/3 and
        // 1/4 locked.
        Open(4, "{\"0\":{\"1\":{\"state\":1},\"2\":{\"state\":3},\"3\":{\"state\":0}},\"1\":{\"4\":{\"state\":0}}}", "0/1");
        Assert.True(Find("Levels/0/1/Face0").activeSelf);
        Assert.True(Find("Levels/0/2/Face0").activeSelf);
        Assert.False(Get<UILevelSelectComponent>("Levels/0/3").levelUnlocked);
        Assert.False(Get<UILevelSelectComponent>("Levels/1/4").levelUnlocked);
    }

    [Fact]
    public void TheRightDebugCodeOpensEveryTileForGoodAndAWrongOneDoesNothing()
    {
        Open(4);
        // The same four buttons in the wrong order unlock nothing. The order 1, 3, 2, 4 unlocks
        // 0/3 and 1/4 and plays Plop.
        foreach (int button in new[] { 1, 3, 4, 2 }) Press("Systems", "DebugButton", button);
        Assert.False(Get<UILevelSelectComponent>("Levels/0/3").levelUnlocked);

        foreach (int button in new[] { 1, 3, 2, 4 }) Press("Systems", "DebugButton", button);
        Assert.True(Get<UILevelSelectComponent>("Levels/0/3").levelUnlocked);
        Assert.True(Get<UILevelSelectComponent>("Levels/1/4").levelUnlocked);
        Assert.Contains("sound Plop volume 1", log);

        // After a reload, 1/4 is still unlocked and shows its Border, so the debug unlock was
        // saved.
        Press("Systems", "LoadWithFade", 4);
        Wait(0.5f);
        Assert.True(Get<UILevelSelectComponent>("Levels/1/4").levelUnlocked);
        Assert.True(Find("Levels/1/4/Border").activeSelf);
    }

    [Fact]
    public void TheBackKeyKeepsTheViewPositionForTheNextVisit()
    {
        Open(4);
        Touch(540, 960);
        // A 200-pixel drag up the screen over ten frames leaves CameraPivot at y -2.
        Move(540, 1160, 10);
        Release();
        Wait(0.5f);
        Assert.Equal(-2f, Find("CameraPivot").transform.position.y);

        // Escape returns to 2menuScene and stores the pivot's y under LastUIPosition, and the next
        // visit to scene 4 puts the pivot back there.
        Key(KeyCode.Escape);
        Wait(0.5f);
        Assert.Equal("2menuScene", Host.ActiveSceneName);
        Assert.Equal(-2f, PlayerPrefs.GetFloat("LastUIPosition"));
        Press("Systems", "LoadWithFade", 4);
        Wait(0.5f);
        Assert.Equal(-2f, Find("CameraPivot").transform.position.y);
    }
}
