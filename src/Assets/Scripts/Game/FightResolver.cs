/*
 * Settles an attack by spinning two dice bars, one for the attacker and one for the defender.
 * Resolve resets both bars and starts them, and each bar reports its total through an event. The
 * first total is stored, and the second decides the winner, calls the stored callback, highlights
 * the winner and clears the bars a second later. ForceClearData cancels that pending clear and
 * wipes the bars at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class FightResolver : MonoBehaviour
    {
        [SerializeField]
        private HelpGb helpGb;

        [SerializeField]
        private SpinBar defenderBar;
        [SerializeField]
        private SpinBar attackerBar;

        /// <summary>
        /// Shared by both handlers: whichever bar finishes first records its total here. Only
        /// Resolve resets the flag.
        /// </summary>
        private bool anySpinResultObtained;
        private int firstSpinResult;

        private System.Action<bool> resultCallback;

        private void Awake()
        {
            defenderBar.SpinTotalResult += OnSpinDefenderResult;
            attackerBar.SpinTotalResult += OnSpinAttackerResult;
        }

        void OnSpinDefenderResult(int result)
        {
            if (anySpinResultObtained)
            {
                // The attacker must strictly beat the defender. If the attacker finished first
                // with 12 and the defender then totals 12, the defender wins.
                bool attackerWins = firstSpinResult > result;

                if (resultCallback != null)
                {
                    resultCallback(attackerWins);
                }

                if (attackerWins)
                {
                    attackerBar.HighlightText();
                }
                else
                {
                    defenderBar.HighlightText();
                }

                StartCoroutine(DelayedClean());
            }
            else
            {
                anySpinResultObtained = true;
                firstSpinResult = result;
            }
        }

        void OnSpinAttackerResult(int result)
        {
            if (anySpinResultObtained)
            {
                // Same rule seen from the attacker's side: equal totals go to the defender.
                bool attackerWins = firstSpinResult < result;

                if (resultCallback != null)
                {
                    resultCallback(attackerWins);
                }

                if(attackerWins)
                {
                    attackerBar.HighlightText();
                }
                else
                {
                    defenderBar.HighlightText();
                }

                StartCoroutine(DelayedClean());
            }
            else
            {
                anySpinResultObtained = true;
                firstSpinResult = result;
            }
        }

        IEnumerator DelayedClean()
        {
            yield return new WaitForSeconds(1);

            ClearData();
        }

        public void ForceClearData()
        {
            StopAllCoroutines();
            ClearData();
        }

        void ClearData()
        {
            defenderBar.ClearData();
            attackerBar.ClearData();
        }

        /// <summary>
        /// Stops any pending delayed clear from the previous fight before reusing the bars. Each
        /// bar gets one die per point of its zone, tinted with its owner's colour.
        /// </summary>
        public void Resolve(float rollTime, Zone zFrom, Zone zTo, System.Action<bool> result)
        {
            if (helpGb.IsOpened)
            {
                helpGb.Close();
            }

            StopAllCoroutines();
            ClearData();
            resultCallback = result;
            anySpinResultObtained = false;

            AudioManager.Instance.DiceRoll();

            attackerBar.InitContent(zFrom.PointsValue, rollTime, Utils.ColorTheme.Instance.Theme.playerColors[zFrom.OwnerId]);
            defenderBar.InitContent(zTo.PointsValue, rollTime, Utils.ColorTheme.Instance.Theme.playerColors[zTo.OwnerId]);
        }
    }
}
