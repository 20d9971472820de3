/*
 * Serializable snapshot of a game: the board config, turn position and colour index, plus each
 * zone's owner and points and each player's reserved points. reservedDices is filled from
 * UnusedPoints by Player.ExtractSaveInfo and written back by LoadSaveData.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Game
{
    [System.Serializable]
    public class SaveData
    {
        public BoardSettings.BoardConfig boardConfig;
        public int turnIndex;
        public int turnCount;
        public int playColorIndex;
        public List<ZoneInfo> zoneInfos;
        public List<PlayerSaveInfo> playersInfo;

        [System.Serializable]
        public class ZoneInfo
        {
            public int id;
            public int owner;
            public int points;
        }
        [System.Serializable]
        public class PlayerSaveInfo
        {
            public int reservedDices;
            public int id;
        }
    }
}
