/*
 * Holds one side of the game: Init gives it its starting zones and spreads the starting points,
 * the turn methods are virtual hooks for subclasses, and EndTurn runs a coroutine that spends
 * bonus points on the player's zones before calling TurnCompleted. Zone lists and chain counting
 * live in a PlayerInfo, which also carries the reserved points saved here. PauseTurn and
 * ResumeTurn let the gameboard delay the end of a bonus run.
 */
using Assets.Scripts.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Game
{
    public class Player : MonoBehaviour
    {
        public int Id { get; private set; }

        [SerializeField]
        Image playerIcon;

        [SerializeField]
        Toggle iconToggle;

        [SerializeField]
        Text score;

        [SerializeField]
        internal Gameboard gameboard;

        [SerializeField]
        private EndTurnUIBonus endTurnUiBonus;

        public BoardSettings.PlayerSetting playerConfig;

        public int ZoneCount { get { return playerInfo.ZoneCount; } }

        public bool Defeated { get; internal set; }

        public PlayerTimingConfig timing;
        protected bool isPaused;
        /// <summary>
        /// Set when a bonus run ends while paused, so ResumeTurn owes the gameboard one
        /// OnTurnCompleted call; it is cleared before that call so the call happens only once.
        /// </summary>
        protected bool resumeTurnCompletedRequired;

        public PlayerInfo playerInfo;

        protected virtual void Awake()
        {
        }

        public virtual void Init(BoardSettings.PlayerSetting config, List<Zone> zones, int points)
        {
            playerConfig = config;
            Id = config.PlayerId;
            playerInfo = new PlayerInfo();
            playerInfo.Init(Id, zones);
            // Every zone gets one point first, and points counts down only when AddPoints returns
            // 0, which the code treats as the point being placed.
            for (int i = 0; i < zones.Count; i++)
            {
                zones[i].InitOwner(this);
                if (zones[i].AddPoints(1) == 0)
                {
                    points--;
                }
            }

            // The remaining points go to random zones, with at most 100 attempts so that full
            // zones cannot loop forever; any points still left are dropped. Example: 3 zones and
            // 10 points leave 7 for this loop.
            for (int x = 100; points > 0 && x > 0; x--)
            {
                if (zones[UnityEngine.Random.Range(0, zones.Count)].AddPoints(1) == 0)
                {
                    points--;
                }
            }

            UpdateScore();
            playerIcon.color = ColorTheme.Instance.Theme.playerColors[Id];
        }

        public virtual void StartMove()
        {
            iconToggle.isOn = true;
        }

        public virtual void OnBeforeProccessingMove()
        {
        }

        public virtual void EndTurn()
        {
            AddRoundBonus();
        }

        public virtual void TurnCompleted()
        {
        }

        public virtual void UpdateScore()
        {
            if (Defeated)
            {
                return;
            }

            var sum = 0;
            for (int i = 0; i < playerInfo.zones.Count; i++)
            {
                sum += playerInfo.zones[i].PointsValue;
            }

            playerInfo.UpdateZoneChainCount();

            // The score shown is the largest chain size, not the point sum.
            score.text = playerInfo.ZoneChainCount.ToString();

            AiLogger.Instance.UpdatePlayerInfos();
        }

        public virtual void PauseTurn()
        {
            isPaused = true;
        }

        public virtual void ResumeTurn()
        {
            isPaused = false;
            if (resumeTurnCompletedRequired)
            {
                resumeTurnCompletedRequired = false;
                gameboard.OnTurnCompleted();
            }
        }

        public virtual void MoveCompleted(bool success)
        {
        }

        public void CheckGameoverState()
        {
            if (Defeated)
            {
                return;
            }

            if (ZoneCount == 0)
            {
                OnDefeated();
            }

            if (ZoneCount == gameboard.zoneList.Count)
            {
                OnWin();
            }
        }

        protected virtual void OnWin()
        {
            gameboard.Pause();
        }

        protected virtual void OnDefeated()
        {
            // Deactivating the GameObject also stops coroutines on it, and Defeated makes
            // UpdateScore and CheckGameoverState return early from then on.
            gameObject.SetActive(false);
            Defeated = true;
            iconToggle.interactable = false;
            score.text = string.Empty;
        }

        private void AddRoundBonus()
        {
            StartCoroutine(AddBonusDicesCoroutine());
        }

        public void RemoveZone(Zone zone)
        {
            playerInfo.RemoveZone(zone);
        }

        public void AddZone(Zone zone)
        {
            playerInfo.AddZone(zone);
        }

        private IEnumerator AddBonusDicesCoroutine()
        {
            playerInfo.UpdateZoneChainCount();
            // The bonus equals the largest chain size and is added to points reserved from earlier
            // turns.
            playerInfo.UnusedPoints += playerInfo.ZoneChainCount;
            endTurnUiBonus.InitContent(playerInfo.UnusedPoints, ColorTheme.Instance.Theme.playerColors[Id]);
            var emptyZones = playerInfo.GetZonesForPoints();
            var doubleDice = false;
            // Here n is min(open zones, points); with the 0.5 s human timing this needs 0.6 < n /
            // 30, so n must be more than 18.
            if (timing.BonusDicesTime + 0.1f < 1f / 30 * Mathf.Min(emptyZones.Count, playerInfo.UnusedPoints))
            {
                doubleDice = true;
            }
            // Example: 0.5 s, 4 open zones and 8 points give n = 4 and a 0.1 s step. If either
            // count is 0 the loop never runs, so the step is never waited on.
            var step = (timing.BonusDicesTime - 0.1f) / Mathf.Min(emptyZones.Count, playerInfo.UnusedPoints);
            var diceAdded = 0;
            while (emptyZones.Count > 0 && playerInfo.UnusedPoints > 0)
            {
                int index = UnityEngine.Random.Range(0, emptyZones.Count);
                // A zone that refuses the point is removed from the candidate list, so the loop
                // ends when every zone is full or the points run out.
                if (emptyZones[index].AddPoints(1) == 0)
                {
                    playerInfo.UnusedPoints--;
                    endTurnUiBonus.Iterate();

                    if (doubleDice)
                    {
                        diceAdded++;
                    }
                    if (!doubleDice || (doubleDice && diceAdded == 2))
                    {
                        diceAdded = 0;
                    }
                
                    yield return new WaitForSeconds(step);
                }
                else
                {
                    emptyZones.RemoveAt(index);
                }
            }

            // Points that could not be placed stay in reserve for the next turn, capped at
            // MaxReservedDices.
            playerInfo.UnusedPoints = Mathf.Clamp(playerInfo.UnusedPoints, 0, BoardSettings.MaxReservedDices);
            yield return new WaitForSeconds(0.1f);
            endTurnUiBonus.ClearData();
            UpdateScore();
            if (isPaused)
            {
                resumeTurnCompletedRequired = true;
                
            }
            else
            {
                TurnCompleted();
            }
        }

        public SaveData.PlayerSaveInfo ExtractSaveInfo()
        {
            return new SaveData.PlayerSaveInfo()
            {
                id = Id,
                reservedDices = playerInfo.UnusedPoints
            };
        }

        /// <summary>
        /// Init must run first, because this writes into playerInfo.
        /// </summary>
        public void LoadSaveData(SaveData.PlayerSaveInfo playerSaveInfo)
        {
            playerInfo.UnusedPoints = playerSaveInfo.reservedDices;
        }

        public bool ContainZone(Zone zone)
        {
            return playerInfo.ContainZone(zone);
        }
        
        public PlayerInfo GetPlayerInfoForAi()
        {
            return playerInfo;
        }
    }
}
