/*
 * Candidate attack from one zone onto a neighbour. The constructor looks up winChance from both
 * zones' dice, and the AI classes fill in value afterwards.
 */
using Assets.Scripts.Game.AI;
using Assets.Scripts.Game;
using UnityEngine;

namespace Assets.Scripts.Game.AI {
    public class AiMove {
        public Zone from;
        public Zone to;
        public float winChance;
        public float damage;
        public float value;

        public AiMove(Zone f, Zone t) {
            from = f;
            to = t;
            winChance = AiHelper.ChanceToWin(f.PointsValue, t.PointsValue);
        }
    }
}
