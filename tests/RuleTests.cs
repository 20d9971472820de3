using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Game.AI;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Assets.Scripts.Game.BoardSettings;

/// <summary>The rules that the game rests on.</summary>
public class RuleTests
{
    private static List<Zone> Zones(int[] owners, params (int, int)[] edges)
    {
        var dice = new GameObject("Dice").AddComponent<ObjectContainer>();
        Scenes.Set(dice, "entity", Engine.Prefab(() => new GameObject("Die")));
        Scenes.Set(dice, "entityArray", new List<GameObject>());
        var zones = owners.Select((owner, i) =>
        {
            var zone = new GameObject("Zone" + i).AddComponent<Zone>();
            zone.Init(owner, i, new List<GridItem>());
            zone.SetDiceContainerSource(dice);
            return zone;
        }).ToList();
        foreach (var (a, b) in edges)
        {
            zones[a].neigbours.Add(zones[b]);
            zones[b].neigbours.Add(zones[a]);
        }
        return zones;
    }

    [Fact]
    public void ZoneUtilsCountJoinAndBalance()
    {
        using var h = new Host();
        var z = Zones(new[] { 0, 0, 1, 0, 1, 0 }, (0, 1), (1, 2), (2, 3), (3, 4), (4, 5));
        Assert.Equal(2, ZoneUtils.CalcZoneEnemyCount(0, z));
        Assert.Equal(4, ZoneUtils.PotentialZoneChainCount(z[2], 0));
        Assert.Equal(3, ZoneUtils.PotentialZoneChainCount(z[4], 0));
        Assert.True(ZoneUtils.IsValidZoneMap(z));
        Assert.False(ZoneUtils.IsValidZoneMap(Zones(new[] { 0, 1, 0 }, (0, 1))));

        var lists = new List<List<Zone>> { z.Take(5).ToList(), new List<Zone> { z[5] }, new List<Zone>() };
        Assert.False(ZoneUtils.IsValidPlayerZones(lists));
        lists[2].Add(Zones(new[] { 2 })[0]);
        Assert.True(ZoneUtils.IsValidPlayerZones(lists));
        ZoneUtils.RecursiveBalanceZones(lists);
        Assert.Equal(new[] { 3, 2, 2 }, lists.Select(l => l.Count));
        Assert.Equal((z[4], 1, z[3], 2), (lists[1].Last(), z[4].OwnerId, lists[2].Last(), z[3].OwnerId));
    }

    [Fact]
    public void ZoneKeepsAtMostEightDice()
    {
        using var h = new Host();
        var zone = Zones(new[] { 0 })[0];
        Assert.Equal(2, zone.AddPoints(10));
        Assert.Equal(8, zone.PointsValue);
        zone.RemovePoints(3);
        Assert.Equal(5, zone.PointsValue);
        zone.SetPoints(2);
        Assert.Equal(2, zone.transform.childCount);
    }

    [Fact]
    public void ChangeOwnerMovesTheZoneBetweenPlayers()
    {
        using var h = new Host();
        h.Play("SizeSmall", "Players2");
        var zone = h.Human.playerInfo.zones[0];
        zone.ChangeOwner(h.Ai, 3);
        Assert.DoesNotContain(zone, h.Human.playerInfo.zones);
        Assert.Contains(zone, h.Ai.playerInfo.zones);
        Assert.Equal((h.Ai.Id, 3), (zone.OwnerId, zone.PointsValue));
        Assert.All(zone.GetComponentsInChildren<GridItem>(), c => Assert.Equal(h.Ai.Id, c.colorIndex));
    }

    [Fact]
    public void PlayerInfoCountsTheLargestGroup()
    {
        using var h = new Host();
        var z = Zones(new[] { 0, 0, 0, 1, 0 }, (0, 1), (1, 2), (2, 3), (3, 4), (0, 2));
        z[0].AddPoints(8);
        z[1].AddPoints(2);
        z[2].AddPoints(1);
        z[4].AddPoints(3);
        var info = new PlayerInfo();
        info.Init(0, new List<Zone> { z[0], z[1], z[2], z[4] });
        info.UpdateZoneChainCount();
        Assert.Equal((3, 14, 3 * 8 - 14), (info.ZoneChainCount, info.TotalDices, info.DicesTillMax));
        Assert.Equal(new[] { z[1], z[2], z[4] }, info.GetZonesForPoints());
    }

