/*
 * Middle strategy with a budget built on 2.7. The constructor loads that budget at once through
 * ResetValueTurn. Safe moves are always accepted but still spend budget. Moves worth less than
 * 0.135 must first pass the random low-value gate.
 */
using Assets.Scripts.Game.AI;

public class ModerateAiBehaviour : AiStrategy {
    public ModerateAiBehaviour() {
        AvgMovePerTurnUNUSED = 3;
        avgMoveValueTurn = 3 * 0.9f;
        ResetValueTurn();
    }

    private const float minIgnoreValue = 0.8f;
    private const float minModifValue = 0.65f;
    private const float chanceIncreasingPercent = 1.08f;
    public override bool WantToMove(AiMove move, bool isSafeMove) {
        // Safe moves skip both the gate and the budget check, so the budget can go negative, and
        // later unsafe moves are refused until the next reset.
        if (isSafeMove) {
            moveInTurn++;
            currentValueTurn -= ClampMoveValue(move.value);
            AiLogger.Instance.AddMessage("B valueLeft " + currentValueTurn);
            return true;
        }

        // The gate runs before any spending, so a rejected weak move costs nothing and is not
        // counted in moveInTurn.
        if (move.value < AvgMoveValueForGame) {
            if (!WantToMoveLowValue(move, moveInTurn)) {
                return false;
            }
        }

        moveInTurn++;
        currentValueTurn -= ClampMoveValue(move.value);
        AiLogger.Instance.AddMessage("B valueLeft " + currentValueTurn);
        if (currentValueTurn >= 0) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// A chance of 0.8 or more counts as certain, and a chance between 0.65 and 0.8 is raised by
    /// 8%, so 0.7 becomes 0.756.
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
