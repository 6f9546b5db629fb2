/// <summary>
/// Levels the player bought with stat points; a new player has all at 0.
/// </summary>
public static class DataPoint
{
    public static int AttackSpeedLevel;
    public static int DamageLevel;
    public static int CriRateLevel;
    public static int CriDamageLevel;
    public static int CoinPlusLevel;

    // Coin multiplier: +10% per CoinPlus level.
    public static float CurrentCoinPlus
    {
        get { return 1f + 0.1f * CoinPlusLevel; }
    }
}
