/*
 * Editor-created asset of tuning numbers for four upgradeable stats (critical, accuracy, lucky and
 * speed), each with a base value, base upgrade price, per-level increment and maximum level; crit
 * damage is an array.
 */
using UnityEngine;

[CreateAssetMenu()]
public class MCConfig : ScriptableObject
{
    [Header("Critical")]
    public int BaseCritChance;
    public int[] BaseCritDamage;
    public int CritIncrementPerLv;
    public int BaseUpgradeCritPrice;
    public int CritMaxLv;

    [Header("Accuracy")]
    public int BaseAccuracy;
    public int BaseUpgradeAccuracyPrice;
    public int AccuracyIncrementPerLv;
    public int AccuracyMaxLv;

    [Header("Lucky")]
    public int BaseLucky;
    public int BaseUpgradeLuckyPrice;
    public int LuckyIncrementPerLv;
    public int LuckyMaxLv;

    [Header("Speed")]
    public int BaseSpeed;
    public int BaseUpgradeSpeedPrice;
    public int SpeedIncrementPerLv;
    public int SpeedMaxLv;
}