    [Fact]
    public void BoardConfigPlacesTheHuman()
    {
        var config = new BoardConfig(4, new List<int> { 3, 5 }, AiDifficulty.Medium, FieldSize.Small, 2);
        Assert.Equal(new[] { 0, 1 }, config.playerSettings.Where(s => s.owner == PlayerType.Human).Select(s => s.PlayerId).OrderBy(i => i));
        Assert.All(config.playerSettings.Where(s => s.owner == PlayerType.Ai), s => Assert.True(s.PlayerId >= 2 && s.difficulty == AiDifficulty.Medium));
        Assert.Equal(PlayerType.Human, config.playerSettings[2].owner);
        config = new BoardConfig(3, new List<int> { 0 }, AiDifficulty.Easy, FieldSize.Small, 10);
        Assert.Equal(PlayerType.Human, config.playerSettings[2].owner);
    }

    [Fact]
    public void FightGoesToTheHigherSumAndATieToTheDefender()
    {
        using var h = new Host();
        h.Play("SizeSmall", "Players2");
        var fight = Engine.Find<FightResolver>();
        var attacker = Host.Get<SpinBar>(fight, "attackerBar");
        var defender = Host.Get<SpinBar>(fight, "defenderBar");
        var results = new List<bool>();
        foreach (var (first, a, d) in new[] { (attacker, 9, 8), (attacker, 8, 8), (defender, 8, 8), (defender, 7, 8), (defender, 9, 8) })
        {
            Scenes.Set(fight, "resultCallback", (System.Action<bool>)results.Add);
            Scenes.Set(fight, "anySpinResultObtained", false);
            var second = first == attacker ? defender : attacker;
            first.SpinTotalResult(first == attacker ? a : d);
            second.SpinTotalResult(first == attacker ? d : a);
        }
        Assert.Equal(new[] { true, false, false, false, true }, results);
    }

