/*
 * Builds the easy AI's list of attacks and hands them out one at a time, best first.
 * CalculateMoves rebuilds the shared moves list from each owned zone through CalculateZoneOptions
 * and sorts it by descending win chance. GetMove then pops the head, rechecking it with IsValid
 * because earlier attacks may have changed the board since the list was built. HaveMoves reports
 * whether anything is left, so callers check it before GetMove.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.AI
{
	public class StupidAi : BaseAiType
    {
        private string debugStrategyString;

        private List<AiMove> moves = new List<AiMove>();
		
		public StupidAi () {

        }

        protected void CalculateMovesOldd ()
        {
            moves.Clear();
 
            List<Zone> tmpZones = myInfo.zones;

            for (int i = 0; i < tmpZones.Count; i++)
            {
                List<Zone> neigbours = tmpZones[i].neigbours;

                for (int j = 0; j < neigbours.Count; j++)
                {
                    if (id != neigbours[j].OwnerId)
                    {
                        if (tmpZones[i].PointsValue > neigbours[j].PointsValue)
                        {
                            if (tmpZones[i].PointsValue > 1)
                            {
                                moves.Add(new AiMove(tmpZones[i], neigbours[j]));

                                break;
                            }
                        }
                    }
                }
            }
        }

        protected override void CalculateMoves()
        {
            // Clearing first means moves never carry over from an earlier calculation.
            moves.Clear();

            SortPlayersByPower();

            List<Zone> tmpZones = myInfo.zones;

            if(AiLogger.Instance.DebugAi)
            {
                debugStrategyString = string.Empty;
            }

            for (int i = 0; i < tmpZones.Count; i++)
            {
                CalculateZoneOptions(tmpZones[i]);
            }

            // Comparing y to x puts the highest winChance first: chances 0.5, 0.9 and 0.7 end up
            // as 0.9, 0.7, 0.5, the order GetMove pops them in.
            moves.Sort((x,y) =>
            {
                return y.winChance.CompareTo(x.winChance);
            });

            if (AiLogger.Instance.DebugAi)
            {
                Debug.Log(debugStrategyString);
                AiLogger.Instance.AddMessage(debugStrategyString);

                AiLogger.Instance.AddCurrentMoves(new List<AiMove>(moves));
            }
        }

        /// <summary>
        /// Adds one candidate per enemy neighbour when the zone has at least as many points as the
        /// target, more than one point, and a win chance above 0.4. A 3-point zone beside enemies
        /// worth 3 and 4 can yield only the attack on the 3.
        /// </summary>
        private void CalculateZoneOptions(Zone zone)
        {
            List<Zone> neigbours = zone.neigbours;

            for (int j = 0; j < neigbours.Count; j++)
            {
                if (id != neigbours[j].OwnerId)
                {
                    if (zone.PointsValue >= neigbours[j].PointsValue)
                    {
                        if (zone.PointsValue > 1)
                        {
                            AiMove move = new AiMove(zone, neigbours[j]);

                            if (move.winChance > 0.4f)
                            {
                                moves.Add(move);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expects at least one move. A stale head is dropped and the method recurses to the next
        /// one, returning null only once every remaining move turned out stale.
        /// </summary>
        public override AiMove GetMove ()
        {
            if (IsValid(moves[0]))
            {
                AiMove ret = moves[0];
                moves.RemoveAt(0);

                return ret;
            }
            else
            {
                moves.RemoveAt(0);

                if (HaveMoves)
                {
                    return GetMove();
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// A move goes stale when the target already belongs to the attacker, or when the source
        /// has fallen below 2 points.
        /// </summary>
        private bool IsValid(AiMove aiMove)
        {
            if (aiMove.from.Owner == aiMove.to.Owner)
            {
                return false;
            }

            if (aiMove.from.PointsValue < 2)
            {
                return false;
            }

            return true;
        }

        public override bool HaveMoves {
            get {
                return moves.Count > 0;
            }
        }
    }
}
