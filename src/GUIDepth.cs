/// <summary>
/// Fixed panel depths for UI parts that must be drawn above the windows (UI_Top_Logic.SetAssetBarTopMost).
/// </summary>
public static class GUIDepth
{
    public const int Depth_49 = 49;
}
