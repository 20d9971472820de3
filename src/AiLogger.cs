/*
 * Unity debug panel reached through a static instance that Awake sets. Init builds one info panel
 * per player and shows the static win counters. AddMessage puts text at the top of the body log.
 * UpdatePlayerInfos only raises a flag, so the panels refresh once in LateUpdate. AddCurrentMoves
 * keeps running move-value averages in static fields shared by every logger. OnLogClick steps a
 * static log level that shows or hides the panels and the body.
 */
using System;
using Assets.Scripts.Game.AI;
using Assets.Scripts.Game;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class AiLogger : MonoBehaviour {
    public readonly bool DebugAi = BuildConfig.DebugAi;
    public bool DebugAiManualMove {
        get {
            return BuildConfig.DebugAiMoves;
        }
    }

    public static int dWin = 0;
    public static int aWin = 0;
    public static int bWin = 0;
    private static AiLogger instance;
    public static AiLogger Instance {
        get {
            return instance;
        }
    }

    private string winStats = string.Empty;
    private List<DebugPlayerInfo> players = new List<DebugPlayerInfo>();
    /// <summary>
    /// Static, so the chosen level carries over to later logger instances. Clicking through it goes
    /// 0 (panels and body hidden), then 1 (player panels shown), then 2 (message body shown as
    /// well).
    /// </summary>
    private static int logState = 0;
    [SerializeField]
    private RectTransform content;
    private int playerCount = 0;

    public GameObject debugPlayerPrefab;
    [SerializeField]
    private Text header;
    [SerializeField]
    private GameObject bodyContainer;
    [SerializeField]
    private Text body;
    /// <summary>
    /// Set by UpdatePlayerInfos and cleared in LateUpdate, so any number of requests in one frame
    /// cause a single refresh.
    /// </summary>
    private bool updateHeader = false;

    public void Init(Player[] players) {
        playerCount = players.Length;

        for (int i = 0; i < playerCount; i++) {
            CreatePlayer(players[i]);
        }
        winStats = "d: " + dWin + Environment.NewLine + "b: " + bWin + Environment.NewLine + "a: " + aWin;
        header.text = winStats;
        UpdatePlayerInfos();
        SetLogLevel();
    }

    private static float moveValueTotal = 0.0f;
    private static float moveCount = 0;
    private static float avgMoveValue = 0;
    /// <summary>
    /// The list is sorted ascending and scanned from its end. So the highest-valued move toward a
    /// target is the first to drop the moves aimed at that target from other source zones.
    /// </summary>
    public void AddCurrentMoves(List<AiMove> list) {
        list.Sort(delegate(AiMove x, AiMove y) {
            return x.value.CompareTo(y.value);
        });
        List<int> indexCache = new List<int>();
        for (int i = list.Count - 1; i >= 0; i--) {
            indexCache.Clear();
            for (int j = list.Count - 1; j >= 0; j--) {
                if (list[i].from.Id != list[j].from.Id && list[i].to.Id == list[j].to.Id) {
                    indexCache.Add(j);
                }
            }
            // Indices are collected from high to low, so each RemoveAt leaves the remaining cached
            // indices valid. Clamping i keeps it inside the list after it shrinks.
            for (int k = 0; k < indexCache.Count; k++) {
                list.RemoveAt(indexCache[k]);
                if (i > list.Count - 1) {
                    i = list.Count;
                }
            }
        }
        float valueSum = 0;
        for (int i = 0; i < list.Count; i++) {
            valueSum += list[i].value;
        }
        // The totals are static, so avgMoveValue is the mean over every list passed in so far. For
        // example, a list summing 2.0 over 4 moves and a list summing 1.0 over 2 moves give 3.0 /
        // 6 = 0.5. An empty list makes the per-call average NaN.
        moveValueTotal += valueSum;
        moveCount += list.Count;
        avgMoveValue = moveValueTotal / moveCount;
        AddMessage("avg: " + valueSum / list.Count + " tavg: " + avgMoveValue);
    }

    public void SetStrategy(int playerId, int strategyIndex) { // set ai strategy
        for (int i = 0; i < players.Count; i++) {
            if (players[i].id == playerId) {
                players[i].SetStrategy(strategyIndex);
                break;
            }
        }
    }

    private void CreatePlayer(Player player) { // create debug info panel for player
        GameObject panel = Instantiate<GameObject>(debugPlayerPrefab);
        panel.transform.SetParent(content);
        // SetParent keeps the world scale by default, so the local scale is reset to give the
        // prefab its own size inside content.
        panel.transform.localScale = Vector3.one;
        DebugPlayerInfo playerInfo = panel.GetComponent<DebugPlayerInfo>();
        playerInfo.Init(player);
        players.Add(playerInfo);
    }

    private void Awake() {
        // AiLogger.Instance is null until this runs, so the logger must awake before any AI code
        // logs through it.
        instance = this;
        body.text = string.Empty;
    }

    public void AddMessage(string msg) { // debug messages
        body.text = msg + Environment.NewLine + body.text;
    }

    public void UpdatePlayerInfos() { // update player info per turn
        updateHeader = true;
    }

    private void LateUpdate() {
        if (updateHeader) {
            // The size check runs only in frames with a pending refresh, and the body is wiped
            // once it passes 2000 characters.
            if (body.text.Length > 2000) {
                body.text = string.Empty;
            }
            updateHeader = false;
            for (int i = 0; i < playerCount; i++) {
                players[i].UpdateInfo();
            }
        }
    }

    /// <summary>
    /// The toggle value is ignored, and each click advances the level 0, 1, 2 and back to 0.
    /// </summary>
    public void OnLogClick(bool value) { // log button
        logState++;
        if (logState > 2) {
            logState = 0;
        }
        SetLogLevel();
    }

    private void SetLogLevel() {
        if (logState == 0) {
            content.gameObject.SetActive(false);
            bodyContainer.gameObject.SetActive(false);
        } else if (logState == 1) {
            content.gameObject.SetActive(true);
        } else {
            bodyContainer.gameObject.SetActive(true);
        }
    }
}
