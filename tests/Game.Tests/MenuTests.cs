/*
 * Checks the menu scene after a fresh launch. The constructor runs Launch for every test, and
 * Ready waits out the opening animation, during which the settings strip and the cube's free
 * rotation are held. Tests press Systems methods, then read images, texts, audio sources,
 * PlayerPrefs and the log. They follow strip snapping, language and sound toggles, the reset hold,
 * store and share links, the leaderboard button, credits, the menu cube and music.
 * Host.Reset(data) followed by Launch restarts the game over the same data folder, which shows
 * which choices are saved.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    const string Bars = "Settings/SettingsHolder/";

    public MenuTests()
    {
        Launch();
    }

    /// <summary>
    /// 1.5 seconds covers the opening animation; the first test shows input is held before it and
    /// free after.
    /// </summary>
    void Ready() => Wait(1.5f);

    [Fact]
    public void StartingAnimationHoldsInputUntilTheFlaggedTweenEndsOncePerLaunch()
    {
        Assert.False(Get<ScrollRect>("Settings").enabled);
        Assert.True(Get<MenuFreeRotationSystem>("Systems").isPaused);
        Ready();
        Assert.True(Get<ScrollRect>("Settings").enabled);
        Assert.False(Get<MenuFreeRotationSystem>("Systems").isPaused);
        Assert.Equal(Vector3.one, Find("Settings").transform.localScale);
        Assert.Equal(new Color(0.1f, 0.1f, 0.2f), Get<Image>("Background").color);

        Press("Systems", "LoadWithFade", 5);
        Wait(0.5f);
        // Reaching the menu again from scene 5 without a launch, the strip is usable at once and
        // the scale is already one. So the held state does not come back.
        Press("Systems", "LoadWithFade", 2);
        Wait(0.5f);
        Assert.Equal("2menuScene", Host.ActiveSceneName);
        Assert.True(Get<ScrollRect>("Settings").enabled);
        Assert.Equal(Vector3.one, Find("Settings").transform.localScale);
        Assert.DoesNotContain(log, l => l.Contains("has no receiver"));
    }

    [Fact]
    public void SettingsStripSnapsToTheNearestBarAndTheArrowsFade()
    {
        Ready();
        Press("Systems", "SetDragging", true);
        // With SetDragging on, the position set by hand is not snapped while the test checks the
        // arrows.
        Find(Bars.TrimEnd('/')).transform.localPosition = new Vector3(-1200, 0, 0);
        Wait(0.3f);
        Assert.Equal(0f, Get<Image>("Settings/LeftArrow").color.a);
        Assert.Equal(-1200f, Find("SettingsHolder").transform.localPosition.x);

        Press("Systems", "SetDragging", false);
        Wait(2f);
        // -1200 is 420 from the bar at -1620 and 660 from -540, so it snaps to -1620 even before
        // any tripling.
        Assert.Equal(-1620f, Find("SettingsHolder").transform.localPosition.x, 0);
        Assert.Equal(1f, Get<Image>("Settings/RightArrow").color.a);
    }

    [Theory]
    [InlineData(-700f, -540f)]
    [InlineData(-900f, -1620f)]
    public void TheCurrentBarCountsThreeTimesItsDistance(float dragTo, float restsAt)
    {
        Ready();
        Press("Systems", "SetDragging", true);
        Find("SettingsHolder").transform.localPosition = new Vector3(dragTo, 0, 0);
        // One frame at the new position while still dragging, so the strip registers it before
        // release.
        Host.Frame();
        Press("Systems", "SetDragging", false);
        Wait(3f);
        Assert.Equal(restsAt, Find("SettingsHolder").transform.localPosition.x, 0);
    }

    [Fact]
    public void LanguageCyclesWithItsFlagAndInfoText()
    {
        Ready();
        Press("Systems", "ChangeLanguage");
        Wait(0.5f);
        Assert.Equal("Flag_Turkish", Get<Image>("LanguageFlag").sprite.name);
        Assert.Equal("Türkçe", Get<Text>("InfoText").text);

        // After a restart the language and its strings stay Turkish. One more press returns to
        // English, so from English the cycle has two languages.
        Host.Reset(data);
        Launch();
        Ready();
        Assert.Equal("Flag_Turkish", Get<Image>("LanguageFlag").sprite.name);
        Assert.Equal("Ses açık", I2.Loc.ScriptLocalization.SOUND_ON);
        Press("Systems", "ChangeLanguage");
        Assert.Equal("Flag_English", Get<Image>("LanguageFlag").sprite.name);
        Wait(2.5f);
        Assert.Equal("", Get<Text>("InfoText").text);
    }

    [Fact]
    public void SoundAndMusicTogglesSaveTheVolumesAndSwapTheSprites()
    {
        Ready();
        Press("Systems", "ToggleSFX");
        // The volume is saved as 0 at once, and the click sound is logged at that new volume 0.
        Assert.Equal(0f, PlayerPrefs.GetFloat("sfx vol", 1));
        Assert.Equal("SoundOff", Get<Image>("SfxButton").sprite.name);
        Assert.Contains("sound Plop volume 0", log);
        Wait(0.5f);
        Assert.Equal("Sound off", Get<Text>("InfoText").text);

        Press("Systems", "ToggleMusic");
        Assert.Equal(0f, PlayerPrefs.GetFloat("music vol", 1));
        Assert.Equal("MusicOff", Get<Image>("MusicButton").sprite.name);
        Assert.False(Get<AudioSource>("AudioSystem/MusicSource2").isPlaying);

        Host.Reset(data);
        Launch();
        Ready();
        log.Clear();
        // With music saved off across the restart, turning it on starts the menu theme on
        // MusicSource2 at full volume.
        Press("Systems", "ToggleMusic");
        Wait(1f);
        AudioSource menuMusic = Get<AudioSource>("AudioSystem/MusicSource2");
        Assert.Contains(log, l => l.StartsWith("music LVL - Menu"));
        Assert.True(menuMusic.isPlaying);
        Assert.Equal(1f, menuMusic.volume);
        Assert.Equal("MusicOn", Get<Image>("MusicButton").sprite.name);
    }

    [Fact]
    public void MusicIsStartedOnlyWhenTheSavedMusicVolumeIsFull()
    {
        Ready();
        Press("Systems", "ToggleMusic");
        // With music off, PlayMusic still puts the clip on MusicSource1 but does not start it.
        AudioSystem.instance.PlayMusic(Get<MusicSystem>("AudioSystem").mainTheme);
        Assert.False(Get<AudioSource>("AudioSystem/MusicSource1").isPlaying);
        Assert.Equal("LVL - Main", Get<AudioSource>("AudioSystem/MusicSource1").clip.name);
    }

    [Fact]
    public void HoldingToResetRemovesTheLevelFilesAndTheViewPosition()
    {
        Ready();
        File.WriteAllText(Path.Combine(data, "level_selection.json"), "{}");
        File.WriteAllText(Path.Combine(data, "saved_level_0_02.json"), "{}");
        PlayerPrefs.SetFloat("LastUIPosition", -2);

        // One second into the hold it asks for 3 more seconds, at 2.8 it asks for 1, and by 4.5
        // the reset is done.
        Press("Systems", "RestartCountdown", true);
        Wait(1f);
        Assert.Equal("Hold for 3 seconds to reset", Get<Text>("InfoText").text);
        Wait(1.8f);
        Assert.Equal("Hold for 1 second to reset", Get<Text>("InfoText").text);
        Wait(1.7f);

        Assert.Equal("Progress reset", Get<Text>("InfoText").text);
        Assert.False(File.Exists(Path.Combine(data, "level_selection.json")));
        Assert.False(File.Exists(Path.Combine(data, "saved_level_0_02.json")));
        // The reset removes LastUIPosition but keeps RefDif, so not every pref is cleared.
        Assert.False(PlayerPrefs.HasKey("LastUIPosition"));
        Assert.True(PlayerPrefs.HasKey("RefDif"));
    }

    [Fact]
    public void LettingGoEarlyKeepsTheLevelFiles()
    {
        Ready();
        File.WriteAllText(Path.Combine(data, "level_selection.json"), "{}");
        Press("Systems", "RestartCountdown", true);
        Wait(2f);
        // Letting go at 2 seconds and waiting well past the reset time leaves the file and clears
        // the info text.
        Press("Systems", "RestartCountdown", false);
        Wait(4f);
        Assert.True(File.Exists(Path.Combine(data, "level_selection.json")));
        Assert.Equal("", Get<Text>("InfoText").text);
    }

    [Fact]
    public void StorePageAndShareFollowThePlatform()
    {
        // Before SetPlatform, neither press logs a URL or share line. Android and iPhone each log
        // their own store link and share text.
        Press("Systems", "GoToStorePage");
        Press("Systems", "ShareOnSocial");
        Assert.DoesNotContain(log, l => l.StartsWith("open URL") || l.StartsWith("share"));

        Host.SetPlatform(RuntimePlatform.Android);
        Press("Systems", "GoToStorePage");
        Press("Systems", "ShareOnSocial");
        Host.SetPlatform(RuntimePlatform.IPhonePlayer);
        Press("Systems", "GoToStorePage");
        Press("Systems", "ShareOnSocial");

        Assert.Contains("open URL market://details?id=com.squarecube.lvl", log);
        Assert.Contains("share #LVLgame https://play.google.com/store/apps/details?id=com.squarecube.lvl", log);
        Assert.Contains("open URL itms-apps://itunes.apple.com/app/id1300000000", log);
        Assert.Contains("share #LVLgame https://itunes.apple.com/tr/app/id1300000000", log);
    }

    [Fact]
    public void ScoresButtonFollowsTheGameServiceAndShowsTheLeaderboard()
    {
        Assert.True(Get<Button>("ScoresButton").interactable);
        Press("Systems", "ShowLeaderBoard");
        Assert.Contains("leaderboard com.squarecube.lvl.leaderboards.scores best 0", log);

        Host.Reset(data);
        // Loading scene 2 straight after Reset skips scene 0, where the launch test sees the
        // service connect. So the button starts disabled and turns on with Connect.
        Host.LoadScene(2);
        Host.Frame();
        Assert.False(Get<Button>("ScoresButton").interactable);
        UM_GameServiceManager.Instance.Connect();
        Assert.True(Get<Button>("ScoresButton").interactable);
    }

    [Fact]
    public void CreditsMemberTravelsShowsNameAndLinkThenGoesBack()
    {
        Ready();
        Press("Systems", "SetDragging", true);
        // -2700 is the next bar after -1620, another 1080 on.
        Find("SettingsHolder").transform.localPosition = new Vector3(-2700, 0, 0);
        Wait(0.1f);
        Press("Systems", "SetDragging", false);
        Wait(1f);
        Transform member = Find("Member2").transform;
        Press("Systems", "SelectTeamMember", 2);
        Wait(0.6f);

        // Member 2 moves to Member0's place, Member1 fades, Member3 is disabled, and the text and
        // social button appear.
        Assert.Equal(Find("Member0").transform.position, member.position);
        Assert.Equal(0f, Get<Image>("Member1").color.a);
        Assert.False(Get<Button>("Member3").interactable);
        Assert.Equal("Can Demir\nDeveloper", Get<Text>("CreditsText").text);
        Assert.Equal(1f, Get<Image>("SocialButton").color.a);
        Press("Systems", "OpenSocialMediaLink");
        Assert.Contains("open URL https://example.com/can", log);

        Wait(2f);
        // Two seconds later, member 2 is back at its local spot and the others are restored.
        Assert.Equal(new Vector3(120, 0, 0), member.localPosition);
        Assert.Equal(1f, Get<Image>("Member1").color.a);
        Assert.False(Get<Button>("SocialButton").interactable);

        Press("Systems", "SelectTeamMember", 3);
        Wait(0.2f);
        // A second press within 0.2 seconds closes the selection early: the text is hidden, the
        // member is home and the strip scrolls again.
        Press("Systems", "SelectTeamMember", 3);
        Wait(0.6f);
        Assert.Equal(0f, Get<Text>("CreditsText").color.a);
        Assert.Equal(new Vector3(360, 0, 0), Find("Member3").transform.localPosition);
        Assert.True(Get<ScrollRect>("Settings").enabled);
    }

    [Fact]
    public void MenuCubeSpinsAfterThreeSecondsTurnsWithADragAndStopsOverTheStrip()
    {
        Ready();
        Transform pivot = Find("CameraPivot").transform;
        Assert.Equal(0f, pivot.eulerAngles.y);
        Wait(4f);
        float spun = pivot.eulerAngles.y;
        // After 4 seconds idle, the cube has turned past 5 degrees.
        Assert.True(spun > 5f);

        Touch(500, 1000);
        Move(600, 1000, 5);
        Release();
        float turned = pivot.eulerAngles.y;
        // A 100 px drag turns it more than 10 degrees beyond the idle spin.
        Assert.True(turned - spun > 10f);

        // A finger that goes up over the strip, or whose touch the system cancels, ends the turn.
        InputDisableComponent strip = Host.Find("Settings").GetComponent<InputDisableComponent>();
        Touch(500, 1000);
        strip.OnPointerEnter(null);
        Release();
        strip.OnPointerExit(null);
        Wait(0.1f);
        Touch(500, 1000);
        Release(TouchPhase.Canceled);
        Wait(0.1f);
        turned = pivot.eulerAngles.y;

        // With the pointer over the strip, a drag turns the cube less than 3 degrees.
        strip.OnPointerEnter(null);
        Touch(500, 1000);
        Move(600, 1000, 5);
        Release();
        Assert.True(pivot.eulerAngles.y - turned < 3f);
    }

    [Fact]
    public void MusicCrossfadesToTheSceneThemeAndSoundsComeFromTheLibrary()
    {
        Assert.Contains("music LVL - Menu volume 1", log);
        PlayerPrefs.SetString("SceneDataFromLevelSelection", "{\"ActiveLevelFace\":\"0\",\"ActiveLevelId\":\"2\",\"ActiveLevelFile\":\"level_0_02.json\"}");
        // During the crossfade both sources are mid-volume at 0.8 seconds. A second later the
        // level theme is full and the menu theme is silent.
        Press("Systems", "LoadWithFade", 1);
        Wait(0.8f);
        AudioSource incoming = Get<AudioSource>("AudioSystem/MusicSource1"), outgoing = Get<AudioSource>("AudioSystem/MusicSource2");
        Assert.Equal("LVL - Main", incoming.clip.name);
        Assert.InRange(incoming.volume, 0.1f, 0.9f);
        Assert.InRange(outgoing.volume, 0.1f, 0.9f);
        Wait(1f);
        Assert.Equal(1f, incoming.volume);
        Assert.Equal(0f, outgoing.volume);

        AudioSystem.instance.PlaySound2D("FailPlop");
        // An unknown sound name plays nothing and leaves no log line.
        AudioSystem.instance.PlaySound2D("Missing");
        Assert.Contains("sound FailPlop volume 1", log);
        Assert.DoesNotContain(log, l => l.Contains("Missing"));
    }
}