    [Fact]
    public void ZoneClicksSelectOnlyWhatCanAttack()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2", "RandomPosition");
        var enemy = h.Ai.playerInfo.zones[0];
        h.Deal((z, i) => z == enemy ? (h.Ai, 3) : (h.Human, i % 2 + 1));
        var one = board.zoneList.First(z => z.PointsValue == 1);
        board.OnZoneClick(one);
        Assert.Null(Host.Get<Zone>(board, "selectedZone"));
        var two = board.zoneList.First(z => z.PointsValue == 2 && z.neigbours.Any(n => n.Owner == h.Human));
        board.OnZoneClick(two);
        Assert.Same(two, Host.Get<Zone>(board, "selectedZone"));
        board.OnZoneClick(two.neigbours.First(n => n.Owner == h.Human));
        Assert.Null(Host.Get<Zone>(board, "selectedZone"));
        Assert.DoesNotContain("diceRoll", h.Out.ToString());
    }

    [Fact]
    public void PlayersWhoAreOutAreSkipped()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players3", "RandomPosition");
        board.player[1].Defeated = true;
        int turns = Gameboard.TurnCount;
        h.Press("EndTurn");
        Assert.Equal((0, turns + 2), (board.playerIndex, Gameboard.TurnCount));
    }

    [Fact]
    public void SuccessAndPauseFaces()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2");
        var ai = h.Ai.playerInfo.zones[0];
        h.Deal((z, i) => z == ai ? (h.Ai, 1) : (h.Human, 4));
        Assert.Equal(1f, board.GetPlayerSuccess());
        h.Deal((z, i) => z == ai ? (h.Human, 1) : (h.Ai, 4));
        Assert.InRange(board.GetPlayerSuccess(), 0f, 0.2f);

        var face = Engine.Find<PauseMenu>();
        var image = Host.Get<Image>(face, "faceImage");
        var names = new[] { 0.9f, 0.75f, 0.55f, 0.54f }.Select(s => { face.SetFace(s); return image.sprite.name; });
        Assert.Equal(new[] { "face_mood1", "face_mood2", "face_mood3", "face_mood4" }, names);
    }

    [Fact]
    public void AiGivesUpOnlyWhenWeakForThreeTurnsAndAllowed()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2");
        var keep = h.Ai.playerInfo.zones[0];
        h.Deal((z, i) => z == keep ? (h.Ai, 1) : (h.Human, 8));
        var ai = new HardAi();
        ai.Init(board.playersInfo, h.Ai.Id, AiType.Balanced);
        Assert.False(ai.WantToGiveUp());
        GeneralSettings.AiGiveUpEnabled = true;
        Assert.Equal(new[] { false, false, true }, new[] { ai.WantToGiveUp(), ai.WantToGiveUp(), ai.WantToGiveUp() });
        h.Deal((z, i) => (i % 2 == 0 ? h.Ai : h.Human, 8));
        Assert.False(ai.WantToGiveUp());
    }

    [Fact]
    public void BalancedControllerSwitchesInADuel()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2");
        var mine = h.Ai.playerInfo.zones.Take(2).ToList();
        h.Deal((z, i) => mine.Contains(z) ? (h.Ai, 8) : (h.Human, 1));
        var controller = new BalancedController(board.playersInfo, h.Ai.Id);
        controller.OnStartTurn();
        Assert.IsType<AgressiveAiBehaviour>(Host.Get<AiStrategy>(controller, "strategy"));

        h.Deal((z, i) => i < 4 ? (h.Human, 8) : (h.Ai, 1));
        controller.OnStartTurn();
        Assert.IsType<DefensiveAiBehaviour>(Host.Get<AiStrategy>(controller, "strategy"));
    }

    [Fact]
    public void StrategySpendsItsValueBudget()
    {
        using var h = new Host();
        h.Play("SizeSmall", "Players2");
        typeof(Gameboard).GetProperty("TurnCount").GetSetMethod(true).Invoke(null, new object[] { 5 });
        var strategy = new AgressiveAiBehaviour();
        var zones = Zones(new[] { 0, 1 });
        zones[0].AddPoints(2);
        zones[1].AddPoints(1);
        var move = new AiMove(zones[0], zones[1]);
        int Moves(float value)
        {
            strategy.ResetValueTurn();
            move.value = value;
            int n = 0;
            while (strategy.WantToMove(move, false)) n++;
            return n;
        }
        Assert.Equal((3, 7), (Moves(0f), Moves(0.9f)));
    }

    [Fact]
    public void AiHelperChances()
    {
        Assert.Equal(0.837963f, AiHelper.ChanceToWin(2, 1));
        Assert.Equal(0.471091f, AiHelper.ChanceToWin(8, 8));
        Assert.Equal(0f, AiHelper.GetPotentialZoneChainValue(1));
        Assert.Equal(1.8f, AiHelper.GetPotentialZoneChainValue(2), 4);
        Assert.Equal(3f, AiHelper.GetPotentialZoneChainValue(9));
    }

    [Fact]
    public void AnalyticsDictionaries()
    {
        using var h = new Host();
        var config = new BoardConfig(4, new List<int> { 0 }, AiDifficulty.Medium, FieldSize.Medium, 1);
        AnalyticsManager.GameStarted(config);
        AnalyticsManager.GameWon(config, 12.5f, 23);
        config.humanColors.Add(1);
        AnalyticsManager.GameStarted(config);
        AnalyticsManager.GameLost(config, 1f, 4);
        Assert.Equal(new[]
        {
            "analytics: GameStarted {player_count=4, level_type=Medium, size_and_count=Medium4, position=1, difficulty=Medium}",
            "analytics: GameWon {player_count=4, level_type=Medium, size_and_count=Medium4, position=1, difficulty=Medium, game_duration=12.5, rounds=5}",
            "analytics: OfflineMultiplayerStart {human_count=2}",
        }, h.Out.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries).Where(l => l.StartsWith("analytics")));
    }

    [Fact]
    public void MenuControllersLimitCountAndPosition()
    {
        using var h = new Host();
        h.Press("SizeLarge", "Players7", "SizeMedium");
        var show = h.Do("show");
        Assert.Contains("Players5[off] Players6[on] Players7[off](disabled)", show);
        h.Press("Players4", "RandomPosition");
        h.Do("slide", "Position", "4");
        h.Press("Players2");
        Assert.Equal(1, Engine.Find<PlayerPositionController>().GetPlayerPosition());
        h.Press("RandomPosition");
        Assert.Equal(-2, Engine.Find<PlayerPositionController>().GetPlayerPosition());
    }

    [Fact]
    public void PopupManagersQueueTheNextPopup()
    {
        using var h = new Host();
        h.Press("Settings", "Promo");
        Assert.True(h.IsOpen("SettingsPopup") && !h.IsOpen("PromoPopup"));
        h.Press("SettingsClose");
        Assert.True(h.IsOpen("PromoPopup"));

        h.Play("SizeSmall", "Players2");
        h.Press("Pause", "SettingsOpen");
        Assert.True(h.IsOpen("SettingsPopup") && !h.IsOpen("PauseMenu"));
        h.Press("SettingsClose");
        Assert.True(h.IsOpen("PauseMenu") && !h.IsOpen("SettingsPopup"));
    }

    [Fact]
    public void AGameThatIsOverIsNotSaved()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2");
        h.Do("pause");
        Scenes.Set(board, "<IsGameOver>k__BackingField", true);
        h.Do("pause");
        Assert.Null(SaveManager.GetLastSave());
    }

    [Fact]
    public void HumansGetTheirChosenColours()
    {
        using var h = new Host();
        var original = ColorTheme.Instance.Theme.playerColors.ToArray();
        ColorTheme.Instance.ReOrderColors(new List<int> { 3, 1 });
        Assert.Equal(new[] { 3, 1, 0, 2, 4, 5, 6 }.Select(i => original[i]), ColorTheme.Instance.Theme.playerColors);
    }
}
