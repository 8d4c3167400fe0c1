using UnityEngine;

/// <summary>
/// 弹窗宝箱界面
/// </summary>
public class UI_ChestShop_View : MonoBehaviour
{
	public GameObject FirstPanel;

	public GameObject SecondPanel;

	public GameObject TwoItemPanel;

	/// <summary>
	/// Container for the three-column layout, shown in place of TwoItemPanel depending on the
	/// chest's item count.
	/// </summary>
	public GameObject TreeItemPanel;

	/// <summary>
	/// 退出
	/// </summary>
	public GameObject QuitBtn;

	
	public UILabel Title;

	/// <summary>
	/// 钻石
	/// </summary>
	public UILabel Diamond;

	public GameObject AddDiamond; 

	//代币
	public UILabel Frgment;

}
