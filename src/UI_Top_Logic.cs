/*
 * Drives the game's top status bar: it shows the player name, portrait and currency counts,
 * attaches looping effects to the vigor, gold and diamond icons, and plays pop-up tips when values
 * change. OpenUI must run first, because it caches the view that every other member reads. Update
 * runs a vigor recovery countdown on even frames. On odd frames, while isChangeEff is set, it
 * lifts the icon effects above their widgets' draw calls. The bar's two rows swap through a
 * coroutine guarded by isChangingInfo; ShowAddTips may move to the second row, and _AddTips moves
 * back to the first.
 */
using UnityEngine;
using System.Collections;

using WelbeDex.Classes.DataDesc.Serialize;

public class UI_Top_Logic : BaseUIView
{
	/// <summary>
	/// Chooses which icon ShowAddTips animates; Frag also flips the bar to its second row before
	/// animating.
	/// </summary>
	public enum TipsType
	{
		Gold,
		Vigor,
		Dimond,
		Frag
	}
	
	#region Old
	/// <summary>
	/// Cached by OpenUI and dereferenced without checks everywhere else.
	/// </summary>
	private UI_Top_View mView;

	/// <summary>
	/// Amount printed by _AddTips; cleared once the tip hides and by ResetTopUIState.
	/// </summary>
	private int AddCount = 0;

	/// <summary>
	/// True while ChangeInfoAnimation runs, so swap requests arriving mid-animation are dropped
	/// rather than overlapping.
	/// </summary>
	private bool isChangingInfo = false;
	/// <summary>
	/// Set to Time.time plus five seconds when the bar moves to its second row, and to zero when it
	/// moves back.
	/// </summary>
	private float mReturnFirstPageTime = 0f;
	
	#endregion
	
	#region Future
	private long mRecoverKeyTime = 0;
	
	private UI_GameTips_Logic mPressTips;
	private UI_TopController mTopController;

	/// <summary>
	/// Each effect is created by OpenUI and parented to its icon; an existing instance is destroyed
	/// first, so reopening does not stack copies.
	/// </summary>
	private GameObject mVigorEffect;
	private GameObject mGoldEffect;
	private GameObject mDiamondEffect;
	
	public void OpenUI()
	{
		this.mView = this.gameObject.GetComponent<UI_Top_View>();
		
		this.mView.PlyerName.text = PlayerPrefsBridge.Instance.PlayerName;
		
		int idx = PlayerPrefsBridge.Instance.IconIdx;

		// When no hero matches the index, the path is empty; the callback ignores a null texture,
		// leaving the current portrait in place.
		Hero tHero = Hero.HeroFetcher.GetHeroCopy ( idx );

		string path = (null == tHero) ? string.Empty : tHero.Icon ;
		
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture> (GUIBridge.Tex_HeadPortrait, path, ( tex ) =>
		{
			if ( null != tex )
			{
				this.mView.PlayerPortrait.mainTexture = tex;	
			}
		});

		if (null != this.mVigorEffect) GameObject.Destroy(this.mVigorEffect);
		// The effect is kept inactive while being reparented, and becomes active only once it sits
		// at the icon's origin at unit scale.
		this.mVigorEffect = GUIBridge.Instance.CreatEffect("Fx_ui_spring");
		if (this.mVigorEffect != null)
		{
			this.mVigorEffect.SetActive ( false );
			this.mVigorEffect.transform.parent = this.mView.VigorIcon.transform;
			this.mVigorEffect.transform.localScale = Vector3.one;
			this.mVigorEffect.transform.localPosition = Vector3.zero;
			this.mVigorEffect.SetActive ( true );
		}
		
		if (null != this.mGoldEffect) GameObject.Destroy(this.mGoldEffect);
		this.mGoldEffect = GUIBridge.Instance.CreatEffect ( "Fx_ui_gold" );
		if (this.mGoldEffect != null)
		{
			this.mGoldEffect.SetActive ( false );
			this.mGoldEffect.transform.parent = this.mView.GoldIcon.transform;
			this.mGoldEffect.transform.localScale = Vector3.one;
			this.mGoldEffect.transform.localPosition = Vector3.zero;
			this.mGoldEffect.SetActive (true );
		}
		
		if (null != this.mDiamondEffect) GameObject.Destroy(this.mDiamondEffect);
		this.mDiamondEffect = GUIBridge.Instance.CreatEffect ( "Fx_ui_diamond" );
		if (this.mDiamondEffect != null)
		{
			this.mDiamondEffect.SetActive ( false );
			this.mDiamondEffect.transform.parent = this.mView.DiamondIcon.transform;
			this.mDiamondEffect.transform.localScale = Vector3.one;
			this.mDiamondEffect.transform.localPosition = Vector3.zero;
			this.mDiamondEffect.SetActive (true );
		}

		// Fetched once from this GameObject and then reused; the call below has no null check, so
		// the component must be present.
		if ( null == mTopController )
		{
			this.mTopController = base.GetComponent<UI_TopController>();
		}
		
		this.mTopController.UpdatePlayerInfo();
		
		// Always reopen on the first row. isChangingInfo is cleared because a swap coroutine
		// stopped midway by deactivation never resets it.
		this.mView.TopFirstRowInfo.SetActive ( true );
		this.mView.TopSecondRowInfo.SetActive ( false );
		isChangingInfo = false;


        // Clicking the diamond icon toggles its first child as a free/paid breakdown label.
        UIEventListener.Get(this.mView.DiamondIcon.gameObject).onClick = _OnShowDiamondInfo;

		base.OpenUI();
	}

