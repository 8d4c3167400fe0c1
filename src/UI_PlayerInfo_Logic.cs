/*
 * Fills the player profile panel (name, guild, main building level, portrait, ID, PvP tier and an
 * editable introduction) and wires its buttons. OpenUI must run first, because it caches the view
 * and the delegates that the handlers and Update rely on. Update makes the background mask act as
 * a close button only once mActiveCloseBtnTime seconds have passed, so an early tap cannot dismiss
 * the panel. Editing the introduction happens in an overlay. _OnClickPlayerAbout opens it,
 * _OnSetIntruduction checks the text and sends it to the server, and _ClosePlayerAbout puts back
 * the last accepted text held in playerOldAbout. Pressing a stat entry shows a tips panel with the
 * matching name and description, and releasing it closes the panel.
 */
using UnityEngine;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 玩家信息界面
/// </summary>
public class UI_PlayerInfo_Logic : BaseUIView
{
    /// <summary>
    /// This is the last accepted introduction. It is restored into the input on cancel and sent on
    /// confirm.
    /// </summary>
    string playerOldAbout;
    private UI_PlayerInfo_View mPlayerInfoView;

	/// <summary>
	/// The tips panel is created on the first press and dropped on release.
	/// </summary>
	private UI_GetTips_Logic mGetTipsView;

	private UIEventListener.VoidDelegate mChooseIconDelegate;

	/// <summary>
	/// These values index mNames and Dsc, so their order must match those arrays.
	/// </summary>
	private enum FosterType
	{
		MainExp = 0,			//主城
		ShootBat,				//炮台
		Card,					//副卡
		Chest,					//宝箱
		Choose,					//古币
	}
	public void OpenUI(
		//玩家名字
		string playerName,
		//玩家头像
		string playerIcon,
		//玩家VIP等级
		int playerVipLv,
        //主楼等级信息
        int[] buildingLvInfo,
        //炮塔等级
        int shootBatLv,
		//炮塔飞升度
		float shootBatRadio,
		//卡牌等级
		int playCardLv,
		//卡牌飞升度
		float playCardRadio,
		//抽签等级
		int chooseGameLv,
		//抽签飞升度
		float chooseGameRadio,
		//玩家Id
		int playerID,
		int playerPVPID,

        string intruduction,
		//修改头像代理
		UIEventListener.VoidDelegate chooseIconDelegate,
		//关闭按钮
		UIEventListener.VoidDelegate closeUIDelegate)
	{
		// The view is looked up fresh on every open, and every later handler reads it from
		// mPlayerInfoView.
		base.OpenUI();
		mCloseUIDelegate = closeUIDelegate;
		mPlayerInfoView = this.gameObject.GetComponent<UI_PlayerInfo_View>();

		mPlayerInfoView.PlayerName.text = playerName;

		// Without a guild a fixed localized text is shown; otherwise a localized prefix, a space
		// and the guild name.
		if (string.IsNullOrEmpty(PlayerPrefsBridge.Instance.GuildName))
		{
			mPlayerInfoView.PlayerGuildName.text = LTLocalization.Get(928010062);
		}
		else
		{
			mPlayerInfoView.PlayerGuildName.text = LTLocalization.Get(920640009) + " " + PlayerPrefsBridge.Instance.GuildName;
		}

        // buildingLvInfo needs at least two entries, which fill the two slots of the localized
        // template.
        mPlayerInfoView.BuildingLvInfo.text = LTLocalization.Get(920000011, new object[] { buildingLvInfo[0], buildingLvInfo[1] });
		
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, playerIcon, (tex)=>{
            if (tex != null)
            {
                mPlayerInfoView.PlayerIcon.mainTexture = tex;
            } 
		});

