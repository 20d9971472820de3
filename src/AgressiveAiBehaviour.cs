/*
 * Aggressive move-budget strategy. Each accepted move spends max(1 - value, 0.5) from a per-turn
 * budget built on 3.5. Win chances are rounded up from lower thresholds than in the defensive and
 * moderate strategies.
 */
using Assets.Scripts.Game.AI;

public class AgressiveAiBehaviour : AiStrategy {
    public AgressiveAiBehaviour() {
        AvgMovePerTurnUNUSED = 3;
        avgMoveValueTurn = 3.5f;
    }

    private const float minIgnoreValue = 0.75f;
    private const float minModifValue = 0.55f;
    private const float chanceIncreasingPercent = 1.1f;
    /// <summary>
    /// Example with a budget of 3.5 and no bonuses: moves of value 0.2 cost 0.8 each, so four moves
    /// leave 0.3 and the fifth reaches -0.5 and is refused.
    /// </summary>
    public override bool WantToMove(AiMove move, bool isSafeMove) {
        moveInTurn++;
        currentValueTurn -= ClampMoveValue(move.value);
        AiLogger.Instance.AddMessage("A valueLeft " + currentValueTurn);
        if (currentValueTurn >= 0) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// A chance of 0.75 or more counts as certain, and a chance between 0.55 and 0.75 is raised by
    /// 10%, so 0.6 becomes 0.66.
    /// </summary>
    public override float ReCalcWinChance(float winChance) {
        if (winChance >= minIgnoreValue) {
            return 1.0f;
        } else if (winChance > minModifValue) {
            winChance *= chanceIncreasingPercent;
            return winChance;
        }
        return winChance;
    }

    public override void ResetValueTurn() {
        base.ResetValueTurn();
    }
}
