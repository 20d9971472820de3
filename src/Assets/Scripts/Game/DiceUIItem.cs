/*
 * One animated die: Spin flickers random faces for a given time, then reports the last face shown
 * through SpinResult as a value from 1 to the number of sprites.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class DiceUIItem : MonoBehaviour
    {
        public System.Action<int> SpinResult;

        public Sprite[] sprites;

        public float rollCount;

        [SerializeField]
        private Image image;

        public Image bgImage;

        private float rollTime = .5f;

        /// <summary>
        /// Shared by every die, so dice spun at the same moment draw from one sequence.
        /// </summary>
        private static System.Random rnd = new System.Random();

        public void Spin(float time)
        {
            rollTime = time;
            StartCoroutine(SpinCoroutine());
        }

        IEnumerator SpinCoroutine()
        {
            int rndNum = 0;

            float time = rollTime;

            // Time drops every frame but is checked only every third frame, so a new face appears
            // every three frames and a spin can overrun rollTime by up to two frames.
            while (time > 0)
            {
                time -= Time.deltaTime;
                rndNum = rnd.Next(0, sprites.Length);
                image.sprite = sprites[rndNum];
                yield return null;

                time -= Time.deltaTime;
                yield return null;

                time -= Time.deltaTime;
                yield return null;
            }

            // Sprite index 0 is reported as 1, so six sprites give results 1 to 6.
            if (SpinResult != null)
            {
                SpinResult(rndNum + 1);
            }
        }
		
        IEnumerator SpinCoroutineOld()
        {
            int rndNum = 0;

            for (int i = 0; i < rollCount; i++)
            {
                rndNum = rnd.Next(0, sprites.Length);
                image.sprite = sprites[rndNum];

                yield return new WaitForSeconds(rollTime / rollCount);
            }

            if (SpinResult != null)
            {
                SpinResult(rndNum + 1);
            }
        }
    }
}