		mPlayerInfoView.PlayerID.text = LTLocalization.Get(920090015,new object[]{playerID});
		mPlayerInfoView.PlayerName.MakePixelPerfect();
        mChooseIconDelegate = chooseIconDelegate;
        // Assigning onClick replaces any earlier handler, so opening again does not stack
        // handlers.
        UIEventListener.Get(mPlayerInfoView.PlayerIcon.gameObject).onClick = _OnChooseIcon;
        UIEventListener.Get(mPlayerInfoView.PlayerAbout).onClick = _OnClickPlayerAbout;
        UIEventListener.Get(mPlayerInfoView.sureBtn).onClick = _OnSetIntruduction;  //确认
        UIEventListener.Get(mPlayerInfoView.closeBtn).onClick = _ClosePlayerAbout;  //关闭


        SetPlayerAboutShow(intruduction);
		SetPvpLevel(playerPVPID);



		// Resetting these keeps the mask from closing the panel for 1.2 seconds after each open.
		mTimer = 0;
		mActiveCloseBtnTime = 1.2f;
		mActivedCloseBtn = false;
	}

	/// <summary>
	/// These are sprite names indexed by PVPLevel, kept in step with StageNames: seven tiers,
	/// lowest first.
	/// </summary>
	private string[] mStageSymbol = new string[]{
		"huangtong3",		//青铜
		"baiyin3",			//白银
		"huangjin3",		//黄金
		"bojin3",			//铂金
		"zuanshi3",			//钻石
		"dashi3",			//大师
		"zuiqiangwangzhe3",	//王者
	};


    //--联盟段位名字                                  
    private string[] StageNames = new string[]{
         LTLocalization.Get(920150058),   //青铜
         LTLocalization.Get(920150059),   //白银
         LTLocalization.Get(920150060),   //黄金
         LTLocalization.Get(920150061),   //铂金
         LTLocalization.Get(920150063),   //钻石
         LTLocalization.Get(920150062),   //大师
         LTLocalization.Get(920150064),   //王者
	};

    /// <summary>
    /// mNames and Dsc are both indexed by the FosterType chosen in _OnPressDelegate.
    /// </summary>
    private string[] mNames = new string[]{            		
		LTLocalization.Get(920090005),			//主楼
        LTLocalization.Get(920090006),			//炮台
        LTLocalization.Get(920090007),			//副卡
        LTLocalization.Get(920090008),			//宝箱
        LTLocalization.Get(920090002),			//古代硬币
		};

    private string[] Dsc = new string[]{
         LTLocalization.Get(920090009),
         LTLocalization.Get(920090010),
         LTLocalization.Get(920090011),
         LTLocalization.Get(920090012),
         LTLocalization.Get(920090013),
		};

	private void SetPvpLevel(int pvpid)
	{
		// The PvP icon is shown only when the function is unlocked. Otherwise the icon is hidden
		// and a placeholder text replaces the tier.
		bool isActive = GameApp.JudgeFunctionUnlock(GameApp.LobbyFunction.Conversine);
		mPlayerInfoView.PvpLevelIcon.gameObject.SetActive(isActive);
		mPlayerInfoView.NoPvpLevel.gameObject.SetActive(!isActive);
		if (isActive)
		{
			// If the activity copy is null, the icon and text keep their old values. PVPLevel 2
			// with Level 3, for example, shows the third sprite and the third stage name followed
			// by "3".
			PVP pvpdesc = (PVP)MultiActivity.MultiActivityFetcher.GetMultiActivityCopy(pvpid);
			if (pvpdesc != null)
			{
				mPlayerInfoView.PvpLevelIcon.spriteName = mStageSymbol[(int)pvpdesc.PVPLevel];
				mPlayerInfoView.PvpLevel.text = StageNames[(int)pvpdesc.PVPLevel] + pvpdesc.Level;
			}			
		}
		else
		{
			mPlayerInfoView.PvpLevel.text = LTLocalization.Get(920410015);
		}
	}

    private void _OnSetIntruduction(GameObject btn)
    {
        // An empty text or one that fails the word check shows a tip and returns without sending,
        // so the overlay stays open. If the UIInput is missing, the overlay still closes and the
        // previous text is sent.
        UIInput mIntroduction = mPlayerInfoView.PlayerAbout.GetComponent<UIInput>();
        if(mIntroduction != null)
        {
            if(string.IsNullOrEmpty(mIntroduction.value))
            {
                GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928040003),null,false);
                return;
            }
			if (AppBridge.Instance.ChatUIBridge.IsContainsNGworld(mIntroduction.value))
			{
				GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(920020025), null, false);
				return;
			}
			playerOldAbout = mIntroduction.value;
            PlayerPrefsBridge.Instance.PlayerInfo = playerOldAbout;  //只是在方便取值
        }       
		// playerOldAbout is updated before _ClosePlayerAbout, so the restore step writes back the
		// new text rather than the old one.
		_ClosePlayerAbout(btn);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.SetPlayerInfo(playerOldAbout));

    }


	private float mTimer;


	//至少显示时间1秒
	private float mActiveCloseBtnTime;
	//是否已经开启了关闭按钮
	private bool mActivedCloseBtn;

	protected override void Update()
	{
		//在要求时间之后，激活关闭按钮
		if(!mActivedCloseBtn)
		{
			// The timer counts up only until the close button is armed, and then stops.
			mTimer += Time.deltaTime;
			if(mTimer >= mActiveCloseBtnTime)
			{
				mActivedCloseBtn = true;
				// From here on, tapping the background mask calls the caller's close delegate.
				UIEventListener.Get(mPlayerInfoView.FGColliderMask).onClick = mCloseUIDelegate; 
			}
		}
		
		base.Update();
	}

	private UIEventListener.VoidDelegate mCloseUIDelegate;
	public void OnCloseUIDelegate(GameObject btn)
	{
		// This closes with a 0.5 second delay.
		ClosedUI(0.5f);
		
	}

    public override void ClosedUI(float delay = 9)
    {
		// The delegate and the mask handler are cleared before the hide animation, so a tap during
		// it does nothing.
		mCloseUIDelegate = null;
		UIEventListener.Get(mPlayerInfoView.FGColliderMask).onClick = null;
		HideAnim();
		base.ClosedUI(delay);
    }

    private void _OnChooseIcon(GameObject btn)
    {
		// The caller's delegate runs first, and then this panel hides itself through
		// HideUI(false).
		if(mChooseIconDelegate != null)
		{
			//执行修改头像代理
			mChooseIconDelegate(btn);
		}
		HideUI(false);
    }

    public void RefeshPlayerIcon(string playerIcon)
    {
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, playerIcon, (tex)=>{
			if(tex != null)
			{
                mPlayerInfoView.PlayerIcon.mainTexture = tex;
			}
		});
		// After loading the portrait here, the top bar's portrait is refreshed as well.
		GUIBridge.Instance.TopController.MyVeiw.ChangePlayerPortrait();
    }

    void _OnPressDelegate(GameObject obj, bool state)
    {
        // A press maps the pressed object's name to a FosterType; an unknown name is logged and
        // ignored. A release closes the system tips and the tips panel and clears mGetTipsView, so
        // the next press creates a new one.
        if (state)
        {
            FosterType type = FosterType.MainExp;
            switch (obj.name)
            {
                case "ShootBatInfo":
                    type = FosterType.ShootBat;
                    break;
                case "CardInfo":
                    type = FosterType.Card;
                    break;
                case "ChestInfo":
                    type = FosterType.Chest;
                    break;
                case "ChooseInfo":
                    type = FosterType.Choose;
                    break;
                default:
                    LogListener.LogError("点击到的物体名字不匹配，请检查名字 obj.name = " + obj.name);
                    return;
            }
            if (mGetTipsView == null)
            {
                // The panel opens under UI_Root and gets a new logic component. If it fails to
                // load, nothing is shown and the next press tries again.
                GameObject jointitems = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GetTips, GUIBridge.UI_Root);
                if (jointitems != null)
                {
                    mGetTipsView = jointitems.AddComponent<UI_GetTips_Logic>();
                    mGetTipsView.OpenUI(null);
                    mGetTipsView.ShowPlayerInfo(obj, mNames[(int)type], Dsc[(int)type]);
                }
            }
            else
            {
                mGetTipsView.OpenUI(null);
                mGetTipsView.ShowPlayerInfo(obj, mNames[(int)type], Dsc[(int)type]);
            }
        }
        else
        {
            GUIBridge.Instance.CloseSystemTips();
            if (mGetTipsView != null)
            {
                mGetTipsView.CloseUI(0f);
                mGetTipsView = null;
            }
        }
    }

    public void ShowAnim()
    {
        // The UIAnimator is optional; without one the call does nothing.
        UIAnimator anim = mPlayerInfoView.gameObject.GetComponent<UIAnimator>();
        if (anim == null)
        {
            return;
        }
        anim.ShowAnim();
    }
    public void HideAnim()
    {
        UIAnimator anim = mPlayerInfoView.gameObject.GetComponent<UIAnimator>();
        if (anim == null)
        {
            return;
        }
        anim.HideAnim(true);
    }

    /// <summary>
    /// 显示玩家简介
    /// </summary>
    public void SetPlayerAboutShow(string playerAbout = null)
    {
        // The text is written and also recorded as the accepted value for later restores.
        UIInput txt = mPlayerInfoView.PlayerAbout.GetComponent<UIInput>();
        if (txt != null)
        {
            txt.value = playerAbout;
            playerOldAbout = playerAbout;
        }

        Transform bingLingZuanShi = mPlayerInfoView.PvpLevel.transform.parent;
        int initHeight = mPlayerInfoView.Bg.height;
        Vector3 bianjiepos = mPlayerInfoView.boundary.transform.localPosition;
        Vector3 zuanshipos = bingLingZuanShi.transform.localPosition;
        
        // This adds changeNum to the current height and position instead of setting fixed values,
        // so each call grows the background again. For example, height 300 becomes 460, and a
        // boundary at y = -100 moves to -260, as does the PvP block.
        mPlayerInfoView.Bg.height =  initHeight + changeNum ;
		Vector3 endpos = new Vector3(bianjiepos.x, bianjiepos.y - changeNum, bianjiepos.z);
		mPlayerInfoView.boundary.transform.localPosition = endpos;
		endpos = new Vector3(zuanshipos.x, zuanshipos.y - changeNum, zuanshipos.z);
		bingLingZuanShi.transform.localPosition = endpos;
        mPlayerInfoView.PlayerAbout.SetActive(true);
    }
    

	/// <summary>
	/// This is the number of pixels the background grows and the elements below it move down.
	/// </summary>
	private int changeNum = 160;

    private void _OnClickPlayerAbout(GameObject btn)
    {
        // The overlay opens with the header text changed to its editing caption.
        mPlayerInfoView.aboutBlackMask.SetActive(true);
        mPlayerInfoView.WriteAbout.text = LTLocalization.Get(920660025);
    }

    private void _ClosePlayerAbout(GameObject btn)
    {
        mPlayerInfoView.aboutBlackMask.SetActive(false);
        // Cancelling puts back the header text and the last accepted introduction, discarding
        // unsent edits.
        mPlayerInfoView.WriteAbout.text = LTLocalization.Get(920660016);
        UIInput txt = mPlayerInfoView.PlayerAbout.GetComponent<UIInput>();
        if (txt != null)
        {
            txt.value = playerOldAbout;
        }       
    }

    public string PlayerAbout
    {
        get
        {
            // This returns the live input text, including edits not yet sent, or null if there is
            // no UIInput.
            UIInput txt = mPlayerInfoView.PlayerAbout.GetComponent<UIInput>();
            if (txt != null)
            {
                return txt.value;
            }
            return null;
        }
    }
}
