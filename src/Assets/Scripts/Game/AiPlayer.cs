/*
 * Drives a computer-controlled player by turning moves from a BaseAiType into the same zone clicks
 * a human would make. StartMove lets the AI prepare and then enters MoveProccessor, which clicks
 * the move's source zone and, after HighlightTime, its target. Each MoveCompleted re-enters
 * MoveProccessor, so the turn loops until the AI yields no move and the board's turn is ended.
 * Reaching MoveProccessor while paused sets a flag that ResumeTurn checks to restart the loop. The
 * AI itself is created one frame after Init and is chosen by the configured difficulty.
 */
using Assets.Scripts.Game.AI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
	public class AiPlayer : Player
    {
        private BaseAiType aiType;

        /// <summary>
        /// Set when MoveProccessor was reached while paused, so the step it skipped can run again
        /// on resume.
        /// </summary>
        private bool resumeMoveProccessorRequired;

        /// <summary>
        /// With manual AI debugging on, these hold the pending target click until the on-screen
        /// button is pressed.
        /// </summary>
        private bool debugOnGui;
        private Zone cachedZone;
        /// <summary>
        /// Draws the button only while a target click is waiting. Pressing it performs that click,
        /// just as DelayedClickSimulation does outside manual mode.
        /// </summary>
        void OnGUI()
        {
            if (AiLogger.Instance.DebugAiManualMove)
            {
                if (debugOnGui)
                {
                    if (GUI.Button(new Rect(0, 150, 100, 100), "next move: " + cachedZone.Id))
                    {
                        debugOnGui = false;
                        gameboard.OnZoneClick(cachedZone);
                    }
                }
            }
        }

        // Use this for initialization
        void Start ()
        {
		}
		
		// Update is called once per frame
		void Update ()
        {
		}

        /// <summary>
        /// Ends the turn when the AI has no moves left, or when GetMove returned null because every
        /// remaining move was stale.
        /// </summary>
        private void MoveProccessor()
        {
            if (isPaused)
            {
                resumeMoveProccessorRequired = true;
                return;
            }

            if (aiType.HaveMoves)
            {
                AI.AiMove move = aiType.GetMove();

                if(move != null)
                {
                    SimulateClicks(move.from, move.to);
                }
                else
                {
                    gameboard.EndCurrentTurn ();
                }

            }
            else
            {
                gameboard.EndCurrentTurn ();
            }
        }

        private void SimulateClicks(Zone selected, Zone target)
        {
            gameboard.OnZoneClick(selected);
            StartCoroutine (DelayedClickSimulation (target));
        }

        /// <summary>
        /// Waiting HighlightTime between the two clicks leaves the selected zone highlighted for
        /// that long before the attack is made.
        /// </summary>
        IEnumerator DelayedClickSimulation(Zone zone)
        {
            yield return new WaitForSeconds (timing.HighlightTime);

            if(AiLogger.Instance.DebugAiManualMove)
            {
                this.debugOnGui = true;
                this.cachedZone = zone;
            }
            else
            {
                gameboard.OnZoneClick (zone);
            }
            
        }

        public override void Init (BoardSettings.PlayerSetting config, List<Zone> zones, int points)
        {
            base.Init (config, zones, points);

            // Debug AI mode uses near-zero delays so games play out quickly. Both branches fully
            // replace the timing set by the base Init.
            if (AiLogger.Instance.DebugAi)
            {
                timing = new PlayerTimingConfig()
                {
                    HighlightTime = .01f,
                    MoveCompletedDelay = .01f,
                    SpinTime = 0f,
                    BonusDicesTime = .01f,
                };
            }
            else
            {
                timing = new PlayerTimingConfig()
                {
                    HighlightTime = .1f,
                    MoveCompletedDelay = .2f,
                    SpinTime = .2f,
                    BonusDicesTime = .5f,
                };
            }
            

            StartCoroutine(DelayedAIInit());
        }

        /// <summary>
        /// Waiting for the end of the frame defers building the AI, which is given
        /// gameboard.playersInfo, until the current frame finishes.
        /// </summary>
        private IEnumerator DelayedAIInit()
        {
            yield return new WaitForEndOfFrame ();

            if (playerConfig.difficulty == BoardSettings.AiDifficulty.Easy)
            {
                AI.StupidAi aiStupid = new AI.StupidAi ();
                aiStupid.Init (gameboard.playersInfo, this.Id, playerConfig.type);

                aiType = aiStupid;
            }
            else if (playerConfig.difficulty == BoardSettings.AiDifficulty.Medium)
            {
                AI.NormalAi aiMedium = new AI.NormalAi ();
                aiMedium.Init (gameboard.playersInfo, this.Id, playerConfig.type);

                aiType = aiMedium;
            }
            if (playerConfig.difficulty == BoardSettings.AiDifficulty.Hard)
            {
                AI.HardAi aiHard = new AI.HardAi ();
                aiHard.Init (gameboard.playersInfo, this.Id, playerConfig.type);

                aiType = aiHard;
            }
        }

        protected override void OnWin ()
        {
            base.OnWin ();

            if (AiLogger.Instance.DebugAi)
            {
                gameboard.DebugAiWin(playerConfig);
            }
        }

        public override void StartMove ()
        {
            base.StartMove ();

            aiType.StartMove ();

            MoveProccessor ();
        }
        public override void MoveCompleted (bool success)
        {
            base.MoveCompleted (success);

            MoveProccessor ();
        }
        public override void PauseTurn()
        {
            base.PauseTurn();
        }
        public override void ResumeTurn()
        {
            base.ResumeTurn();

            if (resumeMoveProccessorRequired)
            {
                resumeMoveProccessorRequired = false;
                MoveProccessor();
            }
        }
        public override void EndTurn ()
        {
            base.EndTurn ();
        }

        public override void TurnCompleted ()
        {
            base.TurnCompleted ();

            // After the turn the AI may resign; otherwise the board moves on to the next player.
            if (aiType.WantToGiveUp())
            {
                gameboard.PlayerGaveUp(playerInfo);

            }
            else
            {
                gameboard.OnTurnCompleted();
            }
        }
    }
}
