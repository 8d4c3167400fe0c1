/*
 * Plays short reward animations on a UI layer: a gold or spring pickup flying from a world point
 * into the top bar, an extra-reward item rising over the hero and dropping into a bag, map
 * treasure pieces flying to a map position, and a goods reward flying into a bag. Each public
 * entry point stores or takes a completion callback and starts a coroutine that chains iTween and
 * NGUI tweens with fixed waits, then invokes that callback. Update runs every frame to pin tip
 * widgets to projected world positions while the app is a MultiBaseApp, and closes the view
 * otherwise. OpenUI must run first because it caches mView, which every other method reads.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_SmallEvent_Logic : BaseUIView 
{
	/// <summary>
	/// 里面含有已经实例化的组件
	/// </summary>
	UI_SmallEvent_View mView;
	
	/// <summary>
	/// Set by GetRewrds and invoked once at the end of _GetRewrds; ClosedUI clears it, so it has to
	/// be invoked before ClosedUI runs.
	/// </summary>
	private UIOverDelegate mEnterUIDelegate;
	
	/// <summary>
	/// Completion callback for the extra-reward flows, set by ShowExtraRewardTip or
	/// ShowExtraReward, invoked by _ShowExtraReward or GetExtraRewardOver, and cleared by ClosedUI
	/// without being invoked.
	/// </summary>
	private UIEventListener.VoidDelegate mTipUIShowOver;
	
	private Vector3 mSmallEventPos;
	
	/// <summary>
	/// World point three units above the last small event; Update projects it each frame to keep
	/// TipsParent over the flying pickup.
	/// </summary>
	private Vector3 mSmallEventFlyOverPos;
	
	[HideInInspector]
	public Transform HeroHead;
	[HideInInspector]
    public Transform Controller;
	
	private UI_Goods_Element mGetRewardGoods;
	
	private UI_Goods_Element mExtraReward;
	
	/// <summary>
	/// Used as the asset name and, with the "assets_" prefix, as the bundle name when spawning the
	/// pickup model; Gold picks this one, any other SEvent picks mSpringRes.
	/// </summary>
	private string mGoldRes = "Gold";
	private string mSpringRes = "Spring";
	
	/// <summary>
	/// Set when Update finds a non-multi app and closes the view; nothing in this class clears it,
	/// so Update stays idle afterwards.
	/// </summary>
	private bool isdestroy = false;
	/// <summary>
	/// Caches the view before the base opens the UI; every other method dereferences mView, so this
	/// must be called first.
	/// </summary>
	public void OpenUI()
	{
		mView = gameObject.GetComponent<UI_SmallEvent_View>();
		base.OpenUI();
	}
	
	/// <summary>
	/// The delay argument is ignored and the view closes at once. Deactivating the GameObject also
	/// stops this behaviour's coroutines at their next yield. Both stored callbacks and the hero
	/// transforms are cleared and the extra-reward click handler removed, so a later show starts
	/// clean.
	/// </summary>
	public override void ClosedUI(float delay = 0f)
	{
		gameObject.SetActive(false);
		base.ClosedUI(0f);
		mEnterUIDelegate = null;
		mTipUIShowOver = null;
		HeroHead = null;
		Controller = null;
		UIEventListener.Get(mView.ExtraRewardBg).onClick = null;
	}
	/// <summary>
	/// lock target
	/// </summary>
	protected override void Update()
	{
		// Skips all work once closed, or while the scene bridge or its app is missing.
		if(!isdestroy && SceneBridge.Instance != null && SceneBridge.Instance.BaseApp != null)
		{
			if(SceneBridge.Instance.BaseApp is MultiBaseApp)
			{
				if(mView.ExtraRewardTip.activeSelf)
				{
					if(null!=HeroHead && null !=Controller)
					{
						// Mixes Controller's ground position with HeroHead's height, then goes
						// main-camera screen point, z cleared, to UI-camera world point, so the
						// tip follows the hero in UI space.
						Vector3 worldPos=new Vector3(Controller.position.x,HeroHead.position.y,Controller.position.z);
						Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
						screenPos.z = 0;
						mView.ExtraRewardTip.transform.position = GUIBridge.Instance.UICamera.ScreenToWorldPoint(screenPos);	
					}
				}
				if(mView.TipsParent.activeSelf)
				{
					Vector3 screenPos=Camera.main.WorldToScreenPoint(mSmallEventFlyOverPos);
					screenPos.z = 0;
					mView.TipsParent.transform.position = GUIBridge.Instance.UICamera.ScreenToWorldPoint(screenPos);
				}
			}
			else
			{
				// Set before ClosedUI so later frames fail the first check and do nothing.
				isdestroy=true;
				ClosedUI();
			}
		}
	}
	/// <summary>
	/// enterUI is invoked without a null check at the end of the sequence, so it must be non-null.
	/// </summary>
	public void GetRewrds(SmallEvent.SEvent type, Vector3 eventPos, float delayTime, UIOverDelegate enterUI)
	{
		mEnterUIDelegate = enterUI;
		StartCoroutine(_GetRewrds(type, eventPos, delayTime));
	}
	
	/// <summary>
	/// Timeline after delayTime: at 0 s the model spawns and flies out, at 0.6 s the tips label
	/// rises, at 1.1 s the model is destroyed and icons fly to the top bar, at 1.7 s player info
	/// refreshes, the callback runs and the view closes.
	/// </summary>
	IEnumerator _GetRewrds(SmallEvent.SEvent type, Vector3 eventPos, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		
		string modelRes = type == SmallEvent.SEvent.Gold ? mGoldRes : mSpringRes;
		
		// Spawned under UI_Root's parent, with its position then set in world units from eventPos.
		GameObject model = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + modelRes, modelRes, GUIBridge.UI_Root.parent);
		
		// Also stored for Update, which keeps TipsParent on this point while the model flies
		// there.
		mSmallEventFlyOverPos = eventPos + Vector3.up * 3f;
		
		if(model != null)
		{
			// The spring model is at half size; ScaleFrom then grows it from zero to this scale
			// over 0.8 s.
			model.transform.localScale = type == SmallEvent.SEvent.Gold ? Vector3.one : Vector3.one * 0.5f;
			model.transform.position = eventPos;
			
			Hashtable flyOutParam = new Hashtable();
			flyOutParam.Add("position", eventPos + Vector3.up * 3f);
			flyOutParam.Add("time", 0.8f);
			flyOutParam.Add("easeType", iTween.EaseType.easeOutQuart);
			
			iTween.MoveTo(model, flyOutParam);
			
			Hashtable minParam = new Hashtable();
			minParam.Add("scale", Vector3.zero);
			minParam.Add("time", 0.8f);
			minParam.Add("easeType", iTween.EaseType.linear);
			
			iTween.ScaleFrom(model, minParam);
			
			Hashtable flyParam = new Hashtable();
			// 1440 degrees on Y, four full turns during the 0.8 s rise.
			flyParam.Add("rotation", Vector3.up * 360f * 4);
			flyParam.Add("time", 0.8f);
			flyParam.Add("easeType", iTween.EaseType.easeOutCirc);
			
			iTween.RotateTo(model, flyParam);
		}
		
		yield return new WaitForSeconds(0.6f);
		
		UILabel getTips = type == SmallEvent.SEvent.Gold ? mView.GetGoldTips : mView.GetVigorTips;
		
		getTips.gameObject.SetActive(true);
		
		Hashtable tipsMoveParam = new Hashtable();
		tipsMoveParam.Add("position", getTips.transform.localPosition + Vector3.up * 60f);
		tipsMoveParam.Add("time", 0.8f);
		tipsMoveParam.Add("islocal", true);
		tipsMoveParam.Add("easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(getTips.gameObject, tipsMoveParam);
		
		mView.TipsParent.SetActive(true);
		
		yield return new WaitForSeconds(0.5f);
		
		GameObject.DestroyImmediate(model);
		model = null;
		
		Camera uiCamera = GUIBridge.Instance.UICamera;
		
		GameObject[] icons = type == SmallEvent.SEvent.Gold ? mView.GoldIcons : mView.VigorIcons;
		
		//如果找不到UI摄像机
		if(GUIBridge.Instance.UICamera == null)
		{
			// Fallback when the bridge has no UI camera: the first camera found under UI_Root.
			uiCamera = GUIBridge.UI_Root.GetComponentInChildren<Camera>();
		}
		
		// Going through viewport space maps the model's end point from the main camera into the UI
		// camera's world, where the icons live.
		Vector3 modleViewPoint = Camera.main.WorldToViewportPoint(eventPos + Vector3.up * 3f);
		Vector3 iconsCenterPoint = uiCamera.ViewportToWorldPoint(modleViewPoint);
		
		Transform targetIcon = type == SmallEvent.SEvent.Gold ? GUIBridge.Instance.TopController.MyVeiw.GoldIconTran : GUIBridge.Instance.TopController.MyVeiw.VigorIconTran;
		
		// Offsets below are in the parent's local units; multiplying by its x scale turns them
		// into world units. With a scale of 0.003, for example, a ±80 offset becomes ±0.24.
		float scaleCoefficent = transform.parent.localScale.x;
		
		// Midpoint between the start and the top-bar icon, pushed by up to 80 scaled units on each
		// axis, so the shared curve bends differently each time.
		Vector3 mainPathCenter = (iconsCenterPoint + targetIcon.position) / 2f + scaleCoefficent * (Vector3.right * Random.Range(80f, -80f) + Vector3.up * Random.Range(80f, -80f));
		
		GameObject exploreEffect = GUIBridge.Instance.CreatEffect("Fx_get_flash", eventPos + Vector3.up * 3f, Quaternion.identity, transform);
		if(exploreEffect != null)
		{
			GameObject.Destroy(exploreEffect, 0.5f);
			exploreEffect = null;
		}
		
		// Each icon starts within ±50 scaled units of the center, passes within ±20 of the shared
		// bend point and ends on the top-bar icon, with a random 0.1 to 0.3 s start delay so they
		// arrive staggered.
		for(int i = 0; i < icons.Length; ++i)
		{
			icons[i].SetActive(true);
			icons[i].transform.position = iconsCenterPoint + scaleCoefficent * (Vector3.right * Random.Range(50f, -50f) + Vector3.up * Random.Range(50f, -50f));
			
			Vector3[] path = new Vector3[]{
				icons[i].transform.position,
				mainPathCenter + scaleCoefficent * (Vector3.right * Random.Range(20f, -20f) + Vector3.up * Random.Range(20f , -20f)),
				targetIcon.position
			};
			
			Hashtable iconFlyParam = new Hashtable();
			iconFlyParam.Add("path", path);
			iconFlyParam.Add("delay", Random.Range(0.1f, 0.3f));
			iconFlyParam.Add("time", 0.5f);
			iconFlyParam.Add("easeType", iTween.EaseType.linear);
			
			iTween.MoveTo(icons[i], iconFlyParam);
		}
		
		yield return new WaitForSeconds(0.6f);
		
		// The callback must run before ClosedUI, which nulls mEnterUIDelegate.
		GUIBridge.Instance.TopController.UpdatePlayerInfo();
		
		mEnterUIDelegate();
		
		ClosedUI();
		
		// Still runs after ClosedUI because the coroutine only stops at its next yield.
		mView.TipsParent.SetActive(false);
	}
	/// <summary>
	/// Only stores the callback and position; it starts no animation.
	/// </summary>
	public void ShowExtraRewardTip(Vector3 pos, UIEventListener.VoidDelegate tipOver)
	{
		mTipUIShowOver = tipOver;
		
		mSmallEventPos = pos;
	}
	
	/// <summary>
	/// Fades the tip in over 1 s and floats the content label up 150 local units over 2 s. When the
	/// move ends, iTween calls HideExtraRewardTip by name on this GameObject, so renaming that
	/// method breaks the chain.
	/// </summary>
	void StartExtraRewardTipAnimation()
	{
		float time = 2f;
		
		mView.ExtraRewardTip.SetActive(true);
		
		TweenAlpha colorTwn = mView.ExtraRewardTip.GetComponent<TweenAlpha>();
		colorTwn.enabled = true;
		colorTwn.duration = 1f;
		colorTwn.PlayForward();
		
		GameObject label = mView.RewardContentTip.gameObject;
		
		iTween.MoveTo(label, iTween.Hash(
			"time", time,
			"position", label.transform.localPosition + Vector3.up * 150f,
			"islocal", true,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "HideExtraRewardTip",
			"oncompletetarget", gameObject
		));
	}
	
	/// <summary>
	/// Closing through ClosedUI clears mTipUIShowOver without invoking it.
	/// </summary>
	void HideExtraRewardTip()
	{
		mView.ExtraRewardTip.SetActive(false);
		
		ClosedUI();
		
	}
	/// <summary>
	/// Builds a goods element under GetRewardGoodsParent, restyles its name label and starts
	/// _ShowExtraReward; tipOver is invoked once the item reaches the bag.
	/// </summary>
	public void ShowExtraReward(Vector3 heroPos, Goods goods, UIEventListener.VoidDelegate tipOver)
	{
		mTipUIShowOver = tipOver;
		
		mView.ExtraReward.SetActive(true);
		
		mView.GetRewardGoodsParent.gameObject.SetActive(true);
		
		mView.ExtraRewardGetTip.SetActive(false);
		
		mView.RewardBag.SetActive(false);
		
		GameObject prefabInstance = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement,mView.GetRewardGoodsParent);
		
		if(prefabInstance != null)
		{
			prefabInstance.transform.parent = mView.GetRewardGoodsParent;
			prefabInstance.transform.localScale = Vector3.one;
			prefabInstance.transform.localPosition = Vector3.zero;
			
			mExtraReward = prefabInstance.GetComponent<UI_Goods_Element>();
			
			mExtraReward.SetValue(goods,false);
			
			mExtraReward.Name.fontSize = 30;
			mExtraReward.Name.transform.localPosition = Vector3.down * 70;
			// Reparenting keeps the label out of the element's zero-scale and spin tweens;
			// assigning parent keeps the world position, so the local position is applied again
			// below.
			mExtraReward.Name.transform.parent = mView.GetRewardGoodsParent;
			mExtraReward.Name.applyGradient = false;
			mExtraReward.Name.color = Color.white;
			mExtraReward.Name.effectDistance = Vector2.one * 2;
			mExtraReward.Name.effectColor = new Color(49f / 255f, 26f / 255f, 0 / 255f);
			mExtraReward.Name.fontStyle = FontStyle.Italic;
			
			
			mExtraReward.Name.gameObject.SetActive(true);
			mExtraReward.Name.transform.localScale = Vector3.one;
			mExtraReward.Name.transform.localPosition = Vector3.down * 70;			
		}
		
		StartCoroutine(_ShowExtraReward(heroPos));
	}
	
	IEnumerator _ShowExtraReward(Vector3 heroPos)
	{
		// Timeline: at 0 s the item rises and spins up from zero scale, at 1.25 s the name hides
		// and the item flies into RewardBag while shrinking, at 1.53 s it is hidden, the trail
		// destroyed and the callback run once.
		Vector3 heroViewPos = Camera.main.WorldToViewportPoint(heroPos);
		
		Vector3 heroScreenPos = GUIBridge.Instance.UICamera.ViewportToWorldPoint(heroViewPos);
		heroScreenPos.z = 0;
		
		mView.GetRewardGoodsParent.position = heroScreenPos;
		
		mExtraReward.transform.localScale = Vector3.zero;
		
		mView.GetRewardGoodsParent.gameObject.SetActive(true);
				
		// A rise of 100 local units, converted to world units by UI_Root's y scale.
		heroScreenPos += Vector3.up * 100 * GUIBridge.UI_Root.localScale.y;
		
		Hashtable raiseUpParam = new Hashtable();
		raiseUpParam.Add("position", heroScreenPos);
		raiseUpParam.Add("islocal", false);
		raiseUpParam.Add("time", 0.8f);
		
		iTween.MoveTo(mView.GetRewardGoodsParent.gameObject, raiseUpParam);
		
		
		TweenRotation tweenRotation = mExtraReward.gameObject.AddComponent<TweenRotation>();
		
		tweenRotation.from = Vector3.zero;
		tweenRotation.to = Vector3.up * 360f;
		tweenRotation.duration = 0.8f;
		tweenRotation.PlayForward();
		
		Hashtable raiseScaleParam = new Hashtable();
		raiseScaleParam.Add("scale", Vector3.one);
		raiseScaleParam.Add("time", 0.8f);
		raiseScaleParam.Add("easetype", iTween.EaseType.linear);
		
		iTween.ScaleTo(mExtraReward.gameObject, raiseScaleParam);
		
		yield return new WaitForSeconds(0.8f + 0.45f);
		
		tweenRotation.enabled = false;
		
		mExtraReward.Name.gameObject.SetActive(false);
		
		GameObject trailEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail_y_s");
		
		if(trailEffect != null)
		{
			// Kept inactive while it is reparented and placed, so it first appears at the item.
			trailEffect.SetActive(false);
			trailEffect.transform.parent = mView.GetRewardGoodsParent;
			trailEffect.transform.localScale = Vector3.one;
			trailEffect.transform.localPosition = Vector3.zero;
			
			trailEffect.SetActive(true);
		}
		
		Hashtable getParam = new Hashtable();
		getParam.Add("position", mView.RewardBag.transform.position);
		getParam.Add("islocal", false);
		getParam.Add("time", 0.35f);
		
		iTween.MoveTo(mView.GetRewardGoodsParent.gameObject, getParam);
		
		Hashtable getScaleParam = new Hashtable();
		getScaleParam.Add("scale", Vector3.one * 0.01f);
		getScaleParam.Add("time", 0.35f);
		
		iTween.ScaleTo(mView.GetRewardGoodsParent.gameObject, getScaleParam);
		
		// Ends 0.07 s before the 0.35 s move finishes, so the item disappears just before it lands
		// on the bag.
		yield return new WaitForSeconds(0.35f - 0.07f);
		
		mView.GetRewardGoodsParent.gameObject.SetActive(false);
		
		if(trailEffect != null)
		{
			trailEffect.SetActive(false);
			
			GameObject.DestroyImmediate(trailEffect);
			
			trailEffect = null;			
		}
		if(mTipUIShowOver!=null)
		{
			mTipUIShowOver(null);
			mTipUIShowOver = null;			
		}
	}
	
	/// <summary>
	/// Shows the item with its prompt and arms a click on ExtraRewardBg that runs
	/// GetRewardDelegate.
	/// </summary>
	void ShowExtraRewardIcon()
	{
		mView.GetRewardGoodsParent.gameObject.SetActive(true);
		
		mView.ExtraRewardGetTip.SetActive(true);
		
		UIEventListener.Get(mView.ExtraRewardBg).onClick = GetRewardDelegate;
	}
	void GetRewardDelegate(GameObject btn)
	{
		// Cleared first so further clicks cannot start a second trail.
		UIEventListener.Get(mView.ExtraRewardBg).onClick = null;
		
		mView.RewardBag.SetActive(true);
		
		mView.GetRewardGoodsParent.gameObject.SetActive(false);
		
		mView.ExtraRewardGetTip.SetActive(false);
		
		// If no trail effect is created, no completion message follows and mTipUIShowOver is not
		// invoked from here.
		GameObject trailEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
		
		
		
		if(trailEffect != null)
		{
			trailEffect.SetActive(false);
			trailEffect.transform.parent = this.transform;
			trailEffect.transform.position = mView.GetRewardGoodsParent.position;
			trailEffect.transform.localRotation = Quaternion.identity;
			trailEffect.transform.localScale = Vector3.one;
			
			trailEffect.SetActive(true);
			
			// iTween sends GetExtraRewardOver to this GameObject by name after the 0.3 s flight.
			iTween.MoveTo(trailEffect, iTween.Hash(
				"time", 0.3f,
				"position", mView.RewardBag.transform.position,
				"islocal", false,
				"easetype", iTween.EaseType.easeOutQuad,
				"oncomplete", "GetExtraRewardOver",
				"oncompletetarget", gameObject
			));
		}
		
	}
	
	/// <summary>
	/// Invokes mTipUIShowOver without a null check, so it must still be set; ClosedUI would have
	/// cleared it.
	/// </summary>
	void GetExtraRewardOver()
	{
		mTipUIShowOver(null);
		
		mTipUIShowOver = null;
	}
	
	
	public void GetMapTreasurePieces(Transform hero, Vector3 mapScreenPos, UIEventListener.VoidDelegate completeAnimCb)
	{
		StartCoroutine(_GetMapTreasurePieces(hero, mapScreenPos, completeAnimCb));
	}
	
	IEnumerator _GetMapTreasurePieces(Transform hero, Vector3 mapScreenPos, UIEventListener.VoidDelegate completeAnimCb)
	{
		// Camera taps stay blocked until the pieces vanish near the end of the sequence.
		GameCamera.Instance.ForbitTap = true;
		
		Vector3 heroViewPos = Camera.main.WorldToViewportPoint(hero.position);
		
		Vector3 heroScreenPos = GUIBridge.Instance.UICamera.ViewportToWorldPoint(heroViewPos);
		heroScreenPos.z = 0;
		
		//设置到主角的头上
		mView.MapTreasurePiecesParent.transform.position = heroScreenPos;
		
		// The pieces start at zero scale and grow to twice their size while the parent rises 100
		// scaled units over 0.8 s.
		mView.MapTreasurePieces.transform.localScale = Vector3.zero;
		
		mView.MapTreasurePiecesParent.SetActive(true);
				
		heroScreenPos += Vector3.up * 100 * GUIBridge.UI_Root.localScale.y;
		
		Hashtable raiseUpParam = new Hashtable();
		raiseUpParam.Add("position", heroScreenPos);
		raiseUpParam.Add("islocal", false);
		raiseUpParam.Add("time", 0.8f);
		
		iTween.MoveTo(mView.MapTreasurePiecesParent, raiseUpParam);
		
		
		TweenRotation tweenRotation = mView.MapTreasurePieces.gameObject.AddComponent<TweenRotation>();
		
		tweenRotation.from = Vector3.zero;
		tweenRotation.to = Vector3.up * 360f;
		tweenRotation.duration = 0.8f;
		tweenRotation.PlayForward();
		
		Hashtable raiseScaleParam = new Hashtable();
		raiseScaleParam.Add("scale", Vector3.one * 2);
		raiseScaleParam.Add("time", 0.8f);
		raiseScaleParam.Add("easetype", iTween.EaseType.linear);
		
		iTween.ScaleTo(mView.MapTreasurePieces, raiseScaleParam);
		
		yield return new WaitForSeconds(0.8f + 0.45f);
		
		GameObject trailEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail_y_s");
		
		if(trailEffect != null)
		{
			trailEffect.SetActive(false);
			trailEffect.transform.parent = mView.MapTreasurePiecesParent.transform;
			trailEffect.transform.localScale = Vector3.one;
			trailEffect.transform.localPosition = Vector3.zero;

			trailEffect.SetActive(true);
		}
		
		Hashtable getParam = new Hashtable();
		getParam.Add("position", mapScreenPos);
		// Local move, so mapScreenPos is read in the parent's local space, not as a world point.
		getParam.Add("islocal", true);
		getParam.Add("time", 0.35f);
		
		iTween.MoveTo(mView.MapTreasurePiecesParent, getParam);
		
		Hashtable getScaleParam = new Hashtable();
		getScaleParam.Add("scale", Vector3.one * 0.01f);
		getScaleParam.Add("time", 0.35f);
		
		iTween.ScaleTo(mView.MapTreasurePiecesParent, getScaleParam);
		
		yield return new WaitForSeconds(0.35f - 0.07f);
		
		mView.MapTreasurePiecesParent.SetActive(false);

		GameCamera.Instance.ForbitTap = false;
		
		if(trailEffect != null)
		{
			trailEffect.SetActive(false);
			
			GameObject.DestroyImmediate(trailEffect);
			
			trailEffect = null;			
		}
		
		if(completeAnimCb != null)
		{
			completeAnimCb(null);
			
			completeAnimCb = null;
		}
	}
	
	/// <summary>
	/// completeAnimCb may be null; if set, it is called once with null when the animation ends.
	/// </summary>
	public void GetReward(Transform hero, Goods reward, UIEventListener.VoidDelegate completeAnimCb)
	{
		StartCoroutine(_GetReward(hero, reward, completeAnimCb));
	}
	
	/// <summary>
	/// Timeline: at 0 s the element grows from zero, rises 150 scaled units and spins; at 1.35 s it
	/// flies to GetRewardBag over 0.55 s while shrinking; at 1.65 s the bag swells to 1.5; at 1.85
	/// s the bag settles back over 0.15 s and the element hides; at 2.35 s the bag hides and the
	/// callback runs. If no element can be created, the bag is hidden and the callback runs at
	/// once.
	/// </summary>
	IEnumerator _GetReward(Transform hero, Goods reward, UIEventListener.VoidDelegate completeAnimCb)
	{
		Vector3 heroViewPos = Camera.main.WorldToViewportPoint(hero.position);
		
		Vector3 heroScreenPos = GUIBridge.Instance.UICamera.ViewportToWorldPoint(heroViewPos);
		heroScreenPos.z = 0;
		
		GameObject goodsElement = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement,mView.GetRewardGoodsParent);
		
		if(goodsElement != null)
		{
			goodsElement.transform.parent = mView.GetRewardGoodsParent;
				
			goodsElement.transform.localScale = Vector3.zero;
			
			goodsElement.transform.position = heroScreenPos;
				
			goodsElement.gameObject.SetActive(true);
			
			mGetRewardGoods = goodsElement.GetComponent<UI_Goods_Element>();
			 
			mGetRewardGoods.SetValue(reward,false);
			
			// The count label is shown only when Count is greater than 1.
			mGetRewardGoods.CountLabel.gameObject.SetActive(reward.Count > 1);
			
			// Moved to the goods parent so the element's zero-scale and spin don't apply to it;
			// the local position is measured from the element's.
			mGetRewardGoods.Name.transform.parent = mView.GetRewardGoodsParent;
			mGetRewardGoods.Name.transform.localPosition = mGetRewardGoods.transform.localPosition + Vector3.down * 60;
			mGetRewardGoods.Name.fontSize = 30;
			mGetRewardGoods.Name.color = Color.white;
			mGetRewardGoods.Name.applyGradient = false;
			mGetRewardGoods.Name.effectStyle = UILabel.Effect.Outline8;
			mGetRewardGoods.Name.transform.localScale = Vector3.one;
			mGetRewardGoods.Name.effectDistance = Vector2.one * 2;
			mGetRewardGoods.Name.effectColor = new Color(49f / 255f, 26f / 255f, 0 / 255f);
			mGetRewardGoods.Name.fontStyle = FontStyle.Italic;
			
			mGetRewardGoods.Name.gameObject.SetActive(true);
			mGetRewardGoods.Name.transform.localPosition = mGetRewardGoods.transform.localPosition + Vector3.down * 60;
				
			heroScreenPos += Vector3.up * 150 * GUIBridge.UI_Root.localScale.y;
			
			Hashtable raiseUpParam = new Hashtable();
			raiseUpParam.Add("position", heroScreenPos);
			raiseUpParam.Add("islocal", false);
			raiseUpParam.Add("time", 0.8f);
			
			iTween.MoveTo(mView.GetRewardGoodsParent.gameObject, raiseUpParam);
			
			Hashtable raiseScaleParam = new Hashtable();
			raiseScaleParam.Add("scale", Vector3.one);
			raiseScaleParam.Add("time", 0.8f);
			raiseScaleParam.Add("easetype", iTween.EaseType.linear);
			
			iTween.ScaleTo(mGetRewardGoods.gameObject, raiseScaleParam);
			
			
			TweenRotation tweenRotation = mGetRewardGoods.gameObject.AddComponent<TweenRotation>();
			
			tweenRotation.from = Vector3.zero;
			tweenRotation.to = Vector3.up * 360f;
			tweenRotation.duration = 0.8f;
			tweenRotation.PlayForward();
			
			yield return new WaitForSeconds(0.8f + 0.55f);
			
			tweenRotation.enabled = false;
			
			mView.GetRewardBag.SetActive(true);
			
			mGetRewardGoods.Name.gameObject.SetActive(false);
			
			GameObject trailEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail_y_s");
			
			if(trailEffect != null)
			{
				trailEffect.SetActive(false);
				trailEffect.transform.parent = mView.GetRewardGoodsParent;
				trailEffect.transform.localScale = Vector3.one;
				trailEffect.transform.localPosition = Vector3.zero;
	
				trailEffect.SetActive(true);
			}
			
			Hashtable getMoveParam = new Hashtable();
			getMoveParam.Add("position", mView.GetRewardBag.transform.position);
			getMoveParam.Add("islocal", false);
			getMoveParam.Add("time", 0.55f);
			
			iTween.MoveTo(mView.GetRewardGoodsParent.gameObject, getMoveParam);
			
			Hashtable getScaleParam = new Hashtable();
			getScaleParam.Add("scale", Vector3.one * 0.01f);
			getScaleParam.Add("time", 0.55f);
			
			iTween.ScaleTo(mView.GetRewardGoodsParent.gameObject, getScaleParam);
			
			// Starts the bag swell 0.25 s before the element's flight ends, so the bag grows as
			// the item reaches it.
			yield return new WaitForSeconds(0.55f - 0.25f);
			
			Hashtable bagScaleBigParam = new Hashtable();
			bagScaleBigParam.Add("scale", Vector3.one * 1.5f);
			bagScaleBigParam.Add("time", 0.2f);
			bagScaleBigParam.Add("easetype", iTween.EaseType.easeInCubic);
			
			iTween.ScaleTo(mView.GetRewardBag, bagScaleBigParam);
			
			yield return new WaitForSeconds(0.2f);
			
			if(trailEffect != null)
			{
				trailEffect.SetActive(false);
				
				GameObject.DestroyImmediate(trailEffect);
				
				trailEffect = null;			
			}
			
			Hashtable bagScaleRecoverParam = new Hashtable();
			bagScaleRecoverParam.Add("scale", Vector3.one);
			bagScaleRecoverParam.Add("time", 0.15f);
			bagScaleRecoverParam.Add("easetype", iTween.EaseType.easeOutCubic);
			iTween.ScaleTo(mView.GetRewardBag, bagScaleRecoverParam);
			
			mGetRewardGoods.gameObject.SetActive(false);
			
			yield return new WaitForSeconds(0.5f);
		}
		
		mView.GetRewardBag.SetActive(false);
		
		if(completeAnimCb != null)
		{
			completeAnimCb(null);
			completeAnimCb = null;
		}
	}
	
	public void OnDestroy()
	{
	}
}
