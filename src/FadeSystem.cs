/*
 * Covers scene changes with a full-screen panel whose alpha fades between 0, where the scene is
 * visible, and 1, where the scene is hidden. Each load entry point stores sceneID and then starts
 * a fade to 1, and the scene loads when that fade ends. Start runs a fade to 0. Every fade first
 * stops all running coroutines, so only the latest sequence controls the panel. The Escape handler
 * and the menu helpers call other handlers on this GameObject through SendMessage before fading
 * out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeSystem : MonoBehaviour
{
    public Transform cameraPivot;
    public Image fadePanel;
    public float fadeTime = 0.3f;

    [Header("Android Back Button Settings")]
    public bool isBackButtonEnabled;
    public bool testMode;
    public int backMenuID;
    /// <summary>
    /// Written before every fade-out and read only when a fade to alpha 1 finishes.
    /// </summary>
    private int sceneID;
    
    private Material selectedMaterial;

    void Start()
    {
        SceneFadeIn();
    }

    void Update()
    {
       // Unity reports the Android back button as Escape.
       if(Input.GetKeyUp(KeyCode.Escape) && isBackButtonEnabled)
       {
           if(testMode)
           {
               // SendMessage only reaches components on this same GameObject.
               SendMessage("GodMode");
           }

           if(SceneManager.GetActiveScene().name == "2DLevelSelectionScene")
           {
               SendMessage("SaveCurrentViewPosition");
           }

            // The game-state messages above are sent before the fade starts, so they run before
            // the scene is unloaded.
            LoadWithFade(backMenuID);
       }
    }

    public void LoadWithFade(int _sceneID)
    {
        sceneID = _sceneID;
        SceneFadeOut();
    }

    private void LoadWithDelayedFade(int _sceneID)
    {
        sceneID = _sceneID;
        SceneFadeOutWithDelay();
    }

    void MenuFadeIn()
    {
        SceneFadeIn();
    }

    void SceneFadeOut()
    {
        fadePanel.gameObject.SetActive(true);
        // Stopping the running fade keeps two sequences from writing alpha at once, and it drops
        // any scene load that was still pending.
        StopAllCoroutines();
        StartCoroutine(SceneFadeSequence(1,fadeTime));
    }

    void SceneFadeIn()
    {
        fadePanel.gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(SceneFadeSequence(0,fadeTime));
    }

    void SceneFadeOutWithDelay()
    {
        fadePanel.gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(SceneDelayedFadeSequence(1,fadeTime,1.5f));
    }

    public void ReturnMenu()
    {
        SendMessage("SaveCurrentViewPosition");
        // 2 and 4 are scene build indices passed on to SceneManager.LoadScene.
        LoadWithFade(2);
    }

    public void LoadMenu()
    {
        SendMessage("CheckWinConditionsToDestroyPuzzleScene");
        LoadWithFade(4);
    }

    void PlayInfoAnimation()
    {
    }

    /// <summary>
    /// Lerps the panel alpha from its current value to alphaValue over fadingTime seconds. For
    /// example, with 0.3 s at 60 fps, t grows by about 0.056 per frame, so the fade takes about 18
    /// frames.
    /// </summary>
    IEnumerator SceneFadeSequence(float alphaValue, float fadingTime)
    {
        Color tempColor = fadePanel.color;
        float alpha = tempColor.a;

        for(float t = 0.0f; t < 1.0f; t += Time.deltaTime / fadingTime)
        {
            tempColor.a = Mathf.Lerp(alpha,alphaValue,t);
            fadePanel.color = tempColor;
            yield return null;
        }

        // The loop exits once t reaches 1, so its last Lerp can fall short; this sets the exact
        // target.
        tempColor.a = alphaValue;
        fadePanel.color = tempColor;

        // Exact float comparison works here because callers pass only the literals 0 or 1.
        if(alphaValue == 0)
        {
            fadePanel.gameObject.SetActive(false);
        }

        if(alphaValue == 1)
        {
            SceneManager.LoadScene(sceneID);
        }
    }

    IEnumerator SceneDelayedFadeSequence(float alphaValue, float fadingTime, float delayTime)
    {
        // Waits delayTime seconds without changing alpha; SceneFadeOutWithDelay passes 1.5 s.
        for(float t = 0.0f; t < 1.0f; t += Time.deltaTime / delayTime)
        {
            yield return null;
        }

        Color tempColor = fadePanel.color;
        float alpha = tempColor.a;

        for(float t = 0.0f; t < 1.0f; t += Time.deltaTime / fadingTime)
        {
            tempColor.a = Mathf.Lerp(alpha,alphaValue,t);
            fadePanel.color = tempColor;
            yield return null;
        }

        tempColor.a = alphaValue;
        fadePanel.color = tempColor;

        if(alphaValue == 0)
        {
            fadePanel.gameObject.SetActive(false);
        }

        if(alphaValue == 1)
        {
            SceneManager.LoadScene(sceneID);
        }
    }
}
