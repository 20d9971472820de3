/*
 * Abstract base for the AI players. Init stores the owner id and a private copy of the player
 * list, and finds this player's own PlayerInfo in it. StartMove runs ChooseStrategy and then the
 * subclass's CalculateMoves. Callers then take attacks through GetMove and HaveMoves.
 * SortPlayersByPower, GetEnemyAvgDensity and WantToGiveUp all read the shared PlayerInfo objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Game;
using Assets.Scripts.Game.AI;
using Assets.Scripts.Utils;

public abstract class BaseAiType {
    protected PlayerInfo myInfo;
    protected int id;
    public BoardSettings.AiType aiType = BoardSettings.AiType.Balanced;
    protected List<PlayerInfo> playerInfos;
    protected StrategyController strategy;
    private int giveUpCount = 0;
    private int GIVE_UP_LIMIT = 3;
    protected BaseAiType() {
    }

    public virtual void Init(List<PlayerInfo> info, int ownerId, BoardSettings.AiType type) {
        id = ownerId;
        aiType = type;
        // A copy lets SortPlayersByPower remove and reorder entries without touching the caller's
        // list, while the PlayerInfo objects themselves stay shared.
        playerInfos = new List<PlayerInfo>(info);
        for (int i = info.Count - 1; i >= 0; i--) {
            if (info[i].Id == id) {
                myInfo = info[i];
                break;
            }
        }
    }

    public virtual void StartMove() {
        ChooseStrategy();
        CalculateMoves();
    }

    protected void ChooseStrategy() {
    }

    /// <summary>
    /// Averages the other players' dice densities. For example, enemies with densities 2 and 4
    /// among three players give 3. With a single player the result is 1.
    /// </summary>
    protected float GetEnemyAvgDensity() {
        float diceAvgEnemy = 0.0f;
        for (int i = 0; i < playerInfos.Count; i++) {
            if (playerInfos[i] != myInfo) {
                diceAvgEnemy += playerInfos[i].DiceDensity;
            }
        }
        if (playerInfos.Count > 1) {
            diceAvgEnemy /= playerInfos.Count - 1;
        } else {
            diceAvgEnemy = 1.0f;
        }
        return diceAvgEnemy;
    }

    protected void SortPlayersByPower() {
        // Removal runs backwards so indices stay valid, and the sort is descending so index 0 is
        // the strongest player.
        for (int i = playerInfos.Count - 1; i >= 0; i--) {
            if (playerInfos[i].ZoneCount == 0) {
                playerInfos.RemoveAt(i);
            }
        }

        playerInfos.Sort(delegate(PlayerInfo x, PlayerInfo y) {
            return AiHelper.PlayerPower(y).CompareTo(AiHelper.PlayerPower(x));
        });
    }

    /// <summary>
    /// Considered only when at most two players have any power. Each call where this player's power
    /// is below a quarter of the strongest (for example 3 against 15 gives 0.2) adds one. Any call
    /// at 25% or above resets the count, so three weak calls in a row are needed.
    /// </summary>
    public bool WantToGiveUp() {
        if (!GeneralSettings.AiGiveUpEnabled) {
            return false;
        }

        float enemyMaxPower = 0;
        float myPower = AiHelper.PlayerPower(myInfo);
        int activePlayers = 0;
        for (int i = 0; i < playerInfos.Count; i++) {
            float power = AiHelper.PlayerPower(playerInfos[i]);
            if (power > 0) {
                activePlayers++;
            }
            if (power > enemyMaxPower) {
                enemyMaxPower = power;
            }
        }
        if (activePlayers > 2) {
            return false;
        }
        float powerRatio = myPower / enemyMaxPower;
        if (powerRatio < 0.25f) {
            giveUpCount++;
        } else {
            giveUpCount = 0;
        }
        Logger.vGb("########GIVEUP STATE: " + powerRatio + " count: " + giveUpCount);
        return giveUpCount >= GIVE_UP_LIMIT;
    }
    protected abstract void CalculateMoves();
    public abstract AiMove GetMove();

    public abstract bool HaveMoves { get; }
}
