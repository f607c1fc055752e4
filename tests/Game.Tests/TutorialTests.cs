/*
 * Tests the tutorial level. The constructor launches, opens the tile selection and loads tile 0/1,
 * which starts 3tutorialScene. Each test then drives swipes and drags with fixed waits and checks
 * the instruction text, the face the camera shows, the glow objects and the hand animation. The
 * waits give each cube turn or piece move time to finish before the next assertion, so shortening
 * them can make steps overlap.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : Play
{
    public TutorialTests()
    {
        Launch();
        Press("Systems", "LoadWithFade", 4);
        Wait(0.5f);
        Press("Levels/0/1", "LoadLevel");
        Wait(1f);
    }

    /// <summary>
    /// Both properties are read afresh on each access, so they show the current step.
    /// </summary>
    string Text => Get<Text>("TutorialText").text;
    CubemapFace Face => Get<CameraSystem>("Systems").currentFace;

    /// <summary>
    /// Twenty frames of movement, then 1.5 seconds for the turn to finish before the next input.
    /// </summary>
    void Swipe(float x, float y, float toX, float toY)
    {
        Touch(x, y);
        Move(toX, toY, 20);
        Release();
        Wait(1.5f);
    }

    /// Drags the piece in the shown face's top left cell to the middle cell, where its glow target is.
    void DragToTarget(float toY = 704)
    {
        // Starts on the top left cell and ends at x 540 and y toY.
        Touch(220, 1280);
        Move(540, toY, 10);
        Release();
        Wait(1f);
    }

    [Fact]
    public void TheTutorialRunsFromTheGreetingToTheGoodByeAndCompletesTheLevel()
    {
        Assert.Equal("3tutorialScene", Host.ActiveSceneName);
        Assert.Equal("Welcome!", Text);
        // The greeting lasts about two seconds, and then the first instruction and the Finger hint
        // appear.
        Wait(2f);
        Assert.Equal("Slide from left to right to turn the cube", Text);
        Assert.True(Find("Finger").activeSelf);

        // Each swipe covers 400 pixels through the screen centre, and the text moves on only when
        // the requested direction is done.
        Swipe(340, 960, 740, 960);
        Assert.Equal("Slide from right to left", Text);
        Swipe(740, 960, 340, 960);
        Assert.Equal("Slide from top to bottom", Text);
        Swipe(540, 1160, 540, 760);
        Assert.Equal("Slide from bottom to top", Text);
        Swipe(540, 760, 540, 1160);
        Assert.Equal("Good!", Text);
        // Gives "Good!" time to give way to the first drag step.
        Wait(2.5f);

        // Green: +X, then -X; yellow: +Z, then -Z; red: +Y, then -Y.
        Assert.Equal(CubemapFace.PositiveX, Face);
        Assert.Equal("Drag the piece onto the glowing cell", Text);
        DragToTarget();
        Assert.Equal("Now find the other glowing green piece", Text);
        // Two right swipes turn the cube from +X to -X.
        Swipe(340, 960, 740, 960);
        Swipe(340, 960, 740, 960);
        Assert.Equal(CubemapFace.NegativeX, Face);
        DragToTarget();
        Assert.Equal("Turn the cube to the glowing yellow piece", Text);
        Swipe(340, 960, 740, 960);
        DragToTarget();
        Assert.Equal("Now find the other glowing yellow piece", Text);
        Swipe(340, 960, 740, 960);
        Swipe(340, 960, 740, 960);
        DragToTarget();
        Assert.Equal("Turn the cube to the glowing red piece", Text);
        // Dragging down the screen, from y 1160 to 760, turns to +Y.
        Swipe(540, 1160, 540, 760);
        Assert.Equal(CubemapFace.PositiveY, Face);
        DragToTarget();
        Assert.Equal("Now find the other glowing red piece", Text);
        // The finished-level record appears only once the last piece is placed.
        Assert.False(PlayerPrefs.HasKey("SceneDataFromLevel"));
        Swipe(540, 1160, 540, 760);
        Swipe(540, 1160, 540, 760);
        Assert.Equal(CubemapFace.NegativeY, Face);
        DragToTarget();

        // The text is empty and the record names face 0 and id 1 from the loaded tile, which marks
        // the level complete.
        Assert.Equal("", Text);
        Assert.Equal("{\"FinishedLevelFace\":\"0\",\"FinishedLevelId\":\"1\"}", PlayerPrefs.GetString("SceneDataFromLevel"));
    }

    [Fact]
    public void ASwipeThatDoesNotTurnTheCubeOrGoesTheLockedWayKeepsTheStep()
    {
        Wait(2f);
        // A 100-pixel swipe does not turn the cube. The right-to-left swipe after it goes the
        // locked way. Both leave the face and the step as they were.
        Swipe(540, 960, 640, 960);
        Assert.Equal(CubemapFace.PositiveX, Face);
        Assert.Equal("Slide from left to right to turn the cube", Text);
        Assert.True(Find("Finger").activeSelf);

        Swipe(740, 960, 340, 960);
        Assert.Equal(CubemapFace.PositiveX, Face);
        Assert.Equal("Slide from left to right to turn the cube", Text);
    }

    [Fact]
    public void ADropOffTheTargetBringsTheGlowBack()
    {
        Wait(2f);
        Swipe(340, 960, 740, 960);
        Swipe(740, 960, 340, 960);
        Swipe(540, 1160, 540, 760);
        Swipe(540, 760, 540, 1160);
        Wait(2.5f);
        // The glow at index 0 on the +X face marks the piece to drag.
        GameObject glow = Find("Glows/PositiveX/Holder/0");
        Assert.True(glow.activeSelf);

        Touch(220, 1280);
        // Before Release, the drag hides the piece glow and shows the Target glow. Dropping away
        // from the target restores both.
        Move(860, 384, 10);
        Assert.False(glow.activeSelf);
        Assert.True(Find("Glows/PositiveX/Target").activeSelf);
        Release();
        Wait(1f);

        Assert.True(glow.activeSelf);
        Assert.False(Find("Glows/PositiveX/Target").activeSelf);
        Assert.Equal(0, glow.GetComponent<GlowPieceComponent>().index);
        Assert.Equal("Drag the piece onto the glowing cell", Text);
    }

    [Fact]
    public void TheHandSwipesWhileAFingerIsDownAndPressesOtherwise()
    {
        Transform move = Find("Hand/Move").transform, scale = Find("Hand/Move/Rotate/Scale").transform;
        // Taken right after setup. By 0.3 seconds later the press animation has changed the scale,
        // while Move holds at x -140.
        Vector3 pressed = scale.localScale;
        Wait(0.3f);
        Assert.NotEqual(pressed, scale.localScale);
        Assert.Equal(-140f, move.localPosition.x);

        // Holding a finger for 0.6 seconds slides Move right of -140, and the single frame run by
        // Release returns it to -140 with no wait.
        Touch(540, 960);
        Wait(0.6f);
        Assert.True(move.localPosition.x > -140f);
        Release();
        Assert.Equal(-140f, move.localPosition.x);
    }
}
