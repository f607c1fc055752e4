/*
 * Starts the game at scene 0, checks the saved state after its first frame, then checks the fades
 * between scenes. Whether prefs survive depends on the version_1.0_player_prefs file in the data
 * folder. Without it, the launch wipes prefs, writes that file and sets StartsFromIntro and
 * RefDif.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LaunchTests : Play
{
    [Fact]
    public void FirstLaunchWipesPrefsStoresRefDifConnectsAndFadesToTheMenu()
    {
        PlayerPrefs.SetString("old", "value");
        Host.LoadScene(0);
        Host.Frame();

        Assert.False(PlayerPrefs.HasKey("old"));
        Assert.Equal(1, PlayerPrefs.GetInt("StartsFromIntro"));
        Assert.True(File.Exists(Path.Combine(data, "version_1.0_player_prefs")));
        Assert.InRange(PlayerPrefs.GetFloat("RefDif"), 600f, 700f);
        Assert.True(UM_GameServiceManager.Instance.IsConnected);

        // Scene 0 is still active at 2.2 seconds and has become the menu by 2.6.
        Wait(2.2f);
        Assert.Equal(0, Host.ActiveScene);
        Wait(0.4f);
        Assert.Equal("2menuScene", Host.ActiveSceneName);
    }

    [Fact]
    public void ALaterLaunchKeepsThePrefs()
    {
        // Creating the marker first makes this a later launch, so the stored pref survives.
        File.Create(Path.Combine(data, "version_1.0_player_prefs")).Dispose();
        PlayerPrefs.SetString("old", "value");
        Host.LoadScene(0);
        Host.Frame();

        Assert.Equal("value", PlayerPrefs.GetString("old"));
    }
}

public class FadeTests : Play
{
    [Fact]
    public void ScenesFadeInAndOutAndTheBackKeyGoesToTheBackMenu()
    {
        Launch();
        Wait(0.5f);
        Assert.False(Find("FadePanel").activeSelf);
        Assert.Equal(0f, Get<UnityEngine.UI.Image>("FadePanel").color.a);

        Key(KeyCode.Escape);
        Assert.Equal("2menuScene", Host.ActiveSceneName);
        Press("Systems", "LoadWithFade", 5);
        Wait(0.15f);
        // At 0.15 seconds the fade panel is active and partly opaque. By 0.45 seconds the new
        // scene has loaded.
        Assert.True(Find("FadePanel").activeSelf);
        Assert.InRange(Get<UnityEngine.UI.Image>("FadePanel").color.a, 0.2f, 0.8f);
        Wait(0.3f);
        Assert.Equal("4levelSelectionScene", Host.ActiveSceneName);

        Key(KeyCode.Escape);
        Wait(0.4f);
        Assert.Equal("2menuScene", Host.ActiveSceneName);
    }
}
