/// <summary>
/// One row of the stage list: four stage slots, or the in-house ad row.
/// </summary>
public class StageScrollItemData
{
    public StageSaveData[] stage_data = new StageSaveData[4];
    public bool isShowAds;
    public GameBoostInHouseData inhouseData;
}
