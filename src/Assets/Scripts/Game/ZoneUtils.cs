using System.Collections.Generic;

namespace Assets.Scripts.Game
{
    public static class ZoneUtils
    {
        /// <summary>
        /// Zones of the list that ownerId does not own
        /// </summary>
        public static int CalcZoneEnemyCount(int ownerId, List<Zone> zones)
        {
            int count = 0;
            for (int i = 0; i < zones.Count; i++)
            {
                if (zones[i].OwnerId != ownerId)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Size of the group of ownerId's connected zones that would hold the zone if ownerId owned it
        /// </summary>
        public static int PotentialZoneChainCount(Zone zone, int ownerId)
        {
            return Reach(zone, z => z == zone || z.OwnerId == ownerId).Count;
        }

        /// <summary>
        /// Every zone can be reached from every other
        /// </summary>
        public static bool IsValidZoneMap(List<Zone> zones)
        {
            return zones.Count > 0 && Reach(zones[0], z => true).Count == zones.Count;
        }

        /// <summary>
        /// Every player has a zone
        /// </summary>
        public static bool IsValidPlayerZones(List<List<Zone>> playersZones)
        {
            for (int i = 0; i < playersZones.Count; i++)
            {
                if (playersZones[i].Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Moves zones from the player with most to the one with fewest until the counts differ by at most one
        /// </summary>
        public static void RecursiveBalanceZones(List<List<Zone>> playersZones)
        {
            List<Zone> most = playersZones[0], fewest = playersZones[0];
            foreach (var zones in playersZones)
            {
                if (zones.Count > most.Count) most = zones;
                if (zones.Count < fewest.Count) fewest = zones;
            }
            if (most.Count - fewest.Count <= 1)
            {
                return;
            }
            var zone = most[most.Count - 1];
            most.RemoveAt(most.Count - 1);
            zone.OwnerId = playersZones.IndexOf(fewest);
            fewest.Add(zone);
            RecursiveBalanceZones(playersZones);
        }

        private static HashSet<Zone> Reach(Zone start, System.Func<Zone, bool> passable)
        {
            var reached = new HashSet<Zone> { start };
            var open = new Stack<Zone>(reached);
            while (open.Count > 0)
            {
                foreach (var next in open.Pop().neigbours)
                {
                    if (passable(next) && reached.Add(next))
                    {
                        open.Push(next);
                    }
                }
            }
            return reached;
        }
    }
}
