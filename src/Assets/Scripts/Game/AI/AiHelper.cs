/*
 * Static scoring helpers for the AI. They hold a table of attack win chances keyed by attacker
 * dice and defender dice. They also turn board facts (neighbour counts, enemy counts, dice, chain
 * growth) into value terms that the AI classes sum and weight. PlayerPower ranks players by zone
 * count, dice density and chain share.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game.AI {
public static class AiHelper {
    private const float ZoneCountWeight = 0.7f;
    private const float ZoneChainWeight = 0.3f;

    public const float MaxZoneChainValue = 3.0f;
    private const float MaxZoneChainCount = 5.0f;

    public static Dictionary<int, List<float>> winChance;
    public static readonly List<float> bordersValue = new List<float>() { 1.0f, 0.5f };
    public static readonly List<float> enemiesCountValue = new List<float>() { 3.0f, 2.0f, 1.0f, 0.5f };

    /// <summary>
    /// There are rows only for attackers with 2 to 8 dice, and the column is the defender's dice
    /// minus one. Any other pair throws, which is why the callers require more than one die on the
    /// source zone.
    /// </summary>
    public static float ChanceToWin(int attacker, int deffender) {
        return winChance[attacker][deffender - 1];
    }

    /// <summary>
    /// The static constructor fills the table before first use, with eight defender columns per
    /// attacker row.
    /// </summary>
    static AiHelper() {
    List<float> l2 = new List<float>() { 0.837963f, 0.443673f, 0.152006f, 0.035880f, 0.006105f, 0.000766f, 0.000071f, 0.000005f },
    
                l3 = new List<float>() {
                    0.97299f, 0.77854f, 0.45357f,
                    0.1917f, 0.06071f, 0.01487f, 0.00289f, 0.000452f
                },
            
               l4 = new List<float>() {
                    0.99729f, 0.93923f, 0.74283f, 0.45952f,
                    0.22044f, 0.08342f, 0.02545f, 0.006379f
                },
                l5 = new List<float>() {
                    0.99985f, 0.98794f, 0.90934f, 0.71807f, 0.46365f, 0.24244f, 0.10362f, 0.036742f
                },
               l6 = new List<float>() {
                    0.99999f, 0.99821f, 0.9753f, 0.88395f, 0.69961f, 0.46673f, 0.25998f, 0.121507f},
                l7 = new List<float>() {
                    1.000000f, 0.9998f, 0.99466f, 0.96153f, 0.86237f, 0.68516f, 0.46913f, 0.274376f
                },
                l8 = new List<float>() {
                    1.000000f, 0.99998f, 0.99906f, 0.98953f, 0.94773f, 0.84387f, 0.67345f, 0.471091f 
                };

        winChance = new Dictionary<int, List<float>>();
        winChance.Add(2, l2);
        winChance.Add(3, l3);
        winChance.Add(4, l4);
        winChance.Add(5, l5);
        winChance.Add(6, l6);
        winChance.Add(7, l7);
        winChance.Add(8, l8);
    }

    /// <summary>
    /// A target with 0 neighbours scores 1.0, one with 1 neighbour scores 0.5, and one with more
    /// scores 0.
    /// </summary>
    public static float GetCornerZoneValue(int neigboursCount) {
        if (neigboursCount < bordersValue.Count) {
            return bordersValue[neigboursCount];
        }
        return 0.0f;
    }

    /// <summary>
    /// Enemy counts 0, 1, 2 and 3 score 3, 2, 1 and 0.5, and four or more enemies score 0.
    /// </summary>
    public static float GetEnemiesCountValue(int enemiesCount) {
        if (enemiesCount < enemiesCountValue.Count) {
            return enemiesCountValue[enemiesCount];
        }
        return 0.0f;
    }

    public static float PlayerPowerOld(PlayerInfo info) {
        return info.ZoneCount * ZoneCountWeight + info.ZoneChainCount * ZoneChainWeight;
    }

    /// <summary>
    /// A gain of exactly 1 scores 0. Other gains give min((n + 1) / 5, 1) * 3: a gain of 2 gives
    /// 1.8, 4 or more gives the cap of 3, and -1 or less gives 0.
    /// </summary>
    public static float GetPotentialZoneChainValue(int potentialZoneChainCount) {
        if (potentialZoneChainCount == 1) {
            return 0.0f;
        }

        return Mathf.Clamp01((potentialZoneChainCount + 1) / MaxZoneChainCount) * MaxZoneChainValue;
    }

    /// <summary>
    /// Defender dice divided by 8, so 4 dice give 0.5 and a single die gives 0.
    /// </summary>
    public static float GetEnemyLossValue(int pointsValue) {
        float val = 0.0f;
        if (pointsValue > 1) {
            val = pointsValue / 8.0f;
        }
        return val;
    }

    /// <summary>
    /// Every enemy next to the source takes off a hundredth. If the target borders enemies, a
    /// thousandth per source die is added back. For example, 3 source enemies and 6 dice give 0.97
    /// + 0.006 = 0.976.
    /// </summary>
    public static float GetMovingDiceFromZoneValue(Zone from, Zone to, int toEnemyCount) {
        float value = 1.0f;

        int fromEnemyCount = ZoneUtils.CalcZoneEnemyCount(from.OwnerId, from.neigbours);
        if (toEnemyCount == 0) {
            value = 1.0f - fromEnemyCount / 100.0f;
        } else {
            value = 1.0f - fromEnemyCount / 100.0f + from.PointsValue / 1000.0f;
        }

        return value;
    }
    public static float PlayerPower(PlayerInfo info) {
        return PlayerPower(info.ZoneCount, info.DiceDensity, info.ZoneChainCount);
    }

    /// <summary>
    /// The chain weight is at least 0.7. For example, 10 zones with density 2 and a chain of 8 give
    /// 10 * 2 * 0.8 = 16.
    /// </summary>
    public static float PlayerPower(int zoneCount, float diceDensity, int zoneChainCount) {
        float zoneChainWeight = Mathf.Max(ZoneCountWeight, (float)zoneChainCount / zoneCount);
        return zoneCount * diceDensity * zoneChainWeight;
    }
}
}
