using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Handles scene changes behind a loading animation. Awake marks the loader as animating and hooks
/// FadeOutFinished to clear that flag and raise SceneLoaded. Start plays the closing fade unless
/// playCloseAnimationOnStart is off, in which case ManualFinishSceneLoading must trigger it.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    public Action SceneLoaded;

    [SerializeField]
    private SceneLoadAnimation loadingAnimation;
    public bool playCloseAnimationOnStart = true;

    public static readonly AppScene menu = new AppScene("menu");
    public static readonly AppScene game = new AppScene("game");

    /// <summary>
    /// These are static, so they survive scene loads; both start at menu.
    /// </summary>
    public static AppScene lastScene = menu;
    private static AppScene currentScene = menu;

    public bool IsAnimating { get; private set; }

    void Awake()
    {
        IsAnimating = true;

        loadingAnimation.FadeOutFinished += () =>
        {
            IsAnimating = false;
           
            if (SceneLoaded != null)
            {
                SceneLoaded();
            }
        };
    }

    private void Start()
    {

        if (playCloseAnimationOnStart)
        {
            loadingAnimation.FadeOut();
        }
    }

    public void LoadScene(AppScene scene)
    {
        IsAnimating = true;

        // The scene loads only after the fade-in has covered the screen. The previous scene is
        // then recorded as lastScene.
        loadingAnimation.FadeInFinished += () =>
        {
            SceneManager.LoadScene(scene.sceneName);
            lastScene = currentScene;
            currentScene = scene;
        };
        loadingAnimation.FadeIn();
    }

    /// <summary>
    /// This switches scenes with no animation and leaves IsAnimating unchanged.
    /// </summary>
    public void LoadSceneImmedietly(AppScene scene)
    {
        SceneManager.LoadScene(scene.sceneName);
        lastScene = currentScene;
        currentScene = scene;
    }

    public void ManualFinishSceneLoading()
    {
        loadingAnimation.FadeOut();
    }
}

public class AppScene
{
    /// <summary>
    /// The name passed to SceneManager.LoadScene.
    /// </summary>
    public readonly string sceneName;

    public AppScene(string sceneName)
    {
        this.sceneName = sceneName;
    }
}
