/*
 * Strategy-driven AI. Init builds a StrategyController for the AI type. CalculateMoves scores
 * every attack from an owned zone onto a weaker or equal enemy neighbour, adjusts the scores in
 * RearangeMoves and sorts them best first. GetMove recalculates on each call and offers only the
 * top move, which the strategy can decline. Per-move debug text is collected only while AiLogger
 * debugging is on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.AI{
    public class HardAi : BaseAiType {
        private List<AiMove> moves = new List<AiMove>();
        private string debugStrategyString = string.Empty;

        public HardAi() {
            
        }

        public override void Init(List<PlayerInfo> info, int ownerId, BoardSettings.AiType type) {
            // Runs first because the controllers are built from the playerInfos copy that
            // base.Init creates.
            base.Init(info, ownerId, type);
            switch (type) {
                case BoardSettings.AiType.Deffensive:
                    strategy = new DeffensiveController(playerInfos, ownerId);
                    break;
                case BoardSettings.AiType.Balanced:
                    strategy = new BalancedController(playerInfos, ownerId);
                    break;
                case BoardSettings.AiType.Agressive:
                    strategy = new AgressiveController(playerInfos, ownerId);
                    break;
                default:
                    break;
            }
 }

        /// <summary>
        /// Replaces the base StartMove, so no moves are calculated here; GetMove does that.
        /// </summary>
        public override void StartMove() {
            strategy.OnStartTurn();
        }

        protected override void CalculateMoves() {
            moves.Clear();
            // Sorting first puts the strongest living player at index 0, which RearangeMoves
            // compares with index 1.
            SortPlayersByPower();
            List<Zone> zones = myInfo.zones;
            if (AiLogger.Instance.DebugAi) {
                debugStrategyString = string.Empty;
            }
            for (int zoneIter = 0; zoneIter < zones.Count; zoneIter++) {
                CalculateZoneOptions(zones[zoneIter]);
            }

            RearangeMoves(moves);

            moves.Sort(delegate(AiMove x, AiMove y) {
                return y.value.CompareTo(x.value);
            });

            if (AiLogger.Instance.DebugAi) {
                AiLogger.Instance.AddMessage(debugStrategyString);
                AiLogger.Instance.AddCurrentMoves(new List<AiMove>(moves));
            }
        }

        private void CalculateZoneOptions(Zone zone) {
            List<Zone> neigbours = zone.neigbours;
            for (int i = 0; i < neigbours.Count; i++) {
                // The source needs at least as many dice as the target and at least two dice,
                // because the win-chance table has no row for one die.
                if (id != neigbours[i].OwnerId && zone.PointsValue >= neigbours[i].PointsValue && zone.PointsValue > 1) {
                    AiMove move = new AiMove(zone, neigbours[i]);
                    if (move.winChance > 0.4f) {// 1 - 0.84, 2 - 0.97, 3 - 0.99
                        CalcMoveWeight(move);
                        moves.Add(move);
                    }
                }
            }
        }

        /// <summary>
        /// Four terms are summed: chain growth, corners, enemies around the target and enemy loss.
        /// The sum is divided by their combined maximum of 3 + 1 + 3 + 1 = 8, then scaled by the
        /// dice-moving factor and the strategy's win chance. For example, 1.8 + 0 + 1 + 0.5 = 3.3
        /// gives 0.4125, times 0.97 gives 0.40, times 0.9 gives 0.36.
        /// </summary>
        private void CalcMoveWeight(AiMove move) {
            string debugString = move.from.Id + " to " + move.to.Id;
            float value = 0.0f;
            float valueMax = 0.0f;

            // Scores the difference between the potential chain count when taking the target and
            // the current chain count.
            float zoneChainValue = AiHelper.GetPotentialZoneChainValue(ZoneUtils.PotentialZoneChainCount(move.to, move.from.OwnerId) - myInfo.ZoneChainCount);
            value += zoneChainValue;
            valueMax += AiHelper.MaxZoneChainValue;

            float cornersValue = AiHelper.GetCornerZoneValue(move.to.neigbours.Count);
            value += cornersValue;
            valueMax += AiHelper.bordersValue[0];

            int toEnemyCount = ZoneUtils.CalcZoneEnemyCount(move.from.OwnerId, move.to.neigbours);

            float enemyCountValue = AiHelper.GetEnemiesCountValue(toEnemyCount);
            value += enemyCountValue;
            valueMax += AiHelper.enemiesCountValue[0];

            float enemyCasualities = AiHelper.GetEnemyLossValue(move.to.PointsValue);
            value += enemyCasualities;
            valueMax += 1;

            value /= valueMax;

            float zoneMoveValue = AiHelper.GetMovingDiceFromZoneValue(move.from, move.to, toEnemyCount);
            value *= zoneMoveValue;
            if (AiLogger.Instance.DebugAi) {
                debugString += (" v:" + value.ToString("0.00"));
            }
            // The strategy can raise the chance, up to a flat 1, so likely wins are not
            // discounted.
            float chanceToWin = strategy.ReCalcWinChance(move.winChance);
            value *= chanceToWin;
            if (AiLogger.Instance.DebugAi) {
                debugString += (" vF:" + value.ToString("0.00") + System.Environment.NewLine);
            }
            if (AiLogger.Instance.DebugAi) {
                debugStrategyString += debugString;
            }
            move.value = value;
        }

        /// <summary>
        /// Applies only after the first round, with more than two players left, when the leader is
        /// another player at least 40% stronger than the runner-up. For example, a power ratio of
        /// 1.5 gives a coefficient of 0.5. A move on the leader with winChance above 0.55 then goes
        /// from 0.4 to 0.4 * 1.1 + 0.075 = 0.515, and every other move goes to 0.36. If no such
        /// move exists, nothing changes.
        /// </summary>
        private void RearangeMoves(List<AiMove> moveArray) {
            float minPowerRatio = 0.4f;
            float decreaseValuDiv = 0.2f;
            float increaseValueSub = 0.15f;
            bool bigAdvantage = false;
            if (Gameboard.TurnCount > playerInfos.Count && playerInfos.Count > 2 && playerInfos[0] != myInfo
                && AiHelper.PlayerPower(playerInfos[0]) / AiHelper.PlayerPower(playerInfos[1]) - 1.0f > minPowerRatio)
                bigAdvantage = true;
            if (bigAdvantage) {
                float advantageCoef = Mathf.Min(AiHelper.PlayerPower(playerInfos[0]) / AiHelper.PlayerPower(playerInfos[1]) - 1.0f, 1.0f);
                bool advantageMoveExist = false;
                for (int i = 0; i < moveArray.Count; i++) {
                    if (moveArray[i].to.OwnerId == playerInfos[0].Id && moveArray[i].winChance > 0.55) {
                        advantageMoveExist = true;
                        break;
                    }
                }
                if (advantageMoveExist) {
                    for (int i = 0; i < moveArray.Count; i++) {
                        if (moveArray[i].to.OwnerId == playerInfos[0].Id && moveArray[i].winChance > 0.55) {
                            moveArray[i].value = moveArray[i].value * (1.0f + decreaseValuDiv * advantageCoef) + increaseValueSub * advantageCoef;
                        } else {
                            moveArray[i].value = moveArray[i].value * (1.0f - decreaseValuDiv * advantageCoef);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Starts at 1. When the source borders exactly one enemy, it moves by a thousandth per
        /// source die: down if the target also borders one enemy, up if the target borders more.
        /// </summary>
        float CalcZoneMoveWeight(Zone from, Zone to, int toEnemyCount) {
            float value = 1.0f;
            // like +1, -1 from term
            int fromEnemyCount = ZoneUtils.CalcZoneEnemyCount(from.OwnerId, from.neigbours);
            if (fromEnemyCount == 1 && toEnemyCount == 1) { // like a - 0, a - 1
                value = 1.0f - from.PointsValue / 1000.0f;
            } else if (fromEnemyCount == 1 && toEnemyCount > 1) { // a - 2
                value = 1.0f + from.PointsValue / 1000.0f;
            }
            return value;
        }

        /// <summary>
        /// Moves are recomputed on every call because each attack changes the board. Null means
        /// either no candidate exists or the strategy declined the best one.
        /// </summary>
        public override AiMove GetMove() {
            CalculateMoves();
            if (moves.Count > 0) {
                AiMove move = moves[0];
                if (strategy.WantToMove(move)) {
                    return move;
                }
            }
            strategy.DebugLogMoveCount();
            return null;
        }

        /// <summary>
        /// Always true, so only a null from GetMove signals that nothing is left.
        /// </summary>
        public override bool HaveMoves {
            get {
                return true;

            }
        }
    }
}
