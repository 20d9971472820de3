/*
 * Shows its image in a given colour, fades the canvas group from opaque to clear over duration
 * seconds, then closes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// A short flash of the screen in a player's colour
    /// </summary>
    public class FlashPopup : Popup
    {
        [SerializeField]
        private Image image;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private float duration = 0.4f;

        public void Show(Color color)
        {
            image.color = color;
            Open();
            // Open comes first because a coroutine can't start on an inactive object. Any running
            // fade is stopped, so a new flash starts over.
            StopAllCoroutines();
            StartCoroutine(FlashCoroutine());
        }

        IEnumerator FlashCoroutine()
        {
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                canvasGroup.alpha = 1f - time / duration;
                yield return null;
            }

            Close();
        }
    }
}
