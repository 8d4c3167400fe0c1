/*
 * Gathers the login screen's Inspector-set references: the login, set-name and register panels
 * with their UIInput fields, listener objects for the buttons, server switch controls and a
 * Versions label. It declares no methods, so reading the inputs and hooking up clicks is done by
 * the code that holds this component.
 */
using UnityEngine;


public class UI_Login_View : MonoBehaviour {

    public GameObject LoginInputBox;

    public GameObject SetNameWnd;

    public GameObject RegistePanel;

    public GameObject CheckSprite;

    /// <summary>
    /// AccountInput and PasswordInput are separate from RegestAccountInput and RegestPasswordInput,
    /// so reading the wrong pair returns the other form's text.
    /// </summary>
    public UIInput AccountInput;

    public UIInput PasswordInput;

    public UIInput DispTitleInput;

    public UIInput RegestAccountInput;

    public UIInput RegestPasswordInput;

    public UILabel Versions;

    public GameObject LoginBtnListener;

    public GameObject IntitleBtnListener;

    public GameObject RandomNameBtnListener;

    public GameObject RegestBtnListener;

    public GameObject LegalBtnListener;

    public UILabel LegalBtnName;

    public GameObject AutoLoadBtn;

    public GameObject EnSureRegestBtn;

    public GameObject BackBtn;

    public GameObject ServerSwitchHiddenBtn;

    public GameObject TestServerModeTips;

    public GameObject SwitchServerTips;

    public GameObject SwitchOfficialServerBtn;

    public GameObject SwitchTestServerBtn;

    public GameObject EnterGameObject;

    public GameObject ContactGMBtn;

    public GameObject ChangeAccount;
}
