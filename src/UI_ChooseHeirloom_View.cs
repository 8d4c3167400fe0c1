using UnityEngine;
using Device;

/// <summary>
/// 设置出战随从宝物
/// </summary>
public class UI_ChooseHeirloom_View : MonoBehaviour
{
	/// <summary>
	/// 确定按钮
	/// </summary>
	public GameObject[] OKChooseHeirloomBtn;

	/// <summary>
	/// 关闭按钮
	/// </summary>
	public GameObject[] closeChooseHeirloomBtn;

	/// <summary>
	/// Star state markers for the chosen heirlooms, parallel to the left and right texture arrays.
	/// </summary>
	public GameObject[] HeirloomState;

	/// <summary>
	/// Left and right sides each show an icon set with its own name and star labels.
	/// </summary>
	public UITexture[] LeftHeirlooms;

	//纹章名称
	public UILabel LeftHeirloomName;


	//纹章星级
	public UILabel LeftHeirloomState;

	public UITexture[] RightHeirlooms;

	//纹章名称
	public UILabel RightHeirloomName;


	//纹章星级
	public UILabel RightHeirloomState;

}
