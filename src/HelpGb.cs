/*
 * Shows a hint panel tinted with the current player's colour: Open activates it and fades its
 * alpha from 0 to 1 over 0.2 s, while Close hides it at once without a fade.
 */
using System.Collections;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class HelpGb : MonoBehaviour
{
    [SerializeField]
    private Image hexImage;

    [SerializeField]
    private CanvasGroup canvasGroup;

    public bool IsOpened { get; private set; }

    public void Open(Color color)
    {
        IsOpened = true;
        hexImage.color = color;
        canvasGroup.gameObject.SetActive(true);
        StartCoroutine(FadeCoroutine(0, 1, 0.2f));
    }

    public void Close()
    {
        IsOpened = false;
        canvasGroup.gameObject.SetActive(false);
    }

    IEnumerator FadeCoroutine(float from, float to, float animDuration, bool deactivate = false)
    {
        var k = 0f;
        var currentTime = 0f;

        // k passes 1 on the last frame, where Mathf.Lerp clamps it, so the alpha lands on the
        // target; at 60 fps the fade takes about 12 frames.
        while (k <= 1f)
        {
            currentTime += Time.deltaTime;
            k = currentTime / animDuration;
            canvasGroup.alpha = Mathf.Lerp(from, to, k);
            yield return null;
        }

        canvasGroup.alpha = to;

        if (deactivate)
        {
            canvasGroup.gameObject.SetActive(false);
        }
    }
}