	public void RefreshVigorValue(int addVigor, Vector3 playerPos, bool autoRecover = false)
	{
		// Automatic recovery produces no floating text; only other vigor changes spawn one.
		if ( !autoRecover )
		{
			VigorChangeTips(addVigor, playerPos);
		}
	}
	
	#region Vigor

	/// <summary>
	/// Spawns a copy of EnergyChangeTips 100 units above the UI root origin, floats it 50 units up
	/// over one second, and destroys it after that second. A positive amount uses message 920100002
	/// with an amber outline; zero or a negative amount, e.g. -5, uses 920100001 with a blue
	/// outline.
	/// </summary>
	private void VigorChangeTips ( int addVigor, Vector3 playerPos )
	{
		var Pos = Vector3.zero;
		var tips = GameObject.Instantiate ( this.mView.EnergyChangeTips ) as GameObject;
		tips.transform.parent = GUIBridge.UI_Root;
		tips.transform.localPosition = Pos + Vector3.up*100;
		
		var label = tips.GetComponent<UILabel>();
        if (addVigor > 0)
        {
            label.text = LTLocalization.Get(920100002, addVigor);
            label.effectColor = new Color(0.7294118f, 0.5058824f, 0.16078432f);
		}
        else
        {
            label.text = LTLocalization.Get(920100001, addVigor);
            label.effectColor = new Color(0.38431373f, 0.6313726f, 0.7372549f);
		}
		label.fontSize = 40;
		label.MakePixelPerfect();
		
		tips.SetActive(true);
		tips.transform.localScale = Vector3.one;

		var param = new Hashtable();
		param.Add("islocal", true);
		param.Add("position", tips.transform.localPosition + Vector3.up * 50);
		param.Add("time", 1f);
		param.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(tips, param);

		GameObject.Destroy(tips, 1f);
	}
	#endregion
	/// <summary>
	/// Repeats OpenUI's portrait load, for when the chosen icon index changes after opening.
	/// </summary>
	public void ChangePlayerPortrait()
	{
		int idx = PlayerPrefsBridge.Instance.IconIdx;
		
		Hero tHero = Hero.HeroFetcher.GetHeroCopy ( idx );
		
		string path = ( null == tHero ) ? string.Empty : tHero.Icon ;
		
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, path, (tex) =>
		{
			if (null != tex)
			{
				this.mView.PlayerPortrait.mainTexture = tex;
			}
		});
	}

	/// <summary>
	/// Labelcolor, ScaledIcon and Delay hand the request from ShowAddTips to _AddTips, which is
	/// started by name with no arguments; a later call overwrites them.
	/// </summary>
	private Color Labelcolor;

	private GameObject ScaledIcon = null;
	private float Delay= 0;
	
	/// <summary>
	/// Returns the icon's transform for the caller to use. The fields are set even when the object
	/// is inactive, but the coroutine is started only when it is active, because Unity cannot run
	/// coroutines on inactive objects. The tip is yellow by default and blue for vigor.
	/// </summary>
	public Transform ShowAddTips(UI_Top_Logic.TipsType type, int addValue, float delay = 0)
	{
		Labelcolor = new Color(1, 1, 0.133f, 1);

		AddCount = addValue;
		this.Delay = delay;
		
		switch (type)
		{
		case TipsType.Gold:
			ScaledIcon = this.mView.GoldIcon.gameObject;
			break;
		case TipsType.Dimond:
			ScaledIcon = this.mView.DiamondIcon.gameObject;
			break;
		case TipsType.Frag:
			Change2SeconedRow ();
			ScaledIcon = this.mView.FragmentIcon.gameObject;
			break;
		case TipsType.Vigor:
			ScaledIcon = this.mView.VigorIcon.gameObject;
			Labelcolor = new Color(0, 0.7f, 1, 1);
			break;
		}
		
		if (gameObject.activeSelf)
		{
			// Stopping by the same string name cancels a tip still waiting or playing, so only the
			// latest request shows.
			StopCoroutine("_AddTips");
			StartCoroutine("_AddTips");
		}
		
		return ScaledIcon.transform;
	}

	/// <summary>
	/// Waits Delay seconds, pops the icon and the shared label from double size, flashes an effect
	/// on the icon, then hides the label after 1.2 seconds and returns the bar to its first row.
	/// </summary>
	IEnumerator _AddTips()
	{
		if (null == ScaledIcon)
		{
			yield break;
		}

		yield return new WaitForSeconds(Delay);
		
		// ScaleFrom tweens from twice size back to the current scale, so the scale is reset first;
		// an interrupted earlier tween would otherwise leave a wrong end scale.
		ScaledIcon.transform.localScale = Vector3.one;
		Hashtable iconScaleParam = new Hashtable();
		iconScaleParam.Add("scale", Vector3.one * 2);
		iconScaleParam.Add("time", 0.3f);
		iconScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
		iTween.ScaleFrom(ScaledIcon, iconScaleParam);
		
		// One AddGoldTips label serves all tip types; it is moved under the icon's parent and
		// placed 0.08 world units below the icon.
		this.mView.AddGoldTips.transform.SetParent ( ScaledIcon.transform.parent );
		this.mView.AddGoldTips.gameObject.SetActive(true);
		this.mView.AddGoldTips.transform.localScale = Vector3.one;
		this.mView.AddGoldTips.transform.position = ScaledIcon.transform.position + Vector3.down * 0.08f;
		this.mView.AddGoldTips.text = LTLocalization.Get(920000012, AddCount);
		this.mView.AddGoldTips.color = Labelcolor;
		
		Hashtable tipsScaleParam = new Hashtable();
		tipsScaleParam.Add("scale", Vector3.one * 2);
		tipsScaleParam.Add("time", 0.3f);
		tipsScaleParam.Add("easeType", iTween.EaseType.easeOutCirc);
		iTween.ScaleFrom(this.mView.AddGoldTips.gameObject, tipsScaleParam);
		
		GameObject ef = GUIBridge.Instance.CreatEffect("fx_ui_gift_flash");
		ef.transform.SetParent(ScaledIcon.transform);
		ef.transform.localScale = Vector3.one;
		ef.transform.localPosition = Vector3.zero;
		GameObject.Destroy(ef, 1.0f);
		
		// Change2FirstRow does nothing if the first row is already showing; otherwise it undoes
		// the switch made for Frag.
		yield return new WaitForSeconds(1.2f);
		this.mView.AddGoldTips.gameObject.SetActive(false);
		AddCount = 0;

		Change2FirstRow();
	}

	/// <summary>
	/// Last computed count of remaining recovery steps; it starts at -1 so the first countdown
	/// frame always refreshes the info.
	/// </summary>
	int temp = -1;

	private bool isChangeEff;

	protected override void Update()
	{
		base.Update ( );

		// The return below exits Update entirely, but the effect block runs only on odd frames, so
		// it is not skipped.
		if( Time.frameCount % 2 == 0 )
		{
			#region VIGOR AUTO RECOVER
			if( null == this.mView.AddTimeTips )
			{
				return;
			}

			// The timer shows only while vigor is below its maximum and the next recovery time is
			// still ahead of server time.
			if( PlayerPrefsBridge.Instance.Vigor < PlayerPrefsBridge.Instance.MaxVigor )
			{
				this.mView.AddTimeTips.gameObject.SetActive( true );

				if( PlayerPrefsBridge.Instance.ReceiveVigorTime > GameClient.ServerTime )
				{
					long speed = GameSetting.Instance.DungeonsVigorSpeed;
					// count is the time left until ReceiveVigorTime, and mod is the part before
					// the next single step. Example: speed 300 and count 700 give mod 100, shown
					// in MMSS format, and tcount = ceil(700 / 300) = 3.
					long count = ( PlayerPrefsBridge.Instance.ReceiveVigorTime - GameClient.ServerTime );
					
					long mod = count % GameSetting.Instance.DungeonsVigorSpeed;
					
					string timeStr = GUIBridge.ConvertToTimeString( mod, 0, false, GUIBridge.TimeFormat.MMSS );
					
					this.mView.AddTimeTips.text = timeStr;
					
					int tcount = ( int )Mathf.Ceil( ( float )count / ( float )speed );
					
					// When tcount drops, e.g. from 3 to 2, a step has been recovered, so the
					// controller refreshes the player info.
					if( temp != tcount )
					{
						mTopController.UpdatePlayerInfo();
					}
					
					temp = tcount;
				}
				else
				{
					this.mView.AddTimeTips.gameObject.SetActive( false );
				}
			}
			else
			{
				this.mView.AddTimeTips.gameObject.SetActive( false );
			}
			#endregion 
		}
		
		if ( isChangeEff && Time.frameCount % 2 == 1 )
		{
			bool f = false;
			// A missing icon or effect counts as done, so it does not keep the retry flag alive.
			if ( null != this.mView.VigorIcon && null != this.mVigorEffect )
			{
				var w = this.mView.VigorIcon.GetComponent<UIWidget>();
				f = SetEffectQueue ( mVigorEffect, w );
			}
			else
			{
				f = true;
			}

			bool d = false;
			if ( null != this.mView.DiamondIcon && null != this.mDiamondEffect )
			{
				var w = this.mView.DiamondIcon.GetComponent<UIWidget>();
				d = SetEffectQueue ( mDiamondEffect, w );
			}
			else
			{
				d = true;
			}
			
			bool g = false;
			if ( null != this.mView.GoldIcon && null != this.mGoldEffect )
			{
				var w = this.mView.GoldIcon.GetComponent<UIWidget>();
				g = SetEffectQueue ( mGoldEffect, w );
			}
			else
			{
				g = true;
			}

			// The flag stays set until all three effects succeed; SetEffectQueue returns false
			// while an icon has no draw call yet.
			isChangeEff = !(g && d && f);
		}
	}

	public void SetTowerKeyTips ( UI_GameTips_Logic tips )
	{
		this.mPressTips = tips;
	}
	
	/// <summary>
	/// Raises isChangeEff so the effects are sorted again, and refreshes through GUIBridge's
	/// TopController rather than the cached mTopController.
	/// </summary>
	public void ShowUI ()
	{
		base.ShowUI ( false );
		isChangeEff = true;
		isChangingInfo = false;
		
		ResetTopUIState ();

		GUIBridge.Instance.TopController.UpdatePlayerInfo();
	}
	
	public void HideUI ()
	{
		// Closes the diamond breakdown so it is not left open on the next show.
		_HideDiamondInfo(null);

		base.HideUI ( false );
	}
	
	/// <summary>
	/// ChangeInfoBtn is always bound to the internal row swap. The vigor and diamond add buttons go
	/// through GUIBridge.SetCloseQuit, while gold gets its delegate directly. The key press handler
	/// sits on KeyNum's parent.
	/// </summary>
	public void SetTopViewBtnsDelegate( UIEventListener.VoidDelegate showPlayerInfoDelegate,
	                                   UIEventListener.VoidDelegate addVigorDelegate,
                                       UIEventListener.VoidDelegate addGoldDelegate,
					                   UIEventListener.VoidDelegate addDiamondDelegate,
	                                   UIEventListener.VoidDelegate vipDelegate,
	                                   UIEventListener.BoolDelegate checkVigorRecoverDelegate,
                                       UIEventListener.BoolDelegate checkKeyRecoverDelegate )
	{
		UIEventListener.Get(this.mView.ShowPlayerInfo).onClick = showPlayerInfoDelegate;
        UIEventListener.Get(this.mView.ChangeInfoBtn).onClick = ChangeTopInfo;

		GUIBridge.Instance.SetCloseQuit(this.mView.AddVigorBtn, addVigorDelegate);
		GUIBridge.Instance.SetCloseQuit(this.mView.AddDiamondBtn, addDiamondDelegate);
        UIEventListener.Get(this.mView.AddGoldBtn).onClick = addGoldDelegate;

		UIEventListener.Get(this.mView.VigorNum.gameObject).onPress = checkVigorRecoverDelegate;
		UIEventListener.Get(this.mView.KeyNum.transform.parent.gameObject).onPress = checkKeyRecoverDelegate;
	}
	
	public void HideRechargeBtn ()
	{
		this.mView.AddGoldBtn.SetActive(false);
		this.mView.AddVigorBtn.SetActive(false);
		this.mView.AddDiamondBtn.SetActive(false);
	}
	
	public void ShowRechargeBtn ()
	{
		this.mView.AddGoldBtn.SetActive(true);
		this.mView.AddVigorBtn.SetActive(true);
		this.mView.AddDiamondBtn.SetActive(true);
	}
	
	/// <summary>
	/// Restores scales that an interrupted ScaleFrom may have left mid-animation, and hides both
	/// tip labels; it does not stop a running _AddTips.
	/// </summary>
	private void ResetTopUIState()
	{
		this.mView.AddGoldTips.transform.localScale = Vector3.one;
		this.mView.AddGoldTips.gameObject.SetActive(false);
		this.mView.GoldIcon.transform.localScale = Vector3.one;

		this.mView.AddVigorTips.transform.localScale = Vector3.one;
		this.mView.AddVigorTips.gameObject.SetActive(false);
		this.mView.VigorIcon.transform.localScale = Vector3.one;

		AddCount = 0;
	}
	
	public void HideTopInfo ()
	{
		this.mView.TopInfo.SetActive(false);
	}
	
	public void ShowTopInfo ()
	{
		this.mView.TopInfo.SetActive(true);
		ResetTopUIState();
	}
	
	public void HideLeftTopInfo ()
	{
		this.mView.LeftInfoParent.SetActive(false);
	}
	
	public void ShowLeftTopInfo ()
	{
		this.mView.LeftInfoParent.SetActive(true);
	}

	#region

	/// <summary>
	/// Toggles whichever row is showing; obj is not read, so internal callers pass null.
	/// </summary>
	private void ChangeTopInfo(GameObject obj)
	{
		if (isChangingInfo)
		{
			return;
		}
		
		StartCoroutine(ChangeInfoAnimation());
	}

	/// <summary>
	/// Change2FirstRow and Change2SeconedRow swap only when their target row is hidden, and the
	/// isChangingInfo guard in ChangeTopInfo still applies.
	/// </summary>
	private void Change2FirstRow()
	{
		if (mView.TopFirstRowInfo.activeSelf)
		{
			return;
		}

		ChangeTopInfo(null);
	}

	private void Change2SeconedRow()
	{
		if (mView.TopSecondRowInfo.activeSelf)
		{
			return;
		}

		ChangeTopInfo(null);
	}

	/// <summary>
	/// Slides the outgoing row up 80 units in 0.25 s and waits 0.26 s so the tween has finished. It
	/// then snaps that row back to zero and hides it, and slides the other row down from 80 to its
	/// resting position. The second wait keeps the flag set until the slide-in ends.
	/// </summary>
	private IEnumerator ChangeInfoAnimation()
	{
		isChangingInfo = true;
		var up = (GameObject)null;
		var down = (GameObject)null;
		if (mView.TopFirstRowInfo.activeSelf)
		{
			up = mView.TopFirstRowInfo;
			down = mView.TopSecondRowInfo;

			mReturnFirstPageTime = Time.time + 5;
		}
		else
		{
			mReturnFirstPageTime = 0;

			up = mView.TopSecondRowInfo;
			down = mView.TopFirstRowInfo;
		}
		
		var downPos = Vector3.zero;
		var upPos = Vector3.up * 80;

		iTween.MoveTo(up, iTween.Hash("time", 0.25f, "islocal", true, "position", upPos, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.26f);

		up.transform.localPosition = downPos;
		up.SetActive(false);
		down.SetActive (true);
	
		iTween.MoveFrom(down, iTween.Hash("time", 0.25f, "islocal", true, "position", upPos, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.26f);

		isChangingInfo = false;
	}

	#endregion
	
	public void ActiveAddValueBtn()
	{
		this.mView.AddVigorBtn.SetActive ( true );
		this.mView.AddGoldBtn.SetActive ( true );
		this.mView.AddDiamondBtn.SetActive ( true );
	}
	
	public void HideAddValueBtn()
	{
		this.mView.AddVigorBtn.SetActive ( false );
		this.mView.AddGoldBtn.SetActive ( false );
		this.mView.AddDiamondBtn.SetActive ( false );
	}

	// top值使用

	public void UpdatePlayerInfo ( int worldTreeLvCount,
	                              int vipLvCount,
	                              int goldCount, int diamondCount,
	                              int vigorCount, int vigorMaxCount,
	                              int fragmentCount,
	                              int lucyCount, int keyCount )
	{
		// Each count goes straight into its label; vigor is shown as current/max, e.g. 12/60.
		this.mView.WorldTreeLv.text = LTLocalization.Get(920000007, worldTreeLvCount);
		this.mView.GoldNum.text =  string.Empty + goldCount;
		this.mView.DiamondNum.text =  string.Empty + diamondCount;
		this.mView.VigorNum.text = vigorCount + "/" + vigorMaxCount;
		this.mView.FragmentNum.text = string.Concat ( fragmentCount, string.Empty );

		// FragmentCount is optional in the view and skipped when absent.
		if (null != mView.FragmentCount)
		{
			this.mView.FragmentCount.text = string.Concat ( fragmentCount, string.Empty );
		}
		
		this.mView.LuckNum.text = string.Concat( lucyCount, string.Empty );
		this.mView.KeyNum.text = string.Concat( keyCount, string.Empty );
	}
	
	public void UpdateDiamond ( int diamondCount)
	{
		this.mView.DiamondNum.text =  string.Empty + diamondCount;
	}

	public void SetPlayerName( string name )
	{
		this.mView.PlyerName.text = name;
	}

	public void SetEffectState( bool isShow )
	{
		if ( null != this.mVigorEffect )
		{
			this.mVigorEffect.SetActive ( isShow );
		}
		
		if ( null != this.mGoldEffect )
		{
			this.mGoldEffect.SetActive ( isShow );
		}
		
		if ( null != this.mDiamondEffect )
		{
			this.mDiamondEffect.SetActive ( isShow );
		}
	}
	
	#region OVERRIDE PARENT	
	/// <summary>
	/// Deactivating first also stops any running coroutines. base.ClosedUI always receives 1.0,
	/// whatever delay is given, and then the click handlers are cleared.
	/// </summary>
	public override void ClosedUI(float delay = 0)
	{
		this.gameObject.SetActive(false);
		base.ClosedUI(1.0f);

		UIEventListener.Get(this.mView.ShowPlayerInfo).onClick = null;
		UIEventListener.Get(this.mView.ChangeInfoBtn).onClick = null;
		UIEventListener.Get(this.mView.AddVigorBtn).onClick = null;
		UIEventListener.Get(this.mView.AddGoldBtn).onClick = null;
		UIEventListener.Get(this.mView.AddDiamondBtn).onClick = null;
	}
	#endregion

	#endregion
	public Transform DiamondNumTran
	{
		get
		{
			return mView.DiamondNum.transform;
		}
	}

	public Transform GoldIconTran
	{
		get { return mView.GoldIcon.transform; }
	}

	public Transform VigorIconTran
	{
		get { return mView.VigorIcon.transform; }
	}
	
	UIPanel mAssetBarPanel;
	/// <summary>
	/// Gets or adds a UIPanel on the first row so the row draws as its own NGUI panel, at the given
	/// depth (default 49).
	/// </summary>
	public void SetAssetBarTopMost( int topPos = 49 )
	{
		mAssetBarPanel = mView.TopFirstRowInfo.GetComponent<UIPanel>();
		
		if ( null == mAssetBarPanel )
		{
			mAssetBarPanel = mView.TopFirstRowInfo.AddComponent<UIPanel>();
		}
		
		if( null != mAssetBarPanel )
		{
			mAssetBarPanel.depth = topPos;
		}
	}

    /// <summary>
    /// Toggles the clicked object's first child; the text is filled from the free and paid diamond
    /// counts only when turning it on. An object without children is ignored.
    /// </summary>
    void _OnShowDiamondInfo(GameObject btn)
    {
		if (btn.transform.childCount > 0)
		{
			bool isActive = btn.transform.GetChild(0).gameObject.activeSelf;
            btn.transform.GetChild(0).gameObject.SetActive(!isActive);
			UILabel label = btn.transform.GetChild(0).GetComponent<UILabel>();
			if (label != null && !isActive)
			{
                label.text = LTLocalization.Get(920100003, new object[] { PlayerPrefsBridge.Instance.FreeDiamond, PlayerPrefsBridge.Instance.PayDiamond });
			}
       }
    }

	void _HideDiamondInfo(GameObject btn)
	{
		if (mView.DiamondIcon.transform.childCount > 0)
		{
			mView.DiamondIcon.transform.GetChild(0).gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows either the fragment group or the vigor group, then flags the first row's UIGrid so
	/// NGUI repositions the remaining items.
	/// </summary>
	public void SetFragmentShow( bool isShow )
	{
		if (null != mView.FragmentCount)
		{
			mView.FragmentCount.transform.parent.gameObject.SetActive ( isShow );
		}
		
		if (null != mView.VigorIcon)
		{
			mView.VigorIcon.transform.parent.gameObject.SetActive ( !isShow );
		}

		// 更新位置
		var grid = mView.TopFirstRowInfo.GetComponent<UIGrid>();
		if ( null != grid )
		{
			grid.repositionNow = true;
		}
	}

	/// <summary>
	/// Places the effect one render queue above the target's draw call, so it draws just over the
	/// icon. The loop returns on its first pass, so only the first RenderQueueModifier found is
	/// updated. The method returns false when there are no modifiers or the widget has no draw call
	/// yet.
	/// </summary>
	public bool SetEffectQueue ( GameObject effect, UIWidget target )
	{
		if ( null==effect || null == target )
		{
			return false;
		}

		var tmods = effect.GetComponentsInChildren<RenderQueueModifier>( true );
		if ( null != tmods && null != target.drawCall )
		{
			for( int i=0; i<tmods.Length; i++ )
			{
				tmods[i].SetRenderQueue ( target.drawCall.renderQueue + 1 );
				return true;
			}
		}
		
		return false;
	}
}
