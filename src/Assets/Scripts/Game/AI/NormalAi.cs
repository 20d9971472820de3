/*
 * Fixed-rule AI. CalculateMoves scores and sorts every eligible attack once per turn, and GetMove
 * hands them out best first, removing each one it returns. On the next call, if the returned
 * attack was won, the captured zone is scanned for new attacks and moves onto it are dropped.
 * Moves whose zones have since changed hands or lost dice are discarded when they are reached.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.AI{
    public class NormalAi : BaseAiType {
        private List<AiMove> moves = new List<AiMove>();
        private AiMove lastMove;

        private List<AiMove> zoneMoves = new List<AiMove>();

        public NormalAi() {
        }

        protected override void CalculateMoves() {
            // Clearing lastMove stops the next GetMove from treating a previous turn's move as
            // just played.
            lastMove = null;
            moves.Clear();
            SortPlayersByPower();
            List<Zone> zones = myInfo.zones;
            for (int zoneIter = 0; zoneIter < zones.Count; zoneIter++) {
                CalculateMoveOptions(zones[zoneIter]);
            }
            moves.Sort(delegate(AiMove x, AiMove y) {
                return y.value.CompareTo(x.value);
            });
        }

        private void CalculateMoveOptions(Zone zone) {
            List<Zone> neigbours = zone.neigbours;
            for (int i = 0; i < neigbours.Count; i++) {
                if (id != neigbours[i].OwnerId && zone.PointsValue >= neigbours[i].PointsValue && zone.PointsValue > 1) {
                    AiMove move = new AiMove(zone, neigbours[i]);
                    if (move.winChance > 0.4f) { // 1 - 0.84, 2 - 0.97, 3 - 0.99
                        CalculateMoveValue(move);
                        moves.Add(move);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the hard AI, the terms are neither normalised nor adjusted by a strategy. For
        /// example, a chain term of 0.6, a corner term of 0 and one enemy (2) give 2.6. A zone
        /// weight of 0.995 and a win chance of 0.84 then give about 2.17.
        /// </summary>
        private void CalculateMoveValue(AiMove move) {
            float value = 0.0f;
            value += AiHelper.GetPotentialZoneChainValue(ZoneUtils.PotentialZoneChainCount(move.to, move.from.OwnerId) - myInfo.ZoneChainCount);
            value += AiHelper.GetCornerZoneValue(move.to.neigbours.Count);
            int toEnemyCount = ZoneUtils.CalcZoneEnemyCount(move.from.OwnerId, move.to.neigbours);
            value += AiHelper.GetEnemiesCountValue(toEnemyCount);

            float zoneMoveValue = CalcZoneMoveWeight(move.from, move.to, toEnemyCount);
            move.value = value * zoneMoveValue * move.winChance;
        }

        /// <summary>
        /// For example, a source with one enemy and 6 dice attacking a target with three enemies
        /// gives 1.006.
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

        bool IsSafeMove() {
            return false;
        }

        public override AiMove GetMove() {
            // Both zones sharing an owner means the previous attack succeeded and the captured
            // zone can now attack in turn.
            if (lastMove != null) {
                if (lastMove.from.OwnerId == lastMove.to.OwnerId) {
                    CalculateMoveOptions(lastMove.to);
                    // Moves onto the captured zone are dropped because it is no longer an enemy.
                    for (int i = moves.Count - 1; i >= 0; i--) {
                        if (moves[i].to == lastMove.to) {
                            moves.RemoveAt(i);
                        }
                    }
                    moves.Sort(delegate(AiMove x, AiMove y) {
                        return y.value.CompareTo(x.value);
                    });
                }
                lastMove = null;
                moves.Remove(lastMove);
                if (moves.Count == 0) {
                    return null;
                }
            }

            // An invalid top move is removed and GetMove recurses, so stale moves are skipped
            // until a valid one is found or the list is empty.
            if (IsValid(moves[0])) {
                Logger.vGb("getting move " + moves[0].from.Id + " to " + moves[0].to.Id);
                lastMove = moves[0];
                moves.RemoveAt(0);
                return lastMove;
            }
            Logger.vGb("WTF move not valid");
            moves.RemoveAt(0);
            if (HaveMoves) {
                return GetMove();
            }
            return null;
        }

        /// <summary>
        /// Needed because scores are computed once per turn. An earlier attack may already have
        /// taken the target or left the source with one die.
        /// </summary>
        private bool IsValid(AiMove aiMove) {
            if (aiMove.from.Owner == aiMove.to.Owner) {
                return false;
            } else if (aiMove.from.PointsValue < 2) {
                return false;
            }
            return true;
        }

        public override bool HaveMoves {
            get {
                // Also true for one call after the last move is returned, so that call can still
                // pick up the captured zone's attacks.
                return moves.Count > 0 || lastMove != null;
            }
        }
    }
}
