/// <summary>
/// The particle effects that EffectsManager can play, each backed by one prefab.
/// </summary>
public enum EffectsType
{
    BathBubbles,
    BigCleaningSplashStar,
    ChangeClothes,
    CleaningSplashStar,
    Eating_Crumbs,
    Fire,
    ShowerWater,
    SinkWater,
    SmallObjectDestroyed,
    SpellFinish,
    /// <summary>Steam over hot or freshly washed small objects (SOSmoke).</summary>
    Smoke
}
