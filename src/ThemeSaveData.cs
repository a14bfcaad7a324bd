/// <summary>
/// A theme's progress as written to theme{mode}{theme:D2}.data.
/// </summary>
public class ThemeSaveData
{
    public int index;
    public bool isOpen;
    public bool isClear;
    public bool isGetReward;
    public StageSaveData[] stages = new StageSaveData[0];

    public ThemeSaveData(int index)
    {
        this.index = index;
    }

    /// <summary>
    /// Takes the saved flags; saved stages are matched by index, so stages the table no longer has
    /// are dropped.
    /// </summary>
    public void SetSaveData(ThemeSaveData saved)
    {
        isOpen = saved.isOpen;
        isClear = saved.isClear;
        isGetReward = saved.isGetReward;
        for (int i = 0, icnt = saved.stages.Length; i < icnt; i++)
        {
            StageSaveData stage = GetStageByIndex(saved.stages[i].index);
            if (stage == null)
                continue;
            stage.isOpen = saved.stages[i].isOpen;
            stage.isClear = saved.stages[i].isClear;
            stage.isHintItem = saved.stages[i].isHintItem;
        }
    }

    public StageSaveData GetStageByIndex(int stage_index)
    {
        for (int i = 0, icnt = stages.Length; i < icnt; i++)
        {
            if (stages[i].index == stage_index)
                return stages[i];
        }
        return null;
    }
}
