/*
 * Adapts the shared turn flow to a person at the screen: each override runs the base Player step
 * first, then sets the end-turn button and a touch blocker so that input is open only between
 * moves, and it reports turn end, defeat and win to the gameboard.
 */
using Assets.Scripts.UI;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class HumanPlayer : Player
    {
        [SerializeField]
        private HelpGb helpGb;

        [SerializeField]
        private FlashPopup popup;

        [SerializeField]
        Button endTurnButton = null;

        [SerializeField]
        GameObject touchBlock = null;


        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public override void Init(BoardSettings.PlayerSetting config, System.Collections.Generic.List<Zone> zones, int points)
        {
            base.Init(config, zones, points);
            // With BonusDicesTime at 0.5, Player's bonus placement spreads its points over 0.4 s,
            // leaving the 0.1 s tail.
            timing = new PlayerTimingConfig()
            {
                HighlightTime = 0.2f,
                MoveCompletedDelay = 0.2f,
                SpinTime = 0.4f,
                BonusDicesTime = 0.5f
            };
        }

        public override void StartMove()
        {
            base.StartMove();
            endTurnButton.interactable = true;
            touchBlock.SetActive(false);
            AudioManager.Instance.PlayerTurn();
            popup.Show(ColorTheme.Instance.Theme.playerColors[Id]);
            helpGb.Open(ColorTheme.Instance.Theme.playerColors[Id]);
        }

        public override void OnBeforeProccessingMove()
        {
            base.OnBeforeProccessingMove();
            // Blocks touches while a move is being processed, and MoveCompleted unblocks them.
            touchBlock.SetActive(true);
            endTurnButton.interactable = false;
        }

        public override void MoveCompleted(bool success)
        {
            base.MoveCompleted(success);
            touchBlock.SetActive(false);
            endTurnButton.interactable = true;
        }

        public override void EndTurn()
        {
            // base.EndTurn starts the bonus coroutine, which always waits at least 0.1 s before
            // TurnCompleted, so input is locked before the gameboard hears that the turn ended.
            base.EndTurn();
            endTurnButton.interactable = false;
            touchBlock.SetActive(true);
        }

        public override void TurnCompleted()
        {
            base.TurnCompleted();
            gameboard.OnTurnCompleted();
        }

        protected override void OnDefeated()
        {
            base.OnDefeated();
            gameboard.OnPlayerDefeated(Id);
        }

        protected override void OnWin()
        {
            base.OnWin();
            gameboard.OnPlayerWin(Id);
        }
    }
}
