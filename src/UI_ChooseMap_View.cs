using UnityEngine;
using Device;

public class UI_ChooseMap_View : MonoBehaviour
{
	/// <summary>
	/// 退出
	/// </summary>
	public GameObject QuitBtn;
	
	/// <summary>
	/// 建筑模组父物体
	/// </summary>
	public Transform BuildingInfoParnt;

	/// <summary>
	/// 体力文本
	/// </summary>
	public UILabel VigorNum;

	/// <summary>
	/// 添加体力按钮
	/// </summary>
	public GameObject AddVigorBtn;

	public GameObject SelectModle;

	public GameObject ChooseModleObj;

	/// <summary>
	/// Modle, MushRoom and LockTips are parallel arrays indexed per mode.
	/// </summary>
	public GameObject[] Modle; 

	public GameObject[] MushRoom;

	public UILabel[] LockTips;

	public GameObject CurModle;

	public UILabel CurModleLabel;

	public GameObject[] CurMushRoom;

}
