/*
 * Chooses which AI behaviour an AI player follows from turn to turn. The abstract base keeps the
 * shared player list, this player's own entry, the current strategy object and some counters.
 * Subclasses set a default strategy in their constructor, and OnStartTurn may switch to another
 * one for a number of turns before GoDefaultStrategy restores it. StartGameStrategy seeds the
 * power history, OnStartTurn runs at each turn, and WantToMove filters each proposed move through
 * the current strategy. Index 0 of the player list is treated as the top position.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.AI;
using System.Collections.Generic;
using UnityEngine;

public abstract class StrategyController
{
    protected List<PlayerInfo> playerInfos;
    protected PlayerInfo myInfo;
    protected int ownerId;

    protected AiStrategy strategy;

    /// <summary>
    /// Scans from the end and keeps the entry whose Id matches; myInfo stays null if none does.
    /// </summary>
    public StrategyController(List<PlayerInfo> info, int ownerId)
    {
        playerInfos = info;
        this.ownerId = ownerId;

        for (int i = info.Count - 1; i >= 0; --i)
        {
            if (info[i].Id == ownerId)
            {
                myInfo = info[i];
                break;
            }
        }
    }

    /// <summary>
    /// Each Go method replaces the strategy with a fresh object, so nothing held by the previous
    /// one survives the switch.
    /// </summary>
    protected void GoAgressive()
    {
        AiLogger.Instance.AddMessage(ownerId + " go agressive");
        AiLogger.Instance.SetStrategy(ownerId, 2);

        strategy = new AgressiveAiBehaviour();
    }
    protected void GoModerate()
    {
        AiLogger.Instance.AddMessage(ownerId + " go balanced");
        AiLogger.Instance.SetStrategy(ownerId, 1);

        strategy = new ModerateAiBehaviour();
    }
    protected void GoDeffensive()
    {
        AiLogger.Instance.SetStrategy(ownerId, 0);
        AiLogger.Instance.AddMessage(ownerId + " go deffensive");
        strategy = new DefensiveAiBehaviour();
    }

    protected int moveCount;
    protected int idleTurns;

    protected int movesPerTurn;

    protected float previousPower;
    protected float currentPower;
    /// <summary>
    /// A positive value counts consecutive turns with lower power than the turn before; a negative
    /// value counts turns without a drop.
    /// </summary>
    protected int powerReductionStreak;

    public void StartGameStrategy()
    {
        previousPower = AiHelper.PlayerPower(myInfo);
    }

    /// <summary>
    /// Turns left on a temporary strategy. When it counts down to 0 at a turn start, the default
    /// strategy returns.
    /// </summary>
    protected int newStrategyTurns;

    protected abstract void GoDefaultStrategy();

    public virtual void OnStartTurn()
    {
        AiLogger.Instance.AddMessage("turn: " + ownerId);

        if (playerInfos[0] == myInfo)
        {
            if (currentPower - AiHelper.PlayerPower(playerInfos[1]) > 1.5f)
            {
            }
        }

        currentPower = AiHelper.PlayerPower(myInfo);

        // A value of 1 set during one turn expires at the start of the next, so the switch covers
        // just that turn; a value of 2 covers two turns.
        if (newStrategyTurns > 0)
        {
            newStrategyTurns--;
            if (newStrategyTurns == 0)
            {
                GoDefaultStrategy();
            }
        }

        // In a duel with a density lead over 2 and power within 4 of the enemy, the player turns
        // aggressive for one turn. This switch bypasses GoAgressive, so nothing is logged.
        if (playerInfos.Count == 2)
        {
            PlayerInfo enemy = null;

            for (int i = 0; i < playerInfos.Count; i++)
            {
                if (playerInfos[i].Id != myInfo.Id)
                {
                    enemy = playerInfos[i];
                    break;
                }
            }

            if (enemy != null && myInfo.DiceDensity - enemy.DiceDensity > 2.0f)
            {
                if(Mathf.Abs(currentPower - AiHelper.PlayerPower(enemy)) < 4f)
                {
                    strategy = new AgressiveAiBehaviour();
                    newStrategyTurns = 1;
                }
            }
        }

        // Powers of 10, 9, 8, 9 give streaks of 1, 2, then -1: a change of direction resets the
        // count to zero before counting.
        if (currentPower < previousPower)
        {
            if (powerReductionStreak < 0)
            {
                powerReductionStreak = 0;
            }
            powerReductionStreak++;
        }
        else
        {
            if (powerReductionStreak > 0)
            {
                powerReductionStreak = 0;
            }
            powerReductionStreak--;
        }
        previousPower = currentPower;

        movesPerTurn = 0;
        strategy.ResetValueTurn();
    }

    public float ReCalcWinChance(float winChance)
    {
        return strategy.ReCalcWinChance(winChance);
    }

    public void ReArrangeMoves()
    {

    }
    /// <summary>
    /// Once unused points plus ZoneChainCount reach DicesTillMax + 7, a move is accepted without
    /// asking the strategy or counting it; with DicesTillMax at 5 that takes 12. Otherwise the
    /// strategy decides, and accepted moves are counted for the turn.
    /// </summary>
    public virtual bool WantToMove(AiMove move)
    {
        int pointsToMax = myInfo.UnusedPoints + myInfo.ZoneChainCount;

        if(pointsToMax >= myInfo.DicesTillMax + 8 - 1)
        {
            return true;
        }

        var wantToMove = strategy.WantToMove(move, false);

        if (wantToMove)
        {
            movesPerTurn++;
        }
        else
        {
            if(movesPerTurn > strategy.AvgMovePerTurnUNUSED)
            {
                AiLogger.Instance.AddMessage("*****move increase " + movesPerTurn);
            }
        }

        return wantToMove;
    }

    public void DebugLogMoveCount()
    {
        AiLogger.Instance.AddMessage(ownerId + " moves " + movesPerTurn);
    }

    /// <summary>
    /// Returns the first player that is not this one, or null when there is none; it is meant for
    /// two-player games.
    /// </summary>
    protected PlayerInfo GetEnemyInfoOnDuel()
    {
        PlayerInfo enemy = null;
        for (int i = 0; i < playerInfos.Count; i++)
        {
            if (playerInfos[i].Id != myInfo.Id)
            {
                enemy = playerInfos[i];
                break;
            }
        }

        return enemy;
    }

    /// <summary>
    /// Maps the list index to 1 at the top and 0 at the bottom: with four players, indexes 0 to 3
    /// give 1, about 0.67, about 0.33 and 0. It also returns 0 when this player is not in the list.
    /// </summary>
    protected float GetPositionNormilized()
    {
        for (int i = 0; i < playerInfos.Count; i++)
        {
            if (playerInfos[i] == myInfo)
            {
                return 1f - (float)i / (playerInfos.Count - 1);
            }
        }

        return 0f;
    }

    protected float AvgEnemyDensety()
    {
        float avg = 0f;
        for (int i = 0; i < playerInfos.Count; i++)
        {
            if (playerInfos[i] != myInfo)
            {
                avg += playerInfos[i].DiceDensity;
            }
        }

        avg /= playerInfos.Count - 1;

        return avg;
    }
}

/// <summary>
/// Uses the defensive behaviour by default and keeps the base turn logic unchanged.
/// </summary>
public class DeffensiveController : StrategyController
{
    public DeffensiveController(List<PlayerInfo> info, int ownerId) : base(info, ownerId)
    {
        GoDefaultStrategy();
    }

    protected override void GoDefaultStrategy()
    {
        AiLogger.Instance.AddMessage("sw to default deffensive");
        AiLogger.Instance.SetStrategy(ownerId, 0);
        strategy = new DefensiveAiBehaviour();
    }
}
public class BalancedController : StrategyController
{
    public BalancedController(List<PlayerInfo> info, int ownerId) : base(info, ownerId)
    {
        GoDefaultStrategy();
    }

    protected override void GoDefaultStrategy()
    {
        AiLogger.Instance.AddMessage("sw to default balanced");
        AiLogger.Instance.SetStrategy(ownerId, 1);
        strategy = new ModerateAiBehaviour();
    }

    /// <summary>
    /// The power lead over second place that counts as dominating, and how many turns to stay
    /// defensive in that case.
    /// </summary>
    private readonly float powerOverHeadToGoDeffensive = 2f;
    private readonly int deffensiveMovesOnDominating = 2;

    /// <summary>
    /// Replaces the base turn logic entirely, so previousPower and powerReductionStreak are not
    /// updated for this controller.
    /// </summary>
    public override void OnStartTurn()
    {
        AiLogger.Instance.AddMessage("turn: " + ownerId);

        currentPower = AiHelper.PlayerPower(myInfo);

        if (newStrategyTurns > 0)
        {
            newStrategyTurns--;
            if (newStrategyTurns == 0)
            {
                GoDefaultStrategy();
            }
        }

        if (playerInfos.Count == 2)
        {
            var enemy = GetEnemyInfoOnDuel();

            // The first two tests are alternatives. A density lead over 1.8 while the enemy has
            // the longer chain gives one aggressive turn; otherwise a density lead over 2 gives
            // two. The defensive test below needs fewer dice than the enemy, so it can never
            // override these.
            if (myInfo.TotalDices > enemy.TotalDices && enemy.ZoneChainCount > myInfo.ZoneChainCount && myInfo.DiceDensity - enemy.DiceDensity > 1.8f)
            {
                newStrategyTurns = 1;
                GoAgressive();
            }
            else if (myInfo.TotalDices > enemy.TotalDices && myInfo.DiceDensity - enemy.DiceDensity > 2f)
            {
                newStrategyTurns = 2;
                GoAgressive();
            }
            

            if(myInfo.TotalDices < enemy.TotalDices && enemy.ZoneChainCount < myInfo.ZoneChainCount && enemy.DiceDensity - myInfo.DiceDensity > 1.8f)
            {
                newStrategyTurns = 1;
                GoDeffensive();
            }
        }
        else
        {
            var pos = GetPositionNormilized();
            AiLogger.Instance.AddMessage("np: " + pos);

            // Only the top seat reaches 1. It goes defensive for a turn when it is more than 4
            // power ahead of second place but leads by under 1 in density.
            if (pos >= 1f)
            {
                var power = AiHelper.PlayerPower(myInfo) - AiHelper.PlayerPower(playerInfos[1]);

                if (power > 4f && myInfo.DiceDensity - playerInfos[1].DiceDensity < 1f)
                {
                    newStrategyTurns = 1;
                    GoDeffensive();
                }
            }
            else if (pos >= 0.66)
            {
                // With four players, index 1 (about 0.67) lands in this band and goes defensive or
                // aggressive depending on the average enemy density.
                if(AvgEnemyDensety() > myInfo.DiceDensity)
                {
                    newStrategyTurns = 1;
                    GoDeffensive();
                }
                else
                {
                    newStrategyTurns = 1;
                    GoAgressive();
                }
            }
            else if(pos >= 0.33f)
            {
                if (AvgEnemyDensety() > myInfo.DiceDensity)
                {
                    newStrategyTurns = 1;
                    GoDeffensive();
                }
            }
            else
            {
                // закончил последний
                newStrategyTurns = 2;
                GoDeffensive();
            }
        }

        // Runs after the switches above, so it fires only when no temporary strategy is active,
        // whether set this turn or still counting down. In a three-player game, a top player at
        // density 4 who is 2.5 power ahead of second goes defensive for two turns.
        if(myInfo.DiceDensity < 5f)
        {
            if (newStrategyTurns == 0)
            {
                if (playerInfos[0] == myInfo)
                {
                    if (currentPower - AiHelper.PlayerPower(playerInfos[1]) > powerOverHeadToGoDeffensive)
                    {
                        AiLogger.Instance.AddMessage("dominating");
                        newStrategyTurns = deffensiveMovesOnDominating;
                        GoDeffensive();
                    }
                }
            }
        }

        movesPerTurn = 0;
        strategy.ResetValueTurn();
    }
}

/// <summary>
/// Uses the aggressive behaviour by default and keeps the base turn logic unchanged.
/// </summary>
public class AgressiveController : StrategyController
{
    public AgressiveController(List<PlayerInfo> info, int ownerId) : base(info, ownerId)
    {
        GoDefaultStrategy();
    }

    protected override void GoDefaultStrategy()
    {
        AiLogger.Instance.AddMessage("sw to default agressive");
        AiLogger.Instance.SetStrategy(ownerId, 2);
        strategy = new AgressiveAiBehaviour();
    }
}
