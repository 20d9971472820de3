/*
 * Base for the move-budget strategies. The constructor picks bonuses from the board's field size.
 * AvgMoveValueTurn adds those bonuses and a fading early-game bonus to the subclass's
 * avgMoveValueTurn. ResetValueTurn loads that total into currentValueTurn, which each subclass's
 * WantToMove then spends. ClampMoveValue sets what a move costs, and WantToMoveLowValue is a
 * random gate for weak moves.
 */
using Assets.Scripts.Game;
using Assets.Scripts.Game.AI;
using UnityEngine;

public abstract class AiStrategy {
    protected const float AvgMoveValueForGame = 0.135f;

    private float startGameValueBonus;
    private float mapSizeValueBonus;

    public abstract bool WantToMove(AiMove move, bool isSafeMove);
    public abstract float ReCalcWinChance(float winChance);

    public AiStrategy() {
        mapSizeValueBonus = 0;
        startGameValueBonus = 0;

        switch (BoardSettings.boardConfig.fieldSize) {
            case BoardSettings.FieldSize.Small:
                mapSizeValueBonus = 0.0f;
            startGameValueBonus = 0.3f;
            break;
            case BoardSettings.FieldSize.Medium:
                mapSizeValueBonus = 0.3f;
            startGameValueBonus = 0.6f;
            break;
            case BoardSettings.FieldSize.Large:
                mapSizeValueBonus = 0.6f;
            startGameValueBonus = 0.9f;
            break;
        }
    }

    /// <summary>
    /// The bonus fades linearly over the first five turns and is zero from turn 5. For example, on
    /// a Medium board at turn 2 it is 0.6 * (1 - 2/5) = 0.36.
    /// </summary>
    protected float StartGameBonus {
        get {
            float startGameBonus = 0;
            float turnsForBonus = 5;
            if (Gameboard.TurnCount < turnsForBonus) {
                startGameBonus = startGameValueBonus * (1.0f - Gameboard.TurnCount / turnsForBonus);
            }

            return startGameBonus;
        }
    }

    protected int moveInTurn;
    /// <summary>
    /// The first move of a turn always passes. After that, the value relative to 0.135 becomes a
    /// percentage, lowered by 0.1 per earlier move. For example, value 0.1 with one earlier move
    /// gives about 74, compared against a roll of 0 to 99.
    /// </summary>
    protected bool WantToMoveLowValue(AiMove move, int moveCount) {
        if (moveCount < 1) {
            return true;
        }

        bool allowMove = false;
        float chanceToStay = move.value / AvgMoveValueForGame * 100 - 0.1f * moveCount;
        int r = Random.Range(0, 100);
        if (r < chanceToStay) {
            allowMove = true;
        }
        AiLogger.Instance.AddMessage("low value move: " + move.value + " " + allowMove + " mc: " + moveCount);
        return allowMove;
    }


    public int AvgMovePerTurnUNUSED {
        get;
        protected set;
    }

    protected float avgMoveValueTurn;
    public float AvgMoveValueTurn {
        get {
            return avgMoveValueTurn + mapSizeValueBonus + StartGameBonus;
        }
    }
    protected float currentValueTurn;

    /// <summary>
    /// Must run at the start of each turn, otherwise WantToMove keeps spending the previous turn's
    /// remainder.
    /// </summary>
    public virtual void ResetValueTurn() {
        moveInTurn = 0;
        currentValueTurn = AvgMoveValueTurn;
    }

    /// <summary>
    /// Better moves cost less, down to a floor of 0.5. A value of 0.8 costs 0.5, a value of 0.1
    /// costs 0.9, and a negative value costs more than 1.
    /// </summary>
    protected float ClampMoveValue(float value) {
        float minValue = 0.5f;
        return Mathf.Max(1.0f - value, minValue);
    }
}
