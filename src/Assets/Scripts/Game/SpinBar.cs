/*
 * Fills a UI row with dice taken from a pool, tints them and starts them all rolling. As each die
 * stops, its value is added to a running sum shown in the text. When the last die stops,
 * SpinTotalResult receives the total. ClearData returns the dice to the pool and has to run before
 * the next InitContent, because InitContent only appends to the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    /// <summary>
    /// Rolls one side's dice of a fight and reports their sum
    /// </summary>
    public class SpinBar : MonoBehaviour
    {
        public System.Action<int> SpinTotalResult;

        [SerializeField]
        private ObjectContainer diceContainer;

        [SerializeField]
        private Transform content;

        [SerializeField]
        private Text sumText;

        [SerializeField]
        private Color textColor = Color.white;

        [SerializeField]
        private Color highlightColor = new Color(1f, 0.85f, 0f);

        private List<DiceUIItem> dices = new List<DiceUIItem>();

        private int sum;
        private int stopped;

        public void InitContent(int count, float rollTime, Color color)
        {
            sum = 0;
            stopped = 0;
            sumText.color = textColor;
            for (int i = 0; i < count; i++)
            {
                var dice = diceContainer.GetEntity<DiceUIItem>(content);
                dice.bgImage.color = color;
                dice.SpinResult = OnDiceResult;
                dices.Add(dice);
            }

            foreach (var dice in dices.ToArray())
            {
                dice.Spin(rollTime);
            }
        }

        private void OnDiceResult(int value)
        {
            sum += value;
            stopped++;
            sumText.text = sum.ToString();
            // This fires once, when the count of stopped dice reaches the dice count. With three
            // dice rolling 2, 5 and 1, the text shows 2, then 7, then 8, and 8 is reported.
            if (stopped == dices.Count && SpinTotalResult != null)
            {
                SpinTotalResult(sum);
            }
        }

        public void ClearData()
        {
            foreach (var dice in dices)
            {
                // Unhooking and stopping each die keeps a die that is still rolling from adding
                // its value into the next InitContent's sum.
                dice.SpinResult = null;
                dice.StopAllCoroutines();
                diceContainer.UnUseItem(dice.gameObject);
            }
            dices.Clear();
            sumText.text = string.Empty;
        }

        public void HighlightText()
        {
            sumText.color = highlightColor;
        }
    }
}
