/// <summary>
/// The ad networks the game-boost config orders, by name.
/// </summary>
public enum GAMEBOOST_AD_TYPE
{
    APPLOVIN,
    VUNGLE,
    GOOGLE,
}
