/*
 * Picks a theme for each loaded scene and asks AudioSystem to play it. On sceneLoaded it acts only
 * when the active scene's name changed, calling PlayMusic 0.2 s later. PlayMusic skips scenes in
 * the theme group last played, so moving within a group does not restart music. After starting a
 * clip it schedules itself again after the clip's length.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class MusicSystem : MonoBehaviour
{
    public AudioClip menuTheme;
    public AudioClip mainTheme;

    private List<string> menuThemeScenes;
    private List<string> mainThemeScenes;

    private List<string> lastSceneTheme;

    private string sceneName;

    // Use this for initialization
    void Start()
    {
        menuThemeScenes = new List<string>(2);
        mainThemeScenes = new List<string>(2);
        lastSceneTheme = new List<string>();

        menuThemeScenes.Add("2menuScene");
        menuThemeScenes.Add("4levelSelectionScene");

        mainThemeScenes.Add("1gameScene");
        mainThemeScenes.Add("3tutorialScene");

        SceneManager.sceneLoaded += SelectSceneMusic;
    }

    void SelectSceneMusic(Scene scene, LoadSceneMode loadSceneMode)
    {
        string newSceneName = SceneManager.GetActiveScene().name;

        if (newSceneName != sceneName)
        {
            sceneName = newSceneName;
            Invoke("PlayMusic", .2f);
        }
    }

    void PlayMusic()
    {
        AudioClip clipToPlay = null;

        // lastSceneTheme refers to one of the two group lists. A call scheduled after the clip's
        // length returns here while the scene stays in that group.
        if (lastSceneTheme.Contains(sceneName))
        {
            return;
        }

        if (menuThemeScenes.Contains(sceneName))
        {
            clipToPlay = menuTheme;
            lastSceneTheme = menuThemeScenes;
        }
        else if (mainThemeScenes.Contains(sceneName))
        {
            clipToPlay = mainTheme;
            lastSceneTheme = mainThemeScenes;
        }

        if (clipToPlay != null)
        {
            AudioSystem.instance.PlayMusic(clipToPlay, 1);
            Invoke("PlayMusic", clipToPlay.length );
        }
    }
}
