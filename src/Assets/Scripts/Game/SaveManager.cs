/*
 * Saves the running game as JSON in PlayerPrefs under one key and reads it back. UpdateSave
 * records the board config, the turn index and count, each zone's id, owner and dice count, and
 * each player's own save info. A finished game deletes the save instead, so GetLastSave then
 * returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public static class SaveManager
    {
        private const string SaveKey = "lastSave";

        /// <summary>
        /// Keeps the board as it is now; a game that is over is not kept
        /// </summary>
        public static void UpdateSave(Gameboard gameboard)
        {
            // With no player list nothing is written, and any earlier save is kept.
            if (gameboard.player == null)
            {
                return;
            }

            if (gameboard.IsGameOver)
            {
                DeleteSave();
                return;
            }

            var save = new SaveData
            {
                boardConfig = BoardSettings.boardConfig,
                turnIndex = gameboard.playerIndex,
                turnCount = Gameboard.TurnCount,
                zoneInfos = new List<SaveData.ZoneInfo>(),
                playersInfo = new List<SaveData.PlayerSaveInfo>()
            };
            foreach (var zone in gameboard.zoneList)
            {
                save.zoneInfos.Add(new SaveData.ZoneInfo { id = zone.Id, owner = zone.OwnerId, points = zone.PointsValue });
            }
            foreach (var player in gameboard.player)
            {
                save.playersInfo.Add(player.ExtractSaveInfo());
            }

            PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(save));
        }

        public static SaveData GetLastSave()
        {
            // Null when nothing is stored, which MenuScreen uses to decide whether its continue
            // button can be pressed.
            return PlayerPrefs.HasKey(SaveKey) ? JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString(SaveKey)) : null;
        }

        public static void DeleteSave()
        {
            PlayerPrefs.DeleteKey(SaveKey);
        }
    }
}
