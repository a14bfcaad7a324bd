/// <summary>
/// A stage's progress. Every 20th stage carries a bonus hint item, paid once on its clear.
/// </summary>
public class StageSaveData
{
    public int index;
    public bool isOpen;
    public bool isClear;
    public bool isHintItem;

    public StageSaveData(int index)
    {
        this.index = index;
        isHintItem = index % 20 == 0;
    }
}
