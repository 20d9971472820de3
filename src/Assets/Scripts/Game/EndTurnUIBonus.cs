/*
 * Shows the stack of bonus dice granted at turn end, taking dice from a pooled container and
 * counting them down one by one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class EndTurnUIBonus : MonoBehaviour
    {
        [SerializeField]
        private FightResolver fightResolver;
        [SerializeField]
        private HelpGb helpGb;
        [SerializeField]
        private ObjectContainer diceContainer;
        [SerializeField]
        private Transform content;
        [SerializeField]
        private Text diceCountText;

        private List<DiceUIItem> dices = new List<DiceUIItem>();

        void Start()
        {

        }

        /// <summary>
        /// First clears any fight display and closes help if it is open. New dice are added to
        /// whatever is still listed; only ClearData empties the list.
        /// </summary>
        public void InitContent(int count, Color color)
        {
            fightResolver.ForceClearData();

            if (helpGb.IsOpened)
            {
                helpGb.Close();
            }

            for (int i = 0; i < count; i++)
            {
                var go = diceContainer.GetEntity<DiceUIItem>(content);
                go.bgImage.color = color;

                dices.Add(go);
            }

            diceCountText.text = dices.Count.ToString();
        }

        /// <summary>
        /// Returns the last die to the pool and does nothing when the stack is already empty. Once
        /// the stack is empty the counter goes blank rather than showing 0.
        /// </summary>
        public void Iterate()
        {
            if (dices.Count > 0)
            {
                diceContainer.UnUseItem(dices[dices.Count - 1].gameObject);
                dices.RemoveAt(dices.Count - 1);

                diceCountText.text = dices.Count > 0 ? dices.Count.ToString() : string.Empty;
            }
        }

        public void ClearData()
        {
            diceCountText.text = string.Empty;

            if (dices.Count > 0)
            {
                for (int i = 0; i < dices.Count; i++)
                {
                    diceContainer.UnUseItem(dices[i].gameObject);
                }

                dices.Clear();
            }
        }
    }
}
