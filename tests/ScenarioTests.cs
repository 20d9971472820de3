/*
 * Scenario tests drive the game through its menu, game and popup scenes as the Host builds them,
 * one feature per test. Each test opens a Host in a using block so that state set up for one
 * scenario is disposed before the next. Most tests press named UI objects, then step or run the
 * Engine until queued work settles, and finally assert on board state, scene objects or the text
 * the Host captures in Out and Err. Several tests call h.Deal to hand out zones and dice directly,
 * so that an attack, a loss or a win follows from a known layout instead of a random one.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Assets.Scripts.Game.BoardSettings;

/// <summary>One test a feature, played through the scenes as the host builds them.</summary>
public class ScenarioTests
{
    /// <summary>
    /// Reduces a board to a single comparable string so that a saved and a restored game can be
    /// checked with one equality.
    /// </summary>
    private static string Snapshot(Gameboard board)
    {
        // Each zone is written as id:owner:dice, and each player as id:unused points, then the
        // index of the player whose turn it is follows, for example "0:1:3 1:0:5 | 0:0 1:5 | 0".
        return string.Join(" ", board.zoneList.Select(z => z.Id + ":" + z.OwnerId + ":" + z.PointsValue))
            + " | " + string.Join(" ", board.player.Select(p => p.Id + ":" + p.playerInfo.UnusedPoints)) + " | " + board.playerIndex;
    }

    [Fact]
    public void StartOpensTheMenu()
    {
        using var h = new Host();
        // The Host is expected to start in the menu scene with a MenuScreen component present.
        Assert.Equal("menu", Engine.CurrentScene);
        Assert.NotNull(Engine.Find<MenuScreen>());
    }

    [Fact]
    public void MenuSetsUpTheGame()
    {
        using var h = new Host();
        // Choosing Players7 and then SizeSmall must clamp the player count, because the next two
        // lines expect Players4 to be selected and Players5 to be locked on the small board.
        h.Press("SizeLarge", "Players7", "SizeSmall");
        Assert.Contains("Players4[on]", h.Do("show"));
        Assert.Equal("Players5 is not interactable", h.Do("press", "Players5"));
        // The theme colours are copied here, before any setting changes, so the icon colour can be
        // checked against the third entry later.
        var colors = ColorTheme.Instance.Theme.playerColors.ToArray();

        h.Press("SizeLarge", "Players5", "DifficultyEasy", "RandomPosition", "Color3");
        h.Do("slide", "Position", "2");
        h.Press("Play");

        var config = BoardSettings.boardConfig;
        Assert.Equal(("game", 5, FieldSize.Large), (Engine.CurrentScene, config.PlayerCount, config.fieldSize));
        // The expected human colour indices are 0 and 2, and the icon of player 1 is checked
        // against theme colour 2 below.
        Assert.Equal(new[] { 0, 2 }, config.humanColors);
        Assert.All(config.playerSettings, s => Assert.Equal(AiDifficulty.Easy, s.difficulty));
        Assert.Equal(PlayerType.Human, config.playerSettings[1].owner);
        var second = h.Board.player.First(p => p.Id == 1);
        Assert.IsType<HumanPlayer>(second);
        Assert.Equal(colors[2], Host.Get<Image>(second, "playerIcon").color);
    }

    [Fact]
    public void ContinueRestoresTheSavedGame()
    {
        using var h = new Host();
        // With no save present, Continue has to be locked.
        Assert.Equal("Continue is not interactable", h.Do("press", "Continue"));
        h.Play("SizeSmall", "Players3");
        // Sets a distinctive reserve value, so the snapshot comparison proves that unused points
        // survive a save and a load.
        h.Human.playerInfo.UnusedPoints = 5;
        var before = Snapshot(h.Board);
        // Leaving through Pause and Exit is what writes the save that Continue reads back.
        h.Press("Pause", "Exit");
        Assert.Equal("menu", Engine.CurrentScene);

        h.Press("Continue");
        Assert.Equal("game", Engine.CurrentScene);
        Assert.Equal(before, Snapshot(h.Board));
        // A restored game is expected to report the SaveLoad analytics event.
        Assert.Contains("analytics: SaveLoad", h.Out.ToString());
    }

    [Fact]
    public void NewBoardIsDealtAndTheFirstPlayerPlays()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players4", "RandomPosition");
        // The dealt map has to pass the same validity check the game itself uses.
        Assert.True(ZoneUtils.IsValidZoneMap(board.zoneList));
        var counts = board.player.Select(p => p.ZoneCount).ToList();
        // Zones are shared out as evenly as possible: every player gets at least one, and no two
        // players differ by more than one, e.g. 7, 7, 6, 6.
        Assert.True(counts.Min() > 0 && counts.Max() - counts.Min() <= 1);
        // Every zone starts with between 1 and 8 dice.
        Assert.All(board.zoneList, z => Assert.InRange(z.PointsValue, 1, 8));
        foreach (var p in board.player)
            Assert.Equal(System.Math.Max(p.ZoneCount, board.zoneList.Count / 4 * 3), p.playerInfo.TotalDices);
        Assert.Equal(0, board.playerIndex);
        Assert.True(h.Object("EndTurn").GetComponent<Button>().interactable);
    }

    [Fact]
    public void InvalidMapReloadsTheScene()
    {
        using var h = new Host();
        // Replaces the small-board prefab with a 3 by 3 grid, so map creation keeps failing and
        // the scene keeps reloading.
        Engine.RegisterPrefab("root_s", () => Scenes.BuildGrid(3, 3));
        h.Press("SizeSmall");
        Engine.Find<MenuScreen>().OnPlayClick();
        Engine.Run(3);
        Assert.Equal("game", Engine.CurrentScene);
        // A split into more than two parts means "Failed create" was logged at least twice, so the
        // reload did happen.
        Assert.True(h.Err.ToString().Split("Failed create").Length > 2);
    }

    [Fact]
    public void HumanAttacksANeighbour()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2", "RandomPosition");
        var human = h.Human;
        // Needs a human zone with more than one die and an enemy neighbour, since an attack is
        // only possible from such a zone.
        var from = board.zoneList.First(z => z.Owner == human && z.PointsValue > 1 && z.neigbours.Any(n => n.Owner != human));
        var to = from.neigbours.First(n => n.Owner != human);
        var fight = Engine.Find<FightResolver>();
        int attack = 0, defence = 0;
        // These handlers capture the dice sums that each spin bar reports once the fight is
        // resolved.
        Host.Get<SpinBar>(fight, "attackerBar").SpinTotalResult += s => attack = s;
        Host.Get<SpinBar>(fight, "defenderBar").SpinTotalResult += s => defence = s;
        int fromDice = from.PointsValue, toDice = to.PointsValue;

        h.Do("click", from.Id.ToString());
        // A second click on the zone already selected clears the selection.
        h.Do("click", from.Id.ToString());
        Assert.Null(Host.Get<Zone>(board, "selectedZone"));
        h.Do("click", from.Id.ToString());
        // Touching a cell of the target zone starts the fight; from then on, clicks are expected
        // to be refused until it ends.
        to.GetComponentsInChildren<GridItem>()[0].Touch();
        Assert.Equal("click on zone " + from.Id + " blocked", h.Do("click", from.Id.ToString()));

        // Each die shows at least 1, so each sum is at least the number of dice thrown.
        Assert.True(attack >= fromDice && defence >= toDice);
        Assert.Equal("", h.Object("AttackerBarSum").GetComponent<Text>().text);
        // Win or lose, the attacking zone keeps a single die.
        Assert.Equal(1, from.PointsValue);
        // A tie goes to the defender, because only a strictly larger attack sum takes the zone,
        // which then holds the attacker's dice minus one.
        if (attack > defence)
            Assert.Equal((human, fromDice - 1), (to.Owner, to.PointsValue));
        else
            Assert.Equal((false, toDice), (to.Owner == human, to.PointsValue));

        Engine.Find<GameScreen>().OnPlayerEndTurnClick();
        Engine.Step();
        // After the human ends the turn, the AI is playing, so clicks stay blocked.
        Assert.Equal("click on zone " + from.Id + " blocked", h.Do("click", from.Id.ToString()));
    }

    [Fact]
    public void EndTurnSpreadsBonusDiceAndKeepsTheReserve()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2", "Color2");
        int index = board.playerIndex;
        var info = board.player[index].playerInfo;
        info.UpdateZoneChainCount();
        // room is the free space left across the player's zones, because no zone holds more than 8
        // dice.
        int before = info.TotalDices, bonus = info.ZoneChainCount + 100, room = info.zones.Sum(z => 8 - z.PointsValue);
        info.UnusedPoints = 100;

        Engine.Find<GameScreen>().OnPlayerEndTurnClick();
        Engine.Step();
        Assert.NotEqual("", h.Object("BonusCount").GetComponent<Text>().text);
        Engine.RunUntilIdle();

        // The bonus is chain count plus the reserve of 100, capped by the room available: with a
        // chain of 3 and 10 free slots, 103 is the bonus and 10 dice are placed.
        int added = System.Math.Min(bonus, room);
        Assert.Equal(before + added, info.TotalDices);
        // The rest of the bonus goes back into the reserve, up to 20: 103 − 10 = 93, which is
        // capped to 20.
        Assert.Equal(System.Math.Min(bonus - added, 20), info.UnusedPoints);
        Assert.Equal("", h.Object("BonusCount").GetComponent<Text>().text);
        // With two players, 1 − index flips the turn between 0 and 1.
        Assert.Equal(1 - index, board.playerIndex);
    }

    [Theory]
    [InlineData(AiDifficulty.Easy)]
    [InlineData(AiDifficulty.Medium)]
    [InlineData(AiDifficulty.Hard)]
    public void AisAttackAndEndTheirTurns(AiDifficulty difficulty)
    {
        using var h = new Host();
        BoardSettings.boardConfig = new BoardConfig(4, new List<int> { 0 }, difficulty, FieldSize.Small, 0);
        // Cycles the AI types by PlayerId modulo 3, so a single game mixes three types.
        foreach (var s in BoardSettings.boardConfig.playerSettings) s.type = (AiType)(s.PlayerId % 3);
        Engine.Load("game");
        Engine.RunUntilIdle();
        int turns = Gameboard.TurnCount;

        h.Press("EndTurn");
        // A single End Turn press is expected to advance the turn counter by four, once for each
        // player, with control back at the human.
        Assert.Equal(turns + 4, Gameboard.TurnCount);
        Assert.Equal(0, h.Board.playerIndex);
        Assert.Contains("sound: diceRoll", h.Out.ToString());
    }

    [Fact]
    public void MediumAiAttacksOnFromTheZoneItTook()
    {
        using var h = new Host();
        BoardSettings.boardConfig = new BoardConfig(2, new List<int> { 0 }, AiDifficulty.Medium, FieldSize.Small, 1);
        Engine.Load("game");
        Engine.Run(1);
        // Finds a zone x that has a neighbour with a further neighbour not touching x, so that
        // there is a path two zones deep away from x.
        var x = h.Board.zoneList.First(z => z.neigbours.Any(y => y.neigbours.Any(n => n != z && !z.IsNeigbour(n))));
        var taken = x.neigbours.First(y => y.neigbours.Any(n => n != x && !x.IsNeigbour(n)));
        // The AI holds x with 7 dice; the taken zone, and the zones past it that do not touch x,
        // hold 1 die each, and every other zone holds 8, so only a chain of attacks through taken
        // can add zones.
        h.Deal((z, i) => z == x ? (h.Ai, 7) : (h.Human, z == taken || taken.IsNeigbour(z) && !x.IsNeigbour(z) ? 1 : 8));

        Engine.RunUntilIdle();
        // More than two zones means the AI captured taken and then attacked again from it.
        Assert.True(h.Ai.ZoneCount > 2);
    }

    [Fact]
    public void BalancedAiInTheLeadTurnsDefensive()
    {
        using var h = new Host();
        BoardSettings.boardConfig = new BoardConfig(3, new List<int> { 0 }, AiDifficulty.Hard, FieldSize.Small, 2);
        foreach (var s in BoardSettings.boardConfig.playerSettings) s.type = AiType.Balanced;
        Engine.Load("game");
        Engine.Run(1);
        var players = h.Board.player;
        // Zones 0 to 3 go two each to players 1 and 2 (i / 2 gives 0, 0, 1, 1) with a single die,
        // and player 0 gets every other zone with 4 dice, which puts it clearly in the lead.
        h.Deal((z, i) => i < 4 ? (players[1 + i / 2], 1) : (players[0], 4));

        Engine.Run(1.6f);
        // The AI debug text is expected to show the dominating state after 1.6 of run time.
        Assert.Contains("dominating", h.Object("DebugText").GetComponent<Text>().text);
    }

    [Fact]
    public void AiGivesUpAfterThreeWeakTurns()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2", "RandomPosition");
        // Turns on the AI give-up setting in the middle of the game, through the pause menu.
        h.Press("Pause", "SettingsOpen", "AiGiveUp", "SettingsClose", "Resume");
        var ai = h.Ai;
        var keep = ai.playerInfo.zones[0];
        // The AI keeps one zone with a single die, while the human holds everything else with 8.
        h.Deal((z, i) => z == keep ? (ai, 1) : (h.Human, 8));

        h.Press("EndTurn", "EndTurn");
        Assert.Equal(1, ai.ZoneCount);
        h.Press("EndTurn");
        // On the third End Turn the AI gives up, and all of its zones pass to the human.
        Assert.Equal((0, board.zoneList.Count), (ai.ZoneCount, h.Human.ZoneCount));
        Assert.True(h.IsOpen("WinPopup"));
    }

    [Fact]
    public void WinningShowsThePopupAndTheInterstitial()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2", "RandomPosition");
        var last = h.Ai.playerInfo.zones[0];
        h.Deal((z, i) => z == last ? (h.Ai, 1) : (h.Human, 8));
        h.Do("pause");
        Assert.NotNull(SaveManager.GetLastSave());

        // Selects a human neighbour of the last AI zone, then attacks that zone; 8 dice against 1
        // is expected to win here.
        h.Do("click", last.neigbours[0].Id.ToString());
        h.Do("click", last.Id.ToString());
        Assert.True(h.IsOpen("WinPopup"));
        Assert.Null(SaveManager.GetLastSave());
        var output = h.Out.ToString();
        Assert.Contains("sound: victory", output);
        Assert.Contains("analytics: GameWon", output);
        Assert.Contains("ad: interstitial", output);
    }

    [Fact]
    public void LosingShowsTheLosePopup()
    {
        using var h = new Host();
        h.Play("SizeSmall", "Players2", "RandomPosition");
        var mine = h.Human.playerInfo.zones[0];
        // Leaves the human one zone with 1 die, surrounded by 8-die AI zones.
        h.Deal((z, i) => z == mine ? (h.Human, 1) : (h.Ai, 8));
        h.Do("pause");

        h.Press("EndTurn");
        Assert.True(h.Human.Defeated);
        Assert.True(h.IsOpen("LosePopup"));
        // A lost game also deletes the save.
        Assert.Null(SaveManager.GetLastSave());
        Assert.Contains("analytics: GameLost", h.Out.ToString());
    }

    [Fact]
    public void AHumanOutLeavesTheOtherPlaying()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players3", "Color2", "RandomPosition");
        var first = board.player[0];
        var other = board.player.First(p => p is HumanPlayer && p != first);
        var mine = first.playerInfo.zones[0];
        // The first human keeps a single weak zone, with AI zones of 8 dice around it, and the
        // second human holds everything else, so only the first one can be knocked out.
        h.Deal((z, i) => z == mine ? (first, 1) : mine.IsNeigbour(z) ? (h.Ai, 8) : (other, 8));

        // Ends turns until the first human is beaten, giving up after six presses.
        for (int i = 0; i < 6 && !first.Defeated; i++) h.Press("EndTurn");
        Assert.True(first.Defeated);
        // While another human is still playing, neither the lose popup nor game over is expected.
        Assert.False(h.IsOpen("LosePopup") || board.IsGameOver);
        Assert.Contains("sound: gameover", h.Out.ToString());
        Assert.Same(other, board.player[board.playerIndex]);
    }

    [Fact]
    public void PauseHoldsTheTurnUntilResume()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2", "RandomPosition");
        int turns = Gameboard.TurnCount;
        h.Press("Pause");
        Assert.True(h.IsOpen("PauseMenu"));
        float success = board.GetPlayerSuccess();
        var face = Host.Get<Image>(Engine.Find<PauseMenu>(), "faceImage").sprite.name;
        // The pause face follows the success thresholds 0.9, 0.75 and 0.55; for example, 0.8 gives
        // face_mood2.
        Assert.Equal(success >= 0.9f ? "face_mood1" : success >= 0.75f ? "face_mood2" : success >= 0.55f ? "face_mood3" : "face_mood4", face);

        h.Press("EndTurn");
        // Ending the turn while paused counts the turn, but the board stays on player 0.
        Assert.Equal((0, turns + 1), (board.playerIndex, Gameboard.TurnCount));
        h.Press("Resume");
        // The AI turn is only played after Resume, adding a second turn and bringing control back
        // to the human.
        Assert.Equal((0, turns + 2), (board.playerIndex, Gameboard.TurnCount));
    }

    [Fact]
    public void RestartReshufflesAndReloads()
    {
        using var h = new Host();
        var board = h.Play("Players6");
        var order = string.Join(",", BoardSettings.boardConfig.playerSettings.Select(s => s.PlayerId));
        h.Do("pause");
        h.Press("Pause", "Restart");
        Assert.NotSame(board, h.Board);
        // Restart is expected to reshuffle the seat order of the six players.
        Assert.NotEqual(order, string.Join(",", BoardSettings.boardConfig.playerSettings.Select(s => s.PlayerId)));
        Assert.Null(SaveManager.GetLastSave());
        var output = h.Out.ToString();
        Assert.Contains("analytics: GbRestart", output);
        Assert.Contains("ad: interstitial", output);
    }

    [Fact]
    public void ApplicationPauseSavesTheGame()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players3");
        h.Do("pause");
        var save = SaveManager.GetLastSave();
        // Every zone in the save has to match the board on id, owner and dice count, in the same
        // order.
        Assert.Equal(board.zoneList.Select(z => (z.Id, z.OwnerId, z.PointsValue)), save.zoneInfos.Select(z => (z.id, z.owner, z.points)));
        Assert.Equal((board.playerIndex, Gameboard.TurnCount, BoardSettings.boardConfig.rndSeed), (save.turnIndex, save.turnCount, save.boardConfig.rndSeed));
    }

    [Fact]
    public void HelpPagesOpenAndClose()
    {
        using var h = new Host();
        h.Press("HelpOpen", "HelpNext", "HelpNext");
        // Two presses of Next move from the first help page to the third.
        Assert.True(h.IsOpen("HelpPage3"));
        h.Press("HelpNext");
        // After one more press of Next, HelpBack is expected to be closed.
        Assert.False(h.IsOpen("HelpBack"));

        h.Play("SizeSmall", "Players2", "RandomPosition");
        Assert.True(h.IsOpen("HelpHintPanel"));
        h.Press("Pause", "Help");
        // Help from the pause menu replaces the pause menu with the help popup, and HelpClose
        // brings the pause menu back.
        Assert.True(h.IsOpen("HelpPopup") && !h.IsOpen("PauseMenu"));
        h.Press("HelpNext");
        Assert.True(h.IsOpen("HelpStep2") && !h.IsOpen("HelpStep1"));
        h.Press("HelpClose");
        Assert.True(h.IsOpen("PauseMenu"));
        h.Press("Resume", "BoardHelp");
        Assert.True(h.IsOpen("HelpPopup") && h.IsOpen("HelpStep1"));
        h.Press("HelpClose");
        Assert.Contains("analytics: GbHelpClick", h.Out.ToString());
        Engine.Find<GameScreen>().OnPlayerEndTurnClick();
        Engine.Step();
        // The hint panel is gone once the turn has been ended.
        Assert.False(h.IsOpen("HelpHintPanel"));
    }

    [Fact]
    public void SettingsChangeTheThemeAndTheGiveUpSwitch()
    {
        using var h = new Host();
        h.Press("Settings", "Theme2", "AiGiveUp", "Feedback", "SettingsClose");
        Assert.Equal((1, true), (GeneralSettings.ColorThemeIndex, GeneralSettings.AiGiveUpEnabled));
        // The theme index and the give-up switch are both stored in PlayerPrefs as 1.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("colorThemeIndex"), PlayerPrefs.GetInt("aiGiveUp")));
        Assert.Contains("mail to support@mail.example", h.Out.ToString());

        var board = h.Play("SizeSmall", "Players2");
        var zone = board.zoneList[0];
        var cell = zone.GetComponentsInChildren<GridItem>()[0];
        // Cell vertex colours follow the owner's colour in the active theme.
        Assert.Equal(ColorTheme.Instance.Theme.playerColors[zone.OwnerId], cell.mesh.colors[0]);
        var dark = cell.mesh.colors[0];
        h.Press("Pause", "SettingsOpen", "Theme1");
        // Switching the theme during play recolours cells that already exist.
        Assert.Equal(ColorTheme.Instance.Theme.playerColors[zone.OwnerId], cell.mesh.colors[0]);
        Assert.NotEqual(dark, cell.mesh.colors[0]);
    }

    [Fact]
    public void ShareAndRate()
    {
        using var h = new Host();
        h.Play("SizeSmall", "Players2");
        h.Press("Pause", "Share", "Rate");
        var output = h.Out.ToString();
        Assert.Contains("share: https://play.google.com/store/apps/details?id=com.example.hexdice", output);
        Assert.Contains("open url: market://details?id=com.example.hexdice", output);
        Assert.Contains("analytics: GbRateClick", output);
    }

    [Fact]
    public void NoAdsPurchase()
    {
        using var h = new Host();
        h.Press("NoAds", "Restore");
        Assert.Contains("analytics: InAppFail_NoAdsInApp", h.Out.ToString());
        // On this platform restoring purchases fails, and the failure goes to the error log.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", h.Err.ToString());
        Assert.False(GeneralSettings.AdsDisabled);

        // A purchase event is built by hand for the NoAds product, as the store would send it.
        var paid = new Product { definition = new ProductDefinition { id = InAppPurchases.NoAdsInApp } };
        InAppPurchases.Instance.ProcessPurchase(new PurchaseEventArgs(paid));
        Assert.True(h.IsOpen("InAppSuccessPopup"));
        // A successful NoAds purchase stops interstitials.
        Assert.False(AdsManager.Instance.HasInterstitial());
        // Even after -1 is written into the static adsDisabled field, the property must still
        // report ads as disabled.
        Host.Static(typeof(GeneralSettings), "adsDisabled", -1);
        Assert.True(GeneralSettings.AdsDisabled);
    }

    [Fact]
    public void InterstitialAfterRestartUnlessAdsAreOff()
    {
        using var h = new Host();
        h.Play("SizeSmall", "Players2");
        h.Press("Pause", "Restart");
        Assert.Contains("ad: interstitial", h.Out.ToString());

        GeneralSettings.AdsDisabled = true;
        // Clears the captured output, so the next assertion only sees what the second restart
        // prints.
        h.Out.GetStringBuilder().Clear();
        h.Press("Pause", "Restart");
        Assert.DoesNotContain("ad:", h.Out.ToString());
    }

    [Fact]
    public void GameStartSendsItsAnalytics()
    {
        using var h = new Host();
        h.Play("SizeSmall", "Players3", "DifficultyEasy", "RandomPosition");
        // The start event carries player count, level size, a size-and-count key, the seat
        // position and the difficulty.
        Assert.Contains("analytics: GameStarted {player_count=3, level_type=Small, size_and_count=Small3, position=0, difficulty=Easy}", h.Out.ToString());
    }

    [Fact]
    public void ScenesChangeBehindFades()
    {
        using var h = new Host();
        var loader = Engine.Find<SceneLoader>();
        var fade = loader.GetComponent<CanvasGroup>();
        Assert.Equal((false, 0f), (loader.IsAnimating, fade.alpha));
        Engine.Find<MenuScreen>().OnPlayClick();
        Engine.Step();
        // One step into the transition leaves the fade partly opaque.
        Assert.True(loader.IsAnimating && fade.alpha > 0 && fade.alpha < 1);
        while (Engine.CurrentScene == "menu") Engine.Step();

        // The game scene brings its own loader, so it is looked up again.
        loader = Engine.Find<SceneLoader>();
        Engine.Run(0.5f);
        Assert.True(loader.IsAnimating);
        Engine.RunUntilIdle();
        // Once idle, the loader has stopped and the fade is fully transparent.
        Assert.Equal((false, 0f), (loader.IsAnimating, loader.GetComponent<CanvasGroup>().alpha));

        var instant = Engine.Prefab(() => new GameObject("StartLoader", typeof(SceneLoadAnimation), typeof(SceneLoader)));
        // Sets the loader's loadingAnimation field to this object's own animation component.
        Scenes.Set(instant.GetComponent<SceneLoader>(), "loadingAnimation", instant.GetComponent<SceneLoadAnimation>());
        Object.Instantiate(instant).GetComponent<SceneLoader>().LoadScene(SceneLoader.menu);
        Engine.Step();
        // A loader built this way is expected to change scene after a single step.
        Assert.Equal("menu", Engine.CurrentScene);
    }

    [Fact]
    public void AiDebugLogCyclesThreeLevels()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players3");
        var panels = h.Object("DebugPanels");
        // Three debug panels exist, and pressing Log moves through hidden, panels only, and panels
        // with body, then back to hidden.
        Assert.Equal(3, panels.transform.childCount);
        Assert.False(panels.activeSelf || h.IsOpen("DebugBody"));
        h.Press("Log");
        Assert.True(panels.activeSelf && !h.IsOpen("DebugBody"));
        h.Press("Log");
        Assert.True(h.IsOpen("DebugBody"));
        // The expanded body shows the turn log.
        Assert.Contains("turn:", h.Object("DebugText").GetComponent<Text>().text);
        h.Press("Log");
        Assert.False(panels.activeSelf || h.IsOpen("DebugBody"));
    }

    [Fact]
    public void SpritesFitTheirBoxes()
    {
        using var h = new Host();
        var board = h.Play("SizeSmall", "Players2");
        var background = h.Object("Background");
        // The background sprite is scaled to 32 by 18 and centred at x = 0.
        Assert.Equal((32f, 18f), (background.GetComponent<tk2dSprite>().scale.x, background.GetComponent<tk2dSprite>().scale.y));
        Assert.Equal(0f, background.transform.position.x);
        var die = board.zoneList[0].GetComponentsInChildren<tk2dSprite>()[0];
        // The die scale is 1.6 divided by the 1920 / 1080 aspect ratio, which gives 0.9, compared
        // to four decimal places.
        Assert.Equal(1.6f / (1920f / 1080f), die.scale.x, 4);
    }

    [Fact]
    public void TestInputCreatesItsControlAndLogsClicks()
    {
        using var h = new Host();
        var input = new GameObject("Tester").AddComponent<TestInput>();
        input.control = Engine.Prefab(() => new GameObject("Control"));
        // The control prefab is expected to be created exactly once after a step.
        Engine.Step();
        Assert.Single(Engine.Objects, o => o.name == "Control");
        input.OnPointerClick(null);
        // A click writes clickTester to the error log.
        Assert.Contains("clickTester", h.Err.ToString());
    }

    [Fact]
    public void SettingsAreStored()
    {
        using var h = new Host();
        GeneralSettings.ColorThemeIndex = 1;
        GeneralSettings.AiGiveUpEnabled = true;
        GeneralSettings.AdsDisabled = true;
        // Deletes the adsKey preference before the static fields are overwritten.
        PlayerPrefs.DeleteKey("adsKey");
        foreach (var name in new[] { "colorThemeIndex", "aiGiveUpEnabled", "adsDisabled" })
            Host.Static(typeof(GeneralSettings), name, -1);
        Assert.Equal((1, true, true), (GeneralSettings.ColorThemeIndex, GeneralSettings.AiGiveUpEnabled, GeneralSettings.AdsDisabled));
    }
}
