/*
 * Runs a two-step help panel: enabling the object resets it to step one, and OnNextClick fades
 * step one out and deactivates it while step two fades in, both over 0.2 s.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class HelpPopupController : MonoBehaviour
{
    public CanvasGroup stepOne;
    public CanvasGroup stepTwo;

    private void OnEnable()
    {
        stepOne.gameObject.SetActive(true);
        stepTwo.gameObject.SetActive(false);
        stepOne.alpha = 1;
    }

    public void OnNextClick()
    {
        StartCoroutine(FadeCoroutine(1, 0, 0.2f, stepOne,true));
        stepTwo.gameObject.SetActive(true);
        stepTwo.alpha = 0;
        StartCoroutine(FadeCoroutine(0, 1, 0.2f, stepTwo));
    }

    IEnumerator FadeCoroutine(float from, float to, float animDuration, CanvasGroup canvasGroup, bool deactivate = false)
    {
        var k = 0f;
        var currentTime = 0f;

        // No final assignment is needed, because on the last frame k exceeds 1 and Mathf.Lerp
        // clamps it, leaving alpha at the target.
        while (k <= 1f)
        {
            currentTime += Time.deltaTime;
            k = currentTime / animDuration;
            canvasGroup.alpha = Mathf.Lerp(from, to, k);
            yield return null;
        }

        if (deactivate)
        {
            canvasGroup.gameObject.SetActive(false);
        }
    }
}
