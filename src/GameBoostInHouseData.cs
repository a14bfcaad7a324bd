using UnityEngine;

/// <summary>
/// One in-house ad: the page it opens and its banner; adimg is the banner image's address,
/// relative to the config's.
/// </summary>
public class GameBoostInHouseData
{
    public string adlink;
    public string adimg;
    public Sprite adimgSprite;
}
