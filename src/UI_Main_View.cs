/*
 * Holds the main lobby's references: two UIFonts, the wheel and circle objects, social and chat
 * buttons with a chat label, and Icons, an array of UI_Main_LobbyIcon_View that each carry their
 * own IconType.
 */
using UnityEngine;


public class UI_Main_View : MonoBehaviour {

    public UIFont MainBodyFont;

    public UIFont TitleFont;

    public GameObject OpenActivityTips;

    public GameObject CenterParent;

    public GameObject BigWheel;

    public GameObject InSideCircle;

    public GameObject OutSideCircle;

    public GameObject ClickBack;

    public GameObject BottomWheel;

    public GameObject Setting;

    public GameObject Friend;

    public GameObject Twitter;

    public GameObject QQGroup;

    public GameObject Chat;

    public UILabel ChatLabel;

    public UI_Main_LobbyIcon_View[] Icons;

    public UITexture ActiveIcon;

    public UILabel ActiveTime;

    public GameObject ActivsBtn;

    public GameObject UiName;
}
