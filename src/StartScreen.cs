/*
 * On start, logs an apk_launch analytics event when BuildConfig.APK_UPLD is set, then loads the
 * menu scene.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour
{
    [SerializeField] private SceneLoader sceneLoader;

    void Start()
    {
        if (BuildConfig.APK_UPLD)
        {
            AnalyticsManager.Log("apk_launch");
        }

        sceneLoader.LoadSceneImmedietly(SceneLoader.menu);
    }

    void Update()
    {

    }
}
