using UnityEngine;

/// <summary>
/// 地图宝箱等级显示类.
/// </summary>
public class UI_ChooseMap_Other_View : MonoBehaviour
{
    // 名字文本（含[]）
    public UILabel LVName;

    public GameObject TreasureLVBg;
}
