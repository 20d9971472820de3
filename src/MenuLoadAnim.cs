/*
 * Fades a CanvasGroup's alpha over a fixed 0.3 seconds, with the speed shaped by the curve field.
 * FadeOut goes from 1 to 0 and FadeIn from 0 to 1. Each fade then calls the base class's
 * completion notifier.
 */
using UnityEngine;
using System.Collections;
using System;

public class MenuLoadAnim : SceneLoadAnimation
{
    public AnimationCurve curve;
    public float delay;

    private float duration = 0.3f;

    public override void FadeOut()
    {
        StartCoroutine(FadeCoroutine(1, 0, duration, 0, GetComponent<CanvasGroup>(), OnFadeOutFinished));
    }

    public override void FadeIn()
    {
        StartCoroutine(FadeCoroutine(0, 1, duration, 0, GetComponent<CanvasGroup>(), OnFadeInFinished));
    }

    private IEnumerator FadeCoroutine(float from, float to, float animDuration, float d, CanvasGroup canvasGroup, Action completeAction, bool deactivate = false)
    {
        if (d > 0)
        {
            yield return new WaitForSeconds(d);
        }

        float k = 0f;
        var currentTime = 0f;

        while (k <= 1f)
        {
            currentTime += Time.deltaTime;
            // k is the fraction of time elapsed. For example, at 60 fps each frame adds about
            // 0.017 s, so k grows about 0.056 per frame and passes 1 after roughly 18 frames.
            k = currentTime / animDuration;
            canvasGroup.alpha = Mathf.Lerp(from, to, curve.Evaluate(k));
            yield return 0;
        }

        // The last frame in the loop has evaluated k above 1, so the alpha is set exactly to the
        // target.
        canvasGroup.alpha = to;
        completeAction();
    }
}
