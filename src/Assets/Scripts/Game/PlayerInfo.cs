/*
 * Tracks the zones one player owns and derives statistics from them: UpdateZoneChainCount finds
 * the largest group of neighbouring zones with the same owner and totals their points, and the
 * properties keep those results until the next call. Init shares the caller's list rather than
 * copying it, so AddZone and RemoveZone change that list too.
 */
using Assets.Scripts.Game;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game
{
    public class PlayerInfo
    {
        internal List<Zone> zones = new List<Zone>();

        public int Id { get; private set; }
        public int ZoneCount { get { return zones.Count; } }

        private List<int> iterateList = new List<int>();
        private List<int> zoneIds = new List<int>();
        private List<int> zoneCounts = new List<int>();
        private List<Zone> zoneForPoints = new List<Zone>();

        public int ZoneChainCount { get; private set; }
        public int DicesTillMax { get { return this.ZoneChainCount * 8 - this.TotalDices; } }

        public int TotalDices { get; private set; }
        public float DiceDensity { get; private set; }

        public int UnusedPoints { get; set; }

        public void UpdateZoneChainCount()
        {
            zoneIds.Clear();
            zoneCounts.Clear();
            iterateList.Clear();

            var total = 0;
            for (int i = 0; i < zones.Count; i++)
            {
                // iterateList keeps every zone already reached, so each connected group is walked
                // once, starting from its first zone in list order.
                if (!iterateList.Contains(zones[i].Id))
                {
                    RecursiveIterateNeigbours(zones[i], zoneIds, iterateList);
                    zoneCounts.Add(zoneIds.Count);
                    zoneIds.Clear();
                }

                total += zones[i].PointsValue;
            }

            int value = 0;
            // The walk records neighbours but not the start zone, hence the +1. Example: zones
            // A-B-C in a row give zoneIds {B, C}, so 2 + 1 = 3; no zones gives 0.
            if (zoneCounts.Count > 0)
                value = zoneCounts.Max() + 1;

            ZoneChainCount = value;
            TotalDices = total;
            // With no zones this is 0f / 0, which is NaN.
            DiceDensity = (float)total / ZoneCount;
        }

        private void RecursiveIterateNeigbours(Zone zone, List<int> iteratedIds, List<int> inspectedZoneIds)
        {
            inspectedZoneIds.Add(zone.Id);
            for (var i = 0; i < zone.neigbours.Count; i++)
            {
                // Group membership is decided by matching OwnerId, not by the zones list.
                if (zone.neigbours[i].OwnerId == zone.OwnerId && !iteratedIds.Contains(zone.neigbours[i].Id) && !inspectedZoneIds.Contains(zone.neigbours[i].Id))
                {
                    iteratedIds.Add(zone.neigbours[i].Id);
                    RecursiveIterateNeigbours(zone.neigbours[i], iteratedIds , inspectedZoneIds);
                }
            }
        }

        public void Init(int id, List<Zone> z)
        {
            Id = id;
            zones = z;
        }

        public bool ContainZone(Zone zone)
        {
            return zones.Contains(zone);
        }

        public void MoveCubesFromZone(Zone selectedZone, Zone zone)
        {
            Logger.vGb("move cubes from " + selectedZone.Id + " to " + zone.Id);

            // All but one point leaves the source, and AddPoints' return is treated as the part
            // that did not fit. Example: a source with 5 sends 4, v is 1, so 3 move and the source
            // keeps 2.
            var value = selectedZone.PointsValue - 1;
            var v = zone.AddPoints(value);
            if (v == value)
            {
                Logger.vGb("failed to transfer values. dest already full");
            }
            else
            {
                selectedZone.RemovePoints(value - v);
            }
        }

        public void RemoveZone(Zone zone)
        {
            zones.Remove(zone);
        }
        public void AddZone(Zone zone)
        {
            zones.Add(zone);
        }

        public List<Zone> GetZonesForPoints()
        {
            zoneForPoints.Clear();
            for (int i = 0; i < zones.Count; i++)
            {
                if (zones[i].PointsValue < zones[i].MaxValue)
                {
                    zoneForPoints.Add(zones[i]);
                }
            }
            // The same list is returned every time and is cleared on the next call.
            return zoneForPoints;
        }
    }
}
