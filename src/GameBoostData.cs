/// <summary>
/// The game-boost config: the interstitial order (mediationArray), the rewarded video order
/// (videomediArray), the stage clears between interstitials and the in-house ads.
/// </summary>
public class GameBoostData
{
    public GAMEBOOST_AD_TYPE[] mediationArray = new GAMEBOOST_AD_TYPE[0];
    public GAMEBOOST_AD_TYPE[] videomediArray = new GAMEBOOST_AD_TYPE[0];
    public int adshowplaycount;
    public GameBoostInHouseData[] androad = new GameBoostInHouseData[0];
}
