/// <summary>
/// A mode's open flag as written to mode.data.
/// </summary>
public struct ModeSaveData
{
    public MODE_TYPE mode;
    public bool isOpen;
}
