/*
 * Holds the profile panel's references: identity labels, icon and background, the about section
 * with its mask and confirm and close buttons, and the battle rank. The rank shows either as an
 * icon and level label or through NoPvpLevel.
 */
using UnityEngine;

public class UI_PlayerInfo_View : MonoBehaviour {

	public UILabel PlayerID;
	public UILabel VipLv;
	public UILabel PlayerName;
	public UITexture PlayerIcon;
	public UILabel PlayerGuildName;
	public UILabel BuildingLvInfo;
	public GameObject FGColliderMask;
	public GameObject ParentNode;
	public UITexture Bg;
	public GameObject boundary;
	public GameObject PlayerAbout;
	public UILabel WriteAbout;
	public GameObject aboutBlackMask;
	public GameObject sureBtn;
	public GameObject closeBtn;
	public UISprite PvpLevelIcon;
	public UISprite NoPvpLevel;
    public UILabel PvpLevel;
	

}
