/*
 * Plays the puzzle levels through the Play harness as a player would and checks camera, grid and
 * save state after each step. StartLevel seeds the level selection file, launches, goes through
 * the selection scene, opens one tile and then keeps that level's CameraSystem for the face and
 * projection checks. X, Y and DropY turn cells of the +X grid into screen points, so Touch, Move
 * and Release, or Drag, can aim a piece at a chosen cell. Occupancy flattens that grid for
 * comparison with expected arrays. Later tests rely on the layouts of levels 0/2 and 0/3 that the
 * first tests pin down.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    /// <summary>
    /// Taken from the level scene in StartLevel, so it is only set once a level has been opened.
    /// </summary>
    CameraSystem cameraSystem;

    /// Opens a level as a player does: from launch through the 2D selection's tile.
    void StartLevel(string tile)
    {
        // Written before Launch so the file is already in the data folder when the game starts.
        File.WriteAllText(Path.Combine(data, "level_selection.json"), "{\"0\":{\"1\":{\"state\":1},\"2\":{\"state\":1},\"3\":{\"state\":1}}}");
        Launch();
        Press("Systems", "LoadWithFade", 4);
        // The waits let each fade and scene load finish before the next step looks for objects of
        // the new scene.
        Wait(0.5f);
        Press(tile, "LoadLevel");
        Wait(1f);
        cameraSystem = Get<CameraSystem>("Systems");
    }

    /// Drags by the finger from one screen point to another, then waits for the fit or escape.
    void Drag(float x, float y, float toX, float toY)
    {
        Touch(x, y);
        Move(toX, toY, 10);
        Release();
        // The half second lets a dropped piece fit or escape back, so asserts after Drag see where
        // it came to rest.
        Wait(0.5f);
    }

    // On the +X face, zoomed in, cell (r, c) is at (220 + 320c, 1280 - 320r) on the screen; a held
    // piece's first cell is shown its rows less 0.2 cells above the finger.
    static float X(int column) => 220 + 320 * column;
    static float Y(int row) => 1280 - 320 * row;
    /// <summary>
    /// Example: DropY(2) is Y(2) = 640 less 320 × 0.8 = 256, giving 384. For a two-row piece,
    /// DropY(1, 2) is 960 less 576, also 384. X(1) is 540.
    /// </summary>
    static float DropY(int row, int rows = 1) => Y(row) - 320 * (rows - 0.2f);

    /// <summary>
    /// Index i maps to row i / 3 and column i % 3, so i = 5 is cell (1, 2) and the array lists the
    /// grid row by row.
    /// </summary>
    static int[] Occupancy(GridController grid)
    {
        int[] cells = new int[9];
        for (int i = 0; i < 9; i++) cells[i] = grid.cellArray[i / 3, i % 3].isOccupied;
        return cells;
    }


    [Fact]
    public void TheLevelsPiecesStandOnTheirCellsAndTheShownFaceIsZoomedIn()
    {
        StartLevel("Levels/0/2");
        Assert.Equal("1gameScene", Host.ActiveSceneName);
        Assert.Equal(CubemapFace.PositiveX, cameraSystem.currentFace);
        Assert.True(cameraSystem.orthoOn);
        // A perspective matrix has -1 at [3, 2], while an orthographic one has 0 there and 1 at
        // [3, 3]; this and the zoom test tell the two views apart that way.
        Assert.Equal(0f, Camera.main.projectionMatrix[3, 2]);

        // In level 0/2, PositiveX_0 covers cells (0, 0) and (0, 1), as its child at z = 0 shows,
        // and PositiveX_1 covers (2, 0). That gives the occupancy checked below.
        Assert.Equal(new Vector3(1.5f, 1, -1), Find("Cube/Pieces/PositiveX_0").transform.position);
        Assert.Equal(new Vector3(1.5f, 1, 0), Find("Cube/Pieces/PositiveX_0/PositiveX_0_0_1").transform.position);
        Assert.Equal(new Vector3(1.5f, -1, -1), Find("Cube/Pieces/PositiveX_1").transform.position);
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 1, 0, 0 }, Occupancy(Get<GridController>("Cube/PositiveX")));
    }

    [Fact]
    public void EachFaceGridIsFilledFromItsTopLeftCell()
    {
        StartLevel("Levels/0/2");
        // Cells lie one unit apart on each face plane at ±1.5. On +X, row 0 is at y = 1 running
        // down to y = -1, and column 0 is at z = -1 running to z = 1, so cell (2, 2) is (1.5, -1,
        // 1).
        var firstAndLast = new (string face, Vector3 first, Vector3 last)[]
        {
            ("PositiveX", new Vector3(1.5f, 1, -1), new Vector3(1.5f, -1, 1)),
            ("NegativeX", new Vector3(-1.5f, 1, 1), new Vector3(-1.5f, -1, -1)),
            ("PositiveY", new Vector3(-1, 1.5f, 1), new Vector3(1, 1.5f, -1)),
            ("NegativeY", new Vector3(-1, -1.5f, -1), new Vector3(1, -1.5f, 1)),
            ("PositiveZ", new Vector3(1, 1, 1.5f), new Vector3(-1, -1, 1.5f)),
            ("NegativeZ", new Vector3(-1, 1, -1.5f), new Vector3(1, -1, -1.5f)),
        };
        foreach (var (face, first, last) in firstAndLast)
        {
            GridController grid = Get<GridController>("Cube/" + face);
            Assert.Equal(first, grid.cellArray[0, 0].cellPosition);
            Assert.Equal(last, grid.cellArray[2, 2].cellPosition);
        }
    }

    [Fact]
    public void ASwipeTurnsTheCubeAndSnapsItToAFace()
    {
        StartLevel("Levels/0/2");
        Transform pivot = Find("CameraPivot").transform;

        // 200 px turns it under 45 degrees: it snaps back.
        Touch(860, 960);
        Move(1060, 960, 20);
        // While the finger is still down, the view has left orthographic and the pivot has already
        // turned; both are checked before Release.
        Assert.False(cameraSystem.orthoOn);
        Assert.NotEqual(0f, pivot.eulerAngles.y);
        Release();
        Wait(1f);
        Assert.Equal(0f, pivot.eulerAngles.y, 1);
        Assert.Equal(CubemapFace.PositiveX, cameraSystem.currentFace);

        // A 400 px swipe passes 45 degrees, so on lift the pivot settles at 90 degrees yaw and
        // shows NegativeZ in orthographic view.
        Touch(540, 960);
        Move(940, 960, 20);
        Release();
        Wait(1f);
        Assert.Equal(90f, pivot.eulerAngles.y, 1);
        Assert.Equal(CubemapFace.NegativeZ, cameraSystem.currentFace);
        Assert.True(cameraSystem.orthoOn);

        // A touch the system cancels, or a lift that a lock hid, snaps the cube as a lift does.
        Touch(540, 960);
        Move(700, 960, 10);
        Release(TouchPhase.Canceled);
        Wait(1f);
        // 160 px stays under 45 degrees, so the pivot goes back to the 90 degrees it held rather
        // than moving on.
        Assert.Equal(90f, pivot.eulerAngles.y, 1);
        Touch(540, 960);
        Move(700, 960, 10);
        // The lock is set after the move and cleared after Release, so the lift itself happens
        // while locked.
        Press("Systems", "SetMouseLock", true);
        Release();
        Press("Systems", "SetMouseLock", false);
        Wait(1f);
        Assert.Equal(90f, pivot.eulerAngles.y, 1);
        Assert.True(cameraSystem.orthoOn);
    }

    [Fact]
    public void AFlickAddsOneFaceInItsMainDirection()
    {
        StartLevel("Levels/0/2");
        // 30 px in one frame is far short of a 45 degree turn, but as a flick it still moves the
        // cube one face right, to NegativeZ.
        Touch(540, 960);
        Move(570, 960, 1);
        Release();
        Wait(1f);
        Assert.Equal(CubemapFace.NegativeZ, cameraSystem.currentFace);

        // Over three frames, the 24 px of the whole swipe count.
        Touch(540, 960);
        Move(540, 984, 3);
        Release();
        Wait(1f);
        // A downward flick from NegativeZ moves one face in the vertical direction, to NegativeY.
        Assert.Equal(CubemapFace.NegativeY, cameraSystem.currentFace);

        // Too slow for a flick: the same small move over ten frames snaps back.
        Touch(540, 960);
        Move(570, 960, 10);
        Release();
        Wait(1f);
        Assert.Equal(CubemapFace.NegativeY, cameraSystem.currentFace);
    }

    [Fact]
    public void ZoomGoesOutAndBackIn()
    {
        StartLevel("Levels/0/2");
        // The first press zooms out: the projection is perspective and there is no current face.
        // The second press returns to orthographic.
        Press("Systems", "ZoomCube");
        Wait(0.5f);
        Assert.False(cameraSystem.orthoOn);
        Assert.Equal(CubemapFace.Unknown, cameraSystem.currentFace);
        Assert.Equal(-1f, Camera.main.projectionMatrix[3, 2]);

        Press("Systems", "ZoomCube");
        Wait(0.5f);
        Assert.True(cameraSystem.orthoOn);
        Assert.Equal(1f, Camera.main.projectionMatrix[3, 3]);
    }

    [Fact]
    public void ADraggedPieceFollowsTheFingerAndFitsOnFreeCells()
    {
        StartLevel("Levels/0/3");
        Transform piece = Find("Cube/Pieces/PositiveX_1").transform;
        // In level 0/3 the small piece starts at cell (0, 2), screen point (860, 1280). DropY(1) =
        // 960 - 256 = 704 brings it over row 1.
        Touch(X(2), Y(0));
        Move(X(2), DropY(1), 10);
        // While held, the piece stands in front of the face plane (x above 1.5) at the height of
        // row 1 (y = 0).
        Assert.True(piece.position.x > 1.5f);
        Assert.Equal(0f, piece.position.y, 1);
        // A touch the system cancels drops the piece as a lift does.
        Release(TouchPhase.Canceled);
        Wait(0.5f);

        Assert.Contains("sound SuccessPlop volume 1", log);
        // (1.5, 0, 1) is cell (1, 2). It matches the row and column on its SelectableComponent and
        // the full middle row of the occupancy.
        Assert.Equal(new Vector3(1.5f, 0, 1), piece.position);
        SelectableComponent selectable = piece.GetComponent<SelectableComponent>();
        Assert.Equal((1, 2), (selectable.locationRow, selectable.locationColumn));
        Assert.Equal(new[] { 1, 0, 0, 1, 1, 1, 0, 0, 0 }, Occupancy(Get<GridController>("Cube/PositiveX")));
    }

    [Fact]
    public void APieceEscapesBackFromATakenCellOrOffTheGrid()
    {
        StartLevel("Levels/0/2");
        Transform piece = Find("Cube/Pieces/PositiveX_0").transform;
        // Dropping on (2, 0), which PositiveX_1 holds, fails and returns the piece to (0, 0).
        Drag(X(0), Y(0), X(0), DropY(2));
        Assert.Contains("sound FailPlop volume 1", log);
        Assert.Equal(new Vector3(1.5f, 1, -1), piece.position);

        // At (2, 2) the piece's second cell would fall in column 3, off the grid. A second fail
        // sound and an unchanged grid follow.
        Drag(X(0), Y(0), X(2), DropY(2));
        Assert.Equal(2, Count("sound FailPlop volume 1"));
        Assert.Equal(new Vector3(1.5f, 1, -1), piece.position);
        Assert.Equal(new[] { 1, 1, 0, 0, 0, 0, 1, 0, 0 }, Occupancy(Get<GridController>("Cube/PositiveX")));
    }

    [Fact]
    public void AnEmptyCellOfAPiecesMaskMayLieOverATakenCell()
    {
        StartLevel("Levels/0/3");
        // The small piece moves from (0, 2) to (1, 2) first, as in the drag test, so it lies under
        // the L piece's mask below.
        Drag(X(2), Y(0), X(2), DropY(1));

        // The L piece at (0, 1) would put a filled cell on the small piece: refused.
        Drag(X(0), Y(0), X(1), DropY(0, 2));
        Assert.Contains("sound FailPlop volume 1", log);
        Assert.Equal(0, Find("Cube/Pieces/PositiveX_0").GetComponent<SelectableComponent>().locationColumn);

        // At (1, 1) only its empty cell lies over the small piece: it fits, and the level is won.
        Drag(X(0), Y(0), X(1), DropY(1, 2));
        Assert.Equal((1, 1), (Get<SelectableComponent>("Cube/Pieces/PositiveX_0").locationRow, Get<SelectableComponent>("Cube/Pieces/PositiveX_0").locationColumn));
        // The win record in PlayerPrefs shows this placement finished the level.
        Assert.True(PlayerPrefs.HasKey("SceneDataFromLevel"));
    }

    [Fact]
    public void PlacingTheLastPieceWinsAndTheSelectionOpensTheNextLevel()
    {
        StartLevel("Levels/0/2");
        // From (0, 0) to (2, 1): cells (2, 1) and (2, 2) are free, so the piece fits and the level
        // is won.
        Drag(X(0), Y(0), X(1), DropY(2));

        Assert.Equal("{\"FinishedLevelFace\":\"0\",\"FinishedLevelId\":\"2\"}", PlayerPrefs.GetString("SceneDataFromLevel"));
        Assert.False(cameraSystem.orthoOn);
        Assert.False(cameraSystem.isZoomEnable);
        // After the win, the cube's angles change over one second. Six seconds in all after the
        // win, the view is in perspective.
        Vector3 spin = Find("Cube").transform.eulerAngles;
        Wait(1f);
        Assert.NotEqual(spin, Find("Cube").transform.eulerAngles);
        Wait(5f);
        Assert.Equal(-1f, Camera.main.projectionMatrix[3, 2]);

        Press("Systems", "LoadMenu");
        Wait(1f);
        Assert.Equal("2DLevelSelectionScene", Host.ActiveSceneName);
        // Back in the selection, the finished tile shows Face0, level 0/3 is unlocked and the
        // finished level's save file is gone.
        Assert.True(Find("Levels/0/2/Face0").activeSelf);
        Assert.True(Get<UILevelSelectComponent>("Levels/0/3").levelUnlocked);
        Assert.False(File.Exists(Path.Combine(data, "saved_level_0_02.json")));
    }

    [Fact]
    public void GodModeCompletesTheLevelOnTheBackKeyInTestMode()
    {
        StartLevel("Levels/0/2");
        // Without testMode, Escape only leaves for the selection and records no win.
        Key(KeyCode.Escape);
        Wait(0.5f);
        Assert.False(PlayerPrefs.HasKey("SceneDataFromLevel"));
        Assert.Equal("2DLevelSelectionScene", Host.ActiveSceneName);

        Press("Levels/0/2", "LoadLevel");
        Wait(1f);
        Get<FadeSystem>("Systems").testMode = true;
        // With testMode on, Escape stores the win record at once, before any wait, and then
        // returns to the selection.
        Key(KeyCode.Escape);
        Assert.Equal("{\"FinishedLevelFace\":\"0\",\"FinishedLevelId\":\"2\"}", PlayerPrefs.GetString("SceneDataFromLevel"));
        Wait(0.5f);
        Assert.Equal("2DLevelSelectionScene", Host.ActiveSceneName);
    }

    [Fact]
    public void ALevelLeftHalfDoneComesBackAsItWas()
    {
        StartLevel("Levels/0/3");
        // One piece of 0/3 is placed before leaving through the menu. Reopening the tile must
        // restore that position and occupancy.
        Drag(X(2), Y(0), X(2), DropY(1));
        Press("Systems", "LoadMenu");
        Wait(1f);
        Press("Levels/0/3", "LoadLevel");
        Wait(1f);

        Assert.Equal(new Vector3(1.5f, 0, 1), Find("Cube/Pieces/PositiveX_1").transform.position);
        Assert.Equal(new[] { 1, 0, 0, 1, 1, 1, 0, 0, 0 }, Occupancy(Get<GridController>("Cube/PositiveX")));
    }

    [Fact]
    public void ACompletedLevelStartsAfresh()
    {
        StartLevel("Levels/0/2");
        Drag(X(0), Y(0), X(1), DropY(2));
        // Six seconds lets the win sequence end before Escape leaves. Then no save file remains,
        // and reopening shows the starting layout.
        Wait(6f);
        Key(KeyCode.Escape);
        Wait(1f);
        Assert.False(File.Exists(Path.Combine(data, "saved_level_0_02.json")));
        Press("Levels/0/2", "LoadLevel");
        Wait(1f);
        Assert.Equal(new Vector3(1.5f, 1, -1), Find("Cube/Pieces/PositiveX_0").transform.position);
    }

    [Fact]
    public void PauseStopsDraggingAndTurningAndTheSharePanelSlides()
    {
        StartLevel("Levels/0/2");
        Press("Systems", "TogglePauseMenu");
        Wait(0.5f);
        Assert.Equal(1f, Get<CanvasGroup>("PauseMenu").alpha);
        Assert.Equal(Color.white, Get<Image>("PauseButton").color);

        // While paused, this drag leaves the piece on row 0, and the 400 px swipe leaves the pivot
        // at 0 degrees.
        Drag(X(0), Y(0), X(1), DropY(2));
        Assert.Equal(0, Get<SelectableComponent>("Cube/Pieces/PositiveX_0").locationRow);
        Touch(540, 960);
        Move(940, 960, 20);
        Release();
        Wait(1f);
        Assert.Equal(0f, Find("CameraPivot").transform.eulerAngles.y);

        Press("Systems", "TogglePauseMenu");
        Wait(0.5f);
        Assert.False(Get<CanvasGroup>("PauseMenu").interactable);
        Drag(X(0), Y(0), X(1), DropY(2));
        // After unpausing, the same drag lands the piece on row 2, so only the pause blocked the
        // earlier one.
        Assert.Equal(2, Get<SelectableComponent>("Cube/Pieces/PositiveX_0").locationRow);

        Press("Systems", "ToggleShareMenu");
        Wait(0.5f);
        // ShareOpen and ShareClosed mark the two ends that ShareHolder slides between on each
        // toggle.
        Assert.Equal(Find("ShareOpen").transform.position, Find("ShareHolder").transform.position);
        Press("Systems", "ToggleShareMenu");
        Wait(0.5f);
        Assert.Equal(Find("ShareClosed").transform.position, Find("ShareHolder").transform.position);
    }
}
