/*
 * Builds the hex board and runs a match. CreateNewGame and LoadFromSave both pick a grid prefab by
 * field size, split it into seeded groups with HexGrid.Divide, and turn each group into a Zone
 * with a neighbour list. They then create the Player objects and start the current player's move
 * after a delay. A human attack is two zone clicks; fightResolver settles the fight, ownership and
 * points are updated, and after a delay every player's score and game-over state are refreshed
 * before the mover is told. Turns advance through EndCurrentTurn and then OnTurnCompleted, which
 * skips defeated players. A match ends through OnPlayerDefeated, OnPlayerWin or PlayerGaveUp.
 * TurnCount is static and so survives scene reloads.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class Gameboard : MonoBehaviour
    {
        [SerializeField]
        private ObjectContainer zoneContainer;

        [SerializeField]
        private ObjectContainer diceContainer;

        [SerializeField]
        private PlayersContainer playersContainer;

        [SerializeField]
        private FightResolver fightResolver;


        /// <summary>
        /// LoadFromSave pairs zoneList[i] with save.zoneInfos[i] by position, so the zone order
        /// must come out the same when the grid is rebuilt from the same seed.
        /// </summary>
        public List<Zone> zoneList = new List<Zone>();
        /// <summary>
        /// One entry per player, added in CreatePlayers. GetPlayerSuccess reads it to compare
        /// strengths.
        /// </summary>
        public List<PlayerInfo> playersInfo = new List<PlayerInfo>();
        /// <summary>
        /// Генератор сетки
        /// </summary>
        private HexGrid gridCreator;

        /// <summary>
        /// Assigned from the saved board config in LoadFromSave, where it feeds Divide to rebuild
        /// the same partition.
        /// </summary>
        private int rndSeed;

        public Player[] player;

        /// <summary>
        /// Индекс ходящего игрока
        /// </summary>
        public int playerIndex;

        /// <summary>
        /// These are called with Invoke without a null check, so a handler must be attached before
        /// any defeat or win (GameScreen.Awake does this).
        /// </summary>
        public Action<int> PlayerExpelled { get; set; }
        public Action<int> PlayerLostMatch { get; set; }
        public Action<int> PlayerWinMatch { get; set; }

        public Action<BoardSettings.PlayerSetting> DebugAiWin { get; set; }

        /// <summary>
        /// Static, so the value outlives the scene. CreateNewGame resets it to 0, and LoadFromSave
        /// restores it from the save.
        /// </summary>
        public static int TurnCount { get; private set; }

        private Zone selectedZone;

        public bool IsGameOver { get; private set; }
        private bool gameCompleted;
        /// <summary>
        /// Set by GroupZonesById to the number of Human player settings.
        /// </summary>
        private int humansPlaying = 0;

        void Start()
        {
            IsGameOver = false;
        }
        /// <summary>
        /// Each defeat removes one human. When the last human is out, the match is lost; otherwise
        /// only that player is expelled.
        /// </summary>
        public void OnPlayerDefeated(int id)
        {
            humansPlaying--;
            if (humansPlaying == 0)
            {
                IsGameOver = true;
                PlayerLostMatch.Invoke(id);
            }
            else
            {
                PlayerExpelled.Invoke(id);
            }
        }
        public void OnPlayerWin(int id)
        {
            IsGameOver = true;
            PlayerWinMatch.Invoke(id);
        }
        public void  ProccessMove(Zone from, Zone to)
        {
            SpinDices(from, to);
        }
        /// <summary>
        /// On a win, the target takes the attacker's owner and all but one of its points, and the
        /// attacker keeps 1. For example, an attacker with 5 leaves 4 on the captured zone and 1
        /// behind. On a loss, only the attacker drops to 1. Both zones then fade back and the move
        /// is completed after a delay.
        /// </summary>
        private void SpinDices(Zone from, Zone to)
        {
            fightResolver.Resolve(player[playerIndex].timing.SpinTime, from, to, (success =>
            {
                if (success)
                {
                    AudioManager.Instance.FightWin();
                    to.ChangeOwner(from.Owner, from.PointsValue - 1);
                    from.SetPoints(1);
                }
                else
                {
                    from.SetPoints(1);
                    AudioManager.Instance.FightLost();
                }
                from.Extinguish(player[playerIndex].timing.HighlightTime);
                to.Extinguish(player[playerIndex].timing.HighlightTime);

                StartCoroutine(MoveCompleteEnumerator(success));
            }));

        }
        private IEnumerator MoveCompleteEnumerator(bool success)
        {
            // Scores and game-over checks run for all players before the mover is told the result.
            // This means a defeat or win caused by this fight is seen before the player acts
            // again.
            yield return new WaitForSeconds(player[playerIndex].timing.MoveCompletedDelay);
            UpdatePlayersState();

            player[playerIndex].MoveCompleted(success);
        }
        private void UpdatePlayersState()
        {
            for (int i = 0; i < player.Length; i++)
            {
                player[i].UpdateScore();
                player[i].CheckGameoverState();
            }
        }
        /// <summary>
        /// Zone clicks form a small state machine. The first click selects an own zone holding more
        /// than 1 point. A second click on an enemy neighbour attacks, and a click on a friendly
        /// neighbour cancels the selection. Clicking the selected zone again deselects it. Any
        /// other zone is ignored and the selection stays.
        /// </summary>
        public void OnZoneClick(Zone zone)
        {
            if (selectedZone == null)
            {
                if (player[playerIndex].ContainZone(zone) && zone.PointsValue > 1)
                {

                    zone.Highlight(player[playerIndex].timing.HighlightTime);
                    selectedZone = zone;
                }
                else
                {
                    Logger.vGb("fail select click");
                }
                return;
            }

            if (zone.IsNeigbour(selectedZone))
            {
                if (zone.Owner != selectedZone.Owner) //enemy zone
                {
                    player[playerIndex].OnBeforeProccessingMove();
                    zone.Highlight(player[playerIndex].timing.HighlightTime);

                    ProccessMove(selectedZone, zone);
                    selectedZone = null;
                }
                else//alied zone
                {

                    selectedZone.Extinguish(player[playerIndex].timing.HighlightTime);
                    selectedZone = null;
                    Logger.vGb("transfer not allowed");
                }
                return;
            }

            if (zone.Equals(selectedZone))
            {
                zone.Extinguish(player[playerIndex].timing.HighlightTime);
                selectedZone = null;
            }
        }
        public void EndCurrentTurn()
        {
            
            // TurnCount rises once per ended turn, not per round. GameScreen.OnRestartClick
            // compares it with twice the player count.
            TurnCount++;
            player[playerIndex].EndTurn();

            if (selectedZone != null)
            {
                selectedZone.Extinguish(player[playerIndex].timing.HighlightTime);
            }
            
            selectedZone = null;
        }
        public void OnTurnCompleted()
        {
            SwitchNextPlayer();
        }

        /// <summary>
        /// Hands every zone of the surrendering player to the first other player in array order who
        /// still owns zones, and that player then wins. The loop stops after the first match.
        /// </summary>
        public void PlayerGaveUp(PlayerInfo info)
        {
            Logger.vGb("gave up "+info.ZoneCount +" pc " + player.Length);
            for (int i = 0; i < player.Length; i++)
            {
                if (player[i].Id != info.Id && player[i].ZoneCount > 0)
                {
                    IsGameOver = true;
                    StartCoroutine(CapitulateZoneCoroutine(player[i], info.zones));
                    break;
                }
            }
        }

        IEnumerator CapitulateZoneCoroutine(Player newOwner, List<Zone> zones)
        {
            // The loop always takes zones[0], so it can only end when the list shrinks. Nothing in
            // this method removes entries, so it depends on ChangeOwner taking the zone out of
            // this list.
            while (zones.Count>0)
            {
                var zone = zones[0];
                zone.Highlight(0.2f);
                yield return new WaitForSeconds(.25f);
                zone.ChangeOwner(newOwner, zone.PointsValue, true);
                zone.Extinguish(0.2f);
                yield return null;
            }
            yield return new WaitForSeconds(.2f);
            OnPlayerWin(newOwner.Id);
        }

        /// <summary>
        /// Moves to the next undefeated player and wraps to the start when the end is passed. For
        /// example, with 4 players and index 3, the index becomes 4, is reset to 0, and is checked
        /// from there, skipping player 0 if defeated. If every player is defeated, the index stays
        /// past the end and is logged.
        /// </summary>
        private void SwitchNextPlayer()
        {
            playerIndex = GetNextPlayerIndex(false); 
            float delay = 0.1f;
            if (playerIndex > player.Length - 1)
            {
                playerIndex = 0;
                playerIndex = GetNextPlayerIndex(true);
                if (playerIndex > player.Length - 1)
                {
                    Logger.vGb("WTF WITH PLAYERS");
                }
            }
            StartCoroutine(StartNextMove(delay));

        }

        /// <summary>
        /// With validate false, the search starts at the next index; with true, it starts at the
        /// current one. Defeated players are skipped by recursion. The method also writes
        /// playerIndex as it goes, and returns player.Length once the end is passed.
        /// </summary>
        private int GetNextPlayerIndex(bool validate)
        {
            int newId = playerIndex;
            if (!validate)
            {
                newId = playerIndex + 1;
            }

            if (newId > player.Length - 1)
            {
                playerIndex = newId;
                return newId;
            }

            if (player[newId].Defeated)
            {
                playerIndex = newId;
                return GetNextPlayerIndex(false);
            }
            else
            {
                playerIndex = newId;
                return newId;
            }
        }

        private IEnumerator StartNextMove(float delay)
        {
            yield return new WaitForSeconds(delay);
            player[playerIndex].StartMove();
        }
        public void Pause()
        {
            player[playerIndex].PauseTurn();
        }
        public void Resume()
        {
            player[playerIndex].ResumeTurn();
        }
        public bool CreateNewGame()
        {
            
            // The new seed is stored in the board config, so a save made later carries it and
            // LoadFromSave can rebuild the same partition.
            BoardSettings.boardConfig.rndSeed = UnityEngine.Random.Range(0, int.MaxValue);
            ColorTheme.Instance.ReOrderColors(BoardSettings.boardConfig.humanColors);
            TurnCount = 0;

            Logger.vGb("Seed " + rndSeed);
            //populate greed
            LoadHexGrid();

            Dictionary<int, List<GridItem>> groups = gridCreator.Divide(BoardSettings.boardConfig.playerSettings.Count, BoardSettings.boardConfig.rndSeed);
            zoneList = EvaluateZones(groups);

            // Returning false makes GameScreen reload the scene, which tries again with a new
            // seed.
            if (!ZoneUtils.IsValidZoneMap(zoneList))
            {
                return false;
            }

            //group zones by owner
            List<List<Zone>> playersZones = GroupZonesById();

            if (!ZoneUtils.IsValidPlayerZones(playersZones))
            {
                return false;
            }

            // Balancing runs only for new games. A loaded game takes ownership and points from the
            // save instead.
            ZoneUtils.RecursiveBalanceZones(playersZones);

            CreatePlayers(playersZones);

            AiLogger.Instance.Init(player);

            StartCoroutine(DelayedStartGame());
            Logger.vGb("z" + zoneList.Count);
            return true;
        }

        /// <summary>
        /// If there is no save, this returns without starting any move. Otherwise it rebuilds the
        /// grid from the saved seed and creates players from that fresh split. Each player's state
        /// and each zone's owner and points are then overwritten from the save.
        /// </summary>
        public void LoadFromSave()
        {
            SaveData save = SaveManager.GetLastSave();
            if (save == null)
            {
                return;
            }
            BoardSettings.boardConfig = save.boardConfig;
            ColorTheme.Instance.ReOrderColors(BoardSettings.boardConfig.humanColors);
            TurnCount = save.turnCount;
            rndSeed = save.boardConfig.rndSeed;

            //populate greed
            LoadHexGrid();

            Dictionary<int, List<GridItem>> groups = gridCreator.Divide(BoardSettings.boardConfig.PlayerCount, this.rndSeed);
            zoneList = EvaluateZones(groups);

            //group zones by owner
            List<List<Zone>> playersZones = GroupZonesById();
            CreatePlayers(playersZones);
            // Maps player id to Player so that the owner id saved for each zone can be resolved. A
            // duplicate id would throw in Add.
            Dictionary<int, Player> playersById = new Dictionary<int, Player>();
            for (int i = 0; i < player.Length; i++)
            {
                playersById.Add(player[i].Id, player[i]);
                for (int j = 0; j < save.playersInfo.Count; j++)
                {
                    if (player[i].Id == save.playersInfo[j].id)
                    {
                        player[i].LoadSaveData(save.playersInfo[j]);
                        break;
                    }
                }
            }

            for (int i = 0; i < zoneList.Count; i++)
            {
                zoneList[i].LoadFromSaveData(save.zoneInfos[i].id, playersById[save.zoneInfos[i].owner], save.zoneInfos[i].points);
            }

            this.playerIndex = save.turnIndex;

            StartCoroutine(DelayedStartGame());
        }
        /// <summary>
        /// The background is refreshed first. The 1.5 s wait gives the scene time to appear before
        /// the first move starts.
        /// </summary>
        IEnumerator DelayedStartGame()
        {
            StaticCamera.Instance.UpdateBackground();
            yield return new WaitForSeconds(1.5f);
            player[playerIndex].StartMove();
        }
        /// <summary>
        /// Besides grouping, this creates the Player objects and counts the humans. It also
        /// subscribes OnZoneClick on every zone. A zone's OwnerId is used as a list index, so it
        /// must be below PlayerCount.
        /// </summary>
        private List<List<Zone>> GroupZonesById()
        {
            var playersZones = new List<List<Zone>>();

            player = new Player[BoardSettings.boardConfig.PlayerCount];

            humansPlaying = 0;
            for (int i = 0; i < BoardSettings.boardConfig.PlayerCount; i++)
            {
                playersZones.Add(new List<Zone>());
                player[i] = playersContainer.CreatePlayer(BoardSettings.boardConfig.playerSettings[i]);
                if (BoardSettings.boardConfig.playerSettings[i].owner == BoardSettings.PlayerType.Human)
                {
                    humansPlaying++;
                }
            }
            for (int j = 0; j < zoneList.Count; j++)
            {
                zoneList[j].onClick += OnZoneClick;
                playersZones[zoneList[j].OwnerId].Add(zoneList[j]);
            }

            return playersZones;
        }

        private void CreatePlayers(List<List<Zone>> playersZones)
        {
            // Integer division: for example, 30 zones and 4 players give (30/4)*3 = 7*3 = 21.
            int zonePointsAround = (zoneList.Count/BoardSettings.boardConfig.PlayerCount)*3;
            for (int i = 0; i < BoardSettings.boardConfig.PlayerCount; i++)
            {
                for (int j = 0; j < playersZones.Count; j++)
                {
                    // Reads the first zone of each bucket, so every bucket must be non-empty. In
                    // new games this is checked by IsValidPlayerZones.
                    if (playersZones[j][0].OwnerId == BoardSettings.boardConfig.playerSettings[i].PlayerId)
                    {
                        player[i].Init(BoardSettings.boardConfig.playerSettings[i], playersZones[j], zonePointsAround);
                        playersInfo.Add(player[i].GetPlayerInfoForAi());
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// convert groups to zone gameobjects
        /// </summary>
        private List<Zone> EvaluateZones(Dictionary<int, List<GridItem>> groups)
        {
            // First pass: creates one Zone per group, reparents its cells, and gathers the
            // neighbouring cells of each group, keeping one cell per other group id.
            Dictionary<int, Zone> zonePairs = new Dictionary<int, Zone>();
            Dictionary<int, List<GridItem>> neigbourGroups = new Dictionary<int, List<GridItem>>();

            //evaluate zone by itemGroup
            foreach (KeyValuePair<int, List<GridItem>> pair in groups)
            {
                //generate zone
                var zone = zoneContainer.GetEntity<Zone>(gridCreator.transform);

                zone.transform.position = new Vector3();
                zone.name = pair.Value[0].groupId.ToString();
                

                zone.Init(pair.Value[0].colorIndex, pair.Value[0].groupId, pair.Value);
                zone.SetDiceContainerSource(diceContainer);
                zonePairs.Add(zone.Id, zone);

                neigbourGroups.Add(zone.Id, new List<GridItem>());

                foreach (var gridItem in pair.Value)
                {
                    neigbourGroups[zone.Id].AddRange(gridItem.Neigbours);
                    gridItem.transform.SetParent(zone.transform);
                }

                // Drops cells of the same group, so a zone is never its own neighbour.
                neigbourGroups[zone.Id].RemoveAll(item => item.groupId == zone.Id);
                neigbourGroups[zone.Id] = neigbourGroups[zone.Id].DistinctBy(item => item.groupId).ToList();
            }

            List<Zone> resultList = new List<Zone>();
            //set neigbours
            List<Zone> currentNeigboursList = new List<Zone>();
            //init neigbours
            foreach (KeyValuePair<int, Zone> pair in zonePairs)
            {
                for (int i = 0; i < neigbourGroups[pair.Key].Count; i++)
                {
                    var itemGroupId = neigbourGroups[pair.Key][i].groupId;
                    
                    // Group id -1 marks removed cells (see GridItem.Remove). They have no zone and
                    // are skipped.
                    if (itemGroupId != -1)
                    {
                        // This lookup by group id relies on Zone.Id being the group id passed to
                        // Init.
                        currentNeigboursList.Add(zonePairs[itemGroupId]);
                    }
                }

                // The same list object is passed to every zone and cleared right after, so
                // SetNeigbours has to copy its contents rather than keep the reference.
                pair.Value.SetNeigbours(currentNeigboursList);
                currentNeigboursList.Clear();

                resultList.Add(pair.Value);
            }

            return resultList;
        }
        
        
        public void SaveState()
        {
            SaveManager.UpdateSave(this);
        }

        /// <summary>
        /// Each field size sets its own board scale and loads its own grid prefab from Resources,
        /// then places it under this object at a size-specific offset. A size outside the three
        /// cases leaves gridCreator unset.
        /// </summary>
        void LoadHexGrid()
        {
            switch (BoardSettings.boardConfig.fieldSize)
            {
                case BoardSettings.FieldSize.Small:
                    gameObject.transform.localScale = new Vector3(27f, 27f, 1f);
                    var rootSmall = Instantiate(Resources.Load("root_s")) as GameObject;
                    rootSmall.transform.SetParent(gameObject.transform);
                    rootSmall.transform.localPosition = new Vector3(-21, 11.5f, 0);
                    rootSmall.transform.localScale = Vector3.one;
                    gridCreator = rootSmall.GetComponent<HexGrid>();
                    break;

                case BoardSettings.FieldSize.Medium:
                    gameObject.transform.localScale = new Vector3(18f, 18f, 1f);
                    var rootMed = Instantiate(Resources.Load("root_m")) as GameObject;
                    rootMed.transform.SetParent(gameObject.transform);
                    rootMed.transform.localPosition = new Vector3(-32, 18, 0);
                    rootMed.transform.localScale = Vector3.one;
                    gridCreator = rootMed.GetComponent<HexGrid>();
                    break;

                case BoardSettings.FieldSize.Large:
                    gameObject.transform.localScale = new Vector3(14, 14, 1f);
                    var rootLarge = Instantiate(Resources.Load("root_l")) as GameObject;
                    rootLarge.transform.SetParent(gameObject.transform);
                    rootLarge.transform.localPosition = new Vector3(-42, 25, 0);
                    rootLarge.transform.localScale = Vector3.one;
                    gridCreator = rootLarge.GetComponent<HexGrid>();
                    break;
            }
        }

        public void TestMethod()
        {
        }

        public void UpdateTheme()
        {
            foreach (var zone in zoneList)
            {
                zone.UpdateColorTheme();
            }
        }
        /// <summary>
        /// Uses the last HumanPlayer found in the array and returns 1 when there is none. Otherwise
        /// the result reduces to humanPower / maxPower. For example, powers of 4 for the human and
        /// 10 for the strongest give 0.4.
        /// </summary>
        public float GetPlayerSuccess()
        {
            int humanId = -1;
            for (int i = 0; i < player.Length; i++)
            {
                if (player[i] is HumanPlayer)
                {
                    humanId = player[i].Id;
                }
            }

            if (humanId == -1)
            {
                //has no human
                return 1;
            }

            float maxPower = 0;
            float humanPower = 0;
            for (int i = 0; i < playersInfo.Count; i++)
            {
                float power = Game.AI.AiHelper.PlayerPower(playersInfo[i]);
                if (playersInfo[i].Id == humanId)
                    humanPower = power;
                if (power > maxPower)
                {
                    maxPower = power;
                }
            }
            return 1 - (maxPower - humanPower) /maxPower;
        }
    }
}
