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
        Assert.True(File.Exists(Path.Combine(data, "version_1.0_player_prefs")));
        Assert.InRange(PlayerPrefs.GetFloat("RefDif"), 600f, 700f);
        Assert.True(UM_GameServiceManager.Instance.IsConnected);

        Wait(2.2f);
        Assert.Equal(0, Host.ActiveScene);
        Wait(0.4f);
        Assert.Equal("2menuScene", Host.ActiveSceneName);
    }

    [Fact]
    public void ALaterLaunchKeepsThePrefs()
    {
        File.Create(Path.Combine(data, "version_1.0_player_prefs")).Dispose();
        PlayerPrefs.SetString("old", "value");
        Host.LoadScene(0);
        Host.Frame();

        Assert.Equal("value", PlayerPrefs.GetString("old"));
    }
}
