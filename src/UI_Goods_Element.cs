/*
 * Displays one goods slot in the NGUI interface. SetValue takes a goods record and fills the icon,
 * name, count, quality frame and an optional frame glow. Fragments and gift packs get their own
 * layouts and load icons from different texture bundles. Icon textures arrive through asynchronous
 * AssetsBridge callbacks, so the rest of the slot is laid out before the image appears. Later
 * calls toggle overlays such as the disable mask, unknown tint, tick, add/minus tips and luck
 * tips, while SetTopDepth, ResetDepth and CancleTopDepth lift the slot above other UI and put it
 * back.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc;

public class UI_Goods_Element : MonoBehaviour {
	private int mBagPos;
	public int BagPos {
		set{mBagPos = value;}
		get{return mBagPos;}
	}
	
	/// <summary>
	/// Set from goods.Idx in SetValue, and passed as the goods id when the guide info view is
	/// opened by a click.
	/// </summary>
	private int mId;
	public int Id {
		set{mId = value;}
		get{return mId;}
	}
	
	public UITexture Icon;
	public UILabel Name;
	public UISprite New;
	public UIWidget Choosed;
	public UILabel CountLabel;
	public UISprite FragmentBg;

	/// <summary>
	/// Set from goods.Count in SetValue, and passed as the count to ShowGoodsGuideInfo.
	/// </summary>
	private int mCount;
	public int Count{
		set{mCount = value;}
		get{return mCount;}
	}
	
	private int mGoodsExpValue;
	public int GoodsExpValue{
		set{mGoodsExpValue = value;}
		get{return mGoodsExpValue;}
	}
		
	private GameObject mSelectedEffect;

	private string mDescription;
	
	private string mGoodsName;
	
	/// <summary>
	/// Holds the last goods passed to SetValue, which is null after a null call.
	/// ActiveQualityEffect reads its quality, so SetValue must run first.
	/// </summary>
	private WelbeDex.Classes.DataDesc.Serialize.Goods mGoods;
	
	public UISprite[] GoodsFrame;
	
	/// <summary>
	/// Holds the frame glow created by SetValue. Only one is kept: the previous glow is destroyed
	/// before a new one is made, and OnDestroy destroys the last.
	/// </summary>
	private GameObject mFrameEffect;
	
	public UISprite GoodsFG;
	
	public UISprite Unknown;//未解锁、不可见道具
	
	public GameObject Disable;
	
	public GameObject GiftStarParent;
	
	public UISprite[] GiftStars;

	private GameObject mQualityEffect;
	
	public UISprite AddBtn;
	
	public UILabel LuckTips;
	
	public UISprite TickIcon;
	
	public UISprite AddTips;
	public UISprite MinusTips;

	private int mTalkingIconWith = 114;

	/// <summary>
	/// -1 means the width is not captured yet. SetValue records the icon's authored width on the
	/// first non-null goods and restores it on every later call, so a gift pack's shrunken icon
	/// does not carry over to the next goods.
	/// </summary>
	private int mOriginIconWidth = -1;

	/// <summary>
	/// True while SetGiftInfo has hidden CountLabel. SetValue shows the label again and clears this
	/// flag when a non-gift goods follows.
	/// </summary>
	private bool mCountHiddenByGift;

	/// <summary>
	/// Set only by ActiveGuideInfoBtn with a non-null value. OpenGoodsGuideInfo does nothing while
	/// it is null.
	/// </summary>
	private GameApp myGameApp;

	void Awake () {
	}
	
	public void SetValue(WelbeDex.Classes.DataDesc.Serialize.Goods goods,bool showFrameEffect  = false) {
		mGoods = goods;
		
		// Cleared first so the previous goods' icon does not show while the new texture loads, or
		// when goods is null.
		Icon.mainTexture = null;
		// Null goods blanks both labels and hides the icon. Frames, effects and the other overlays
		// keep their earlier state, and Name and CountLabel must be assigned on this path.
		if(goods==null){
			Name.text = string.Empty;
			CountLabel.text = string.Empty;
			Icon.enabled=false;
			return;
		}
		mId = goods.Idx;
		mCount = goods.Count;
		Icon.material = null;
		if(mOriginIconWidth < 0) {mOriginIconWidth = Icon.width;}
		
		if(goods.GType == WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsType.Item) {
			Serialize.Item item = (Serialize.Item)goods;
			// Fragments load their icon from the head-portrait bundle in SetFragmentInfo. Other
			// item types hide the fragment background and use the goods icon bundle.
			if(item.IType == Serialize.Item.Type.Fragment) {
				SetFragmentInfo(item);
			} else {
				if(FragmentBg!=null){
					FragmentBg.gameObject.SetActive(false);
				}

				// The load is asynchronous. The callback checks Icon because OnDestroy may have
				// run and nulled it before the texture arrives.
				AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goods.Icon, delegate(Texture tex){
					if(Icon != null && tex != null)	{Icon.mainTexture = tex;}
				});
			}
		} else if (goods.GType == Serialize.Goods.GoodsType.GiftPack) {
			SetGiftInfo(goods);
		} else {
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goods.Icon, delegate(Texture tex){
				if(tex != null) {Icon.mainTexture = tex;}
			});
		}
		
		// For every non-null goods, the icon is re-enabled and reset to its recorded width, which
		// undoes a null call or an earlier gift-pack shrink.
		Icon.enabled=true;
		Icon.width = mOriginIconWidth;
		if(goods.GType == Serialize.Goods.GoodsType.Item) {//道具
		}
		else if(goods.GType == Serialize.Goods.GoodsType.GiftPack) {//游戏礼包
			// Gift packs get an icon half the width of the first frame sprite, which assumes
			// GoodsFrame holds at least one element.
			Icon.width = GoodsFrame[0].width/2;//缩小
		}
		
		if(CountLabel!=null){
			if(mCountHiddenByGift && goods.GType != Serialize.Goods.GoodsType.GiftPack) {CountLabel.gameObject.SetActive(true); mCountHiddenByGift = false;}
			int wan=0;
			// Large counts use a localized format with the count in units of ten thousand. The
			// division is integer, so 25000 gives 2 and 19999 gives 1. Negative counts show an
			// empty label.
			if(goods.Count>=10000){
				wan = Mathf.RoundToInt(goods.Count/10000);
				CountLabel.text= LTLocalization.Get(920000003,new System.Object[]{wan});
			}else if(goods.Count>=0){
				CountLabel.text = goods.Count.ToString();
			}else{
	            CountLabel.text = string.Empty;
			}
			CountLabel.MakePixelPerfect();
		}
		
		if(Name != null) {
			Name.text = goods.Name;
		}

		if (GoodsFrame != null) {
			// Frame sprites are set whenever the array exists. The glow is rebuilt only when
			// showFrameEffect is true; otherwise an existing glow stays.
			SetGoodsFrame((int)goods.GoodsQuality);
			if (showFrameEffect) {
				if(mFrameEffect != null) {
					Destroy(mFrameEffect);
					mFrameEffect = null;
				}
				// White and unlisted qualities return null, which leaves the slot without a glow.
				mFrameEffect = GetGoodsFrameEffect(goods.GoodsQuality);
				if(mFrameEffect != null) {
					mFrameEffect.SetActive(false);
					mFrameEffect.transform.parent = this.transform;
					mFrameEffect.transform.localScale = Vector3.one;
					mFrameEffect.transform.localPosition = Vector3.zero;
					mFrameEffect.SetActive(true);
				}
			}
        }
	}
	
	/// <summary>
	/// 通过int型设置道具品质框
	/// </summary>
	/// <param name="quality">Quality.</param>
	public void SetGoodsFrame(int quality) {
		if(GoodsFrame != null) {
			// For example, quality 3 sets every non-null frame sprite to "level_3".
			string sprite= "level_" + quality;
			for(int i = 0; i < GoodsFrame.Length; i++) {
				if(GoodsFrame[i] != null) {GoodsFrame[i].spriteName = sprite;}
			}
		}
	}
	/// <summary>
	/// 用于限制道具名名称的长度
	/// </summary>
	/// <param name="length">Length.</param>
	public void AdjustNameLength(int length) {
		// Cuts the name to length - 1 characters plus an ellipsis, so length 5 turns "abcdefg"
		// into "abcd...". When the name is longer than length, length must be at least 1 for
		// Substring to accept it.
		string name = Name.text;
		if(name.Length > length) {
			Name.text = name.Substring(0, length - 1) + "...";
		}
	}
	
	private void SetFragmentInfo(WelbeDex.Classes.DataDesc.Serialize.Item fragment) {
		// Fragment icons come from the head-portrait bundle. The foreground sprite shown below is
		// not hidden again anywhere in this class.
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, fragment.Icon, delegate(Texture tex){
			if(tex != null) {Icon.mainTexture = tex;}
		});
		if(FragmentBg!=null){
			FragmentBg.gameObject.SetActive(true);
		}
		if(GoodsFG!=null){
			GoodsFG.gameObject.SetActive(true);
		}
	}
	
	private void SetGiftInfo(WelbeDex.Classes.DataDesc.Serialize.Goods goods) {
		AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, goods.Icon, delegate(Texture tex){
			if(tex != null) {Icon.mainTexture = tex;}
		});
		if(CountLabel!=null){
			// This hides the count label, and SetValue still sets its text afterward. SetValue
			// turns it back on for later non-gift items.
			CountLabel.gameObject.SetActive(false);
			mCountHiddenByGift = true;
		}
		if(GoodsFG!=null){
			GoodsFG.gameObject.SetActive(true);
		}
		if(FragmentBg!=null){
			FragmentBg.gameObject.SetActive(false);
		}
		SetGiftQualityStar(goods.GoodsQuality);
	}
	
	/// <summary>
	/// 将ui设置为深度为50的最顶层
	/// </summary>
	public void SetTopDepth() {
		// Wraps the slot in a new UIPanel at depth 50 so it draws above its siblings. The wrapper
		// takes the slot's local position under the same parent and sits on layer 5 (Unity's UI
		// layer), and the slot is then moved into it. Setting the parent keeps world position, so
		// the slot stays in place on screen.
		GameObject topDepthGo = new GameObject("TopDepth");
		topDepthGo.layer = 5; 
		topDepthGo.transform.parent = this.transform.parent;
		topDepthGo.transform.localScale = Vector3.one;
		topDepthGo.transform.localPosition = this.transform.localPosition;
		UIPanel panel = topDepthGo.AddComponent<UIPanel>();
		panel.depth = 50;
		this.transform.parent = topDepthGo.transform;
	}
	
	/// <summary>
	/// 退出；当一个ui置于最顶层时，选择其他操作需要撤销时调用
	/// </summary>
	public void CancleTopDepth() {
		// Treats the current parent as the wrapper whenever it has a UIPanel. The slot moves up to
		// that wrapper's parent and the wrapper is destroyed; without a UIPanel on the parent,
		// nothing changes.
		GameObject topDepthGo = this.transform.parent.gameObject;
		if(topDepthGo.GetComponent<UIPanel>() != null) {
			this.transform.parent = topDepthGo.transform.parent;
			Destroy(topDepthGo);
		}
	}
	
	/// <summary>
	/// 按美术方提供的颜色分类规则，生成道具框的显示效果
	/// 按颜色不同
	/// </summary>
	/// <returns>The goods frame effect.</returns>
	/// <param name="quality">Quality.</param>
	private GameObject GetGoodsFrameEffect(WelbeDex.Classes.DataDesc.DescObject.Quality quality) {
		GameObject resultGo = null;
		switch(quality) {
		case WelbeDex.Classes.DataDesc.DescObject.Quality.White: break;
		case WelbeDex.Classes.DataDesc.DescObject.Quality.Green: resultGo = GUIBridge.Instance.CreatEffect("Fx_ui_object_b"); break;
		case WelbeDex.Classes.DataDesc.DescObject.Quality.Blue: resultGo = GUIBridge.Instance.CreatEffect("Fx_ui_object_y"); break;
		case WelbeDex.Classes.DataDesc.DescObject.Quality.Gold: resultGo = GUIBridge.Instance.CreatEffect("Fx_ui_object_p"); break;
		default: break;
		}
		return resultGo;
	}
	
	/// <summary>
	/// 置为禁用蒙版状态，在交易、购买、制作界面将无法购买或购买物品时设置为此状态
	/// </summary>
	public void SetDisableState(bool disable) {
		if(Disable != null) {
			Disable.SetActive(disable);
		}
        // CountLabel is shown or hidden opposite to the mask even when Disable is missing, and it
        // is not null-checked, so it must be assigned.
        CountLabel.gameObject.SetActive(!disable);
    }
	
	public void SetUnknownState(bool active) {
		if(Unknown == null) { return ;}
		Unknown.gameObject.SetActive(active);
		// The near-black icon tint and the black frame tint are applied for either value of
		// active, and this method does not restore them. GoodsFrame must be non-null once Unknown
		// exists.
		Icon.color = new Color(0.003921569f, 0.003921569f, 0.003921569f);
		for(int i = 0; i < GoodsFrame.Length; i++) {
			if(GoodsFrame[i] != null) {
				GoodsFrame[i].color = new Color(0.0f, 0.0f, 0.0f);
			}
		}
	}
	
	/// <summary>
	/// 设置礼包星级情况
	/// </summary>
	/// <param name="quality">Quality.</param>
	private void SetGiftQualityStar(WelbeDex.Classes.DataDesc.DescObject.Quality quality) {
		// Needs GiftStarParent and five non-null stars; otherwise nothing changes.
		if(GiftStarParent == null || GiftStars.Length < 5 || GiftStars[0] == null || GiftStars[1] == null || GiftStars[2] == null || GiftStars[3] == null || GiftStars[4] == null) {return;}
		//坐标
		Vector3[][] posTemplate = new Vector3[5][];
		posTemplate[0] = new Vector3[] {new Vector3(4.2f, -32.1f, 0)};
		posTemplate[1] = new Vector3[] {new Vector3(13.22f, -28.1f, 0), new Vector3(-6.8f, -31.5f, 0)};
		posTemplate[2] = new Vector3[] {new Vector3(4.2f, -32.1f, 0), new Vector3(-15.4f, -32f, 0), new Vector3(22.1f, -23.7f, 0)};
		posTemplate[3] = new Vector3[] {new Vector3(11.89f, -32.1f, 0), new Vector3(-6.1f, -34.79f, 0), new Vector3(24.7f, -21.2f, 0), new Vector3(-21.3f, -29.5f, 0)};
		posTemplate[4] = new Vector3[] {new Vector3(4.2f, -32.1f, 0), new Vector3(-11.8f, -32.2f, 0), new Vector3(18.4f, -27.9f, 0), new Vector3(-24.6f, -28.8f, 0), new Vector3(29.1f, -20.1f, 0)};
		//宽度
		int[] star1Temp = {18};
		int[] star2Temp = {18, 18};
		int[] star3Temp = {18, 16, 16};
		int[] star4Temp = {18, 18, 16, 16};
		int[] star5Temp = {18, 16, 16, 14, 14};
		int[][] widthTemplate = new int[5][];
		widthTemplate[0] = star1Temp;
		widthTemplate[1] = star2Temp;
		widthTemplate[2] = star3Temp;
		widthTemplate[3] = star4Temp;
		widthTemplate[4] = star5Temp;
		//整个父节点的修正
		GiftStarParent.transform.localPosition = Vector3.up * 5;
		GiftStarParent.transform.localScale = Vector3.one * 0.8f;
		GiftStarParent.SetActive(true);
		// The quality's integer value indexes the templates, so it must be 0 to 4. Index n shows
		// stars 0 through n using posTemplate[n] and widthTemplate[n]. For example, index 2 shows
		// three stars with widths 18, 16, 16 and hides stars 3 and 4.
		int curTemplateIndex = (int)quality ;
		for(int i = 0; i < GiftStars.Length; i++) {
			if(i > curTemplateIndex) {
				GiftStars[i].gameObject.SetActive(false);
			} else {
				GiftStars[i].gameObject.SetActive(true);
				GiftStars[i].transform.localPosition = posTemplate[curTemplateIndex][i];
                GiftStars[i].width = widthTemplate[curTemplateIndex][i];
            }
		}
	}
	
	/// <summary>
	/// 显示品质特效
	/// </summary>
	public void ActiveQualityEffect() 
	{
		string effectName = string.Empty;

		// Reads mGoods, so SetValue must have run with non-null goods. White and Green share the
		// yellow effect, and an unlisted quality passes an empty name to CreatEffect.
		switch(mGoods.GoodsQuality)
		{
			case WelbeDex.Classes.DataDesc.DescObject.Quality.White:
			effectName = "Fx_ui_star_yellow";
			break;
			case WelbeDex.Classes.DataDesc.DescObject.Quality.Green:
			effectName = "Fx_ui_star_yellow";
			break;
			case WelbeDex.Classes.DataDesc.DescObject.Quality.Blue:
			effectName = "Fx_ui_star_blue";
			break;
			case WelbeDex.Classes.DataDesc.DescObject.Quality.Gold:
			effectName = "Fx_ui_star_gold";
			break;
			case WelbeDex.Classes.DataDesc.DescObject.Quality.Purple:
			effectName = "Fx_ui_star_purple";
			break;
		}

		// Each call creates a new effect and keeps only the newest in mQualityEffect, which
		// OnDestroy destroys.
		mQualityEffect = GUIBridge.Instance.CreatEffect(effectName);
		
		if (mQualityEffect != null) {
			mQualityEffect.SetActive(false);
			mQualityEffect.transform.parent = this.transform;
			mQualityEffect.transform.localScale = Vector3.one;
			mQualityEffect.transform.localPosition = Vector3.zero;
			mQualityEffect.SetActive(true);
		}

	}
	
	public void ActiveLuckTips() {
		LuckTips.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// 为正在跳过引导而生成的道具附加查看道具详情的功能
	/// </summary>
	/// <param name="mGameApp">GameApp物体</param>
	public void ActiveGuideInfoBtn(GameApp mGameApp) {
		// The add button is shown even when mGameApp is null; only the click handler depends on
		// it. The handler replaces any onClick already set on this slot's GameObject.
		AddBtn.gameObject.SetActive(true);
		if (mGameApp != null) {
			myGameApp = mGameApp;
			UIEventListener.Get(this.gameObject).onClick = OpenGoodsGuideInfo;
		}
	}
	
	/// <summary>
	/// 触发查看道具详情的回调函数
	/// </summary>
	/// <param name="btn">Button</param>
	private void OpenGoodsGuideInfo(GameObject btn) {
		if (myGameApp != null) {
			// Passes the stored count and id, with null for the other two arguments.
			myGameApp.ShowGoodsGuideInfo(null, mCount, this.mId, null);
		}
	}

	/// <summary>
	/// 配合SetTopDepth使用，从buttomDepth开始，设置所有UISprite、UILabel、UITexture等组件的deep属性
	/// </summary>
	/// <param name="buttomDepth">Buttom depth.</param>
	public void ResetDepth(int buttomDepth) {
		// Layers widgets from bottom to top with one depth each. All frames share the first depth,
		// and missing widgets take no depth. For example, starting from 10 with every widget
		// present gives: frames 10, FragmentBg 11, Icon 12, GoodsFG 13, Unknown 14, TickIcon 15,
		// AddBtn 16, CountLabel 17, Choosed 18, New 19, Name 20. Every GoodsFrame entry must be
		// assigned here.
		int curDepth = buttomDepth;
		if(GoodsFrame != null) {
			for(int i = 0; i < GoodsFrame.Length; i++) {
				GoodsFrame[i].depth = curDepth;
			}
			curDepth++;
		}
		if(FragmentBg != null) {
			FragmentBg.depth = curDepth;
			curDepth++;
		}
		if(Icon != null) {
			Icon.depth = curDepth;
			curDepth++;
		}
		if(GoodsFG != null) {
			GoodsFG.depth = curDepth;
			curDepth++;
		}
		if(Unknown != null) {
			Unknown.depth = curDepth;
			curDepth++;
		}
		if(TickIcon != null) {
			TickIcon.depth = curDepth;
			curDepth++;
		}
		if(AddBtn != null) {
			AddBtn.depth = curDepth;
			curDepth++;
		}
		if(CountLabel != null) {
			CountLabel.depth = curDepth;
			curDepth++;
		}
		if(Choosed != null) {
			Choosed.depth = curDepth;
			curDepth++;
		}
		if(New != null) {
			New.depth = curDepth;
			curDepth++;
		}
		if(Name != null) {
			Name.depth = curDepth;
			curDepth++;
		}
	}
	
	/// <summary>
	/// ui 元素的名称显示区域 设置激活状态
	/// </summary>
	public void SetNameActive(System.Boolean active){
		if(Name == null){return;}
		Name.gameObject.SetActive(active);
	}
	
	/// <summary>
	/// ui 元素的数量 数值显示区域 设置激活状态
	/// </summary>
	public void SetNumActive(System.Boolean active){
		if(CountLabel == null){return;}
		CountLabel.gameObject.SetActive(active);
	}

	/// <summary>
	/// 设置 ui 元素名称的颜色和位置
	/// </summary>
	public void SetNameInfo(Color nameColor,Vector3 pos){
		// Name must be assigned, since this method does not check it the way SetNameActive does.
		Name.color = nameColor;
		Name.gameObject.transform.localPosition = pos;
	}

	/// <summary>
	/// ui 元素的名称设置描边效果
	/// </summary>
	public void SetNameEffect(Color effectColor){
		Name.effectStyle = UILabel.Effect.Outline8;
		Name.effectColor = effectColor;
	}

    public void ActiveAddTips()
    {
        // Add and minus tips are exclusive: showing one hides the other.
        MinusTips.gameObject.SetActive(false);
        AddTips.gameObject.SetActive(true);
    }

    public void DeactiveAddTips()
    {
        AddTips.gameObject.SetActive(false);
    }

    public void ActiveMinusTips()
    {
        AddTips.gameObject.SetActive(false);
        MinusTips.gameObject.SetActive(true);
    }

    public void DeactiveMinusTips()
    {
        MinusTips.gameObject.SetActive(false);
    }

	/// <summary>
	/// Sets the check.
	/// </summary>
	/// <param name="bo">If set to <c>true</c> bo.</param>
	public void SetCheck(bool bo){
		// The tick and the Disable mask are always shown or hidden together.
		if(TickIcon!=null){
			TickIcon.gameObject.SetActive(bo);
		}
		if(Disable!=null){
			Disable.gameObject.SetActive(bo);
		}
	}

	void OnDestroy() {
		// Drops widget references and the goods record, and destroys the effects this slot holds,
		// including any SelectedEffect handed in by a caller.
		if(Icon != null) {Icon.mainTexture = null; Icon = null;}
		if(Name != null) {Name = null;}
		if(New != null) {New = null;}
		if(CountLabel != null) {CountLabel = null;}
		if(FragmentBg != null) {FragmentBg.spriteName = null; FragmentBg = null;}
		
		if(mSelectedEffect != null) {Destroy(mSelectedEffect); mSelectedEffect = null;}
		
		if(mGoods != null) {mGoods = null;}

		if(mFrameEffect != null) {Destroy(mFrameEffect); mFrameEffect = null;}
		if(mQualityEffect != null) {Destroy(mQualityEffect); mQualityEffect = null;}
	}

	public GameObject SelectedEffect {
		set{mSelectedEffect = value;}
		get{return mSelectedEffect;}
	}

	public string Description {
		set{mDescription = value;}
		get{return mDescription;}
	}
	
	public string GoodsName {
		set{mGoodsName = value;}
		get{return mGoodsName;}
	}
	
	public WelbeDex.Classes.DataDesc.Serialize.Goods GoodsInfo {
		// Setting this bypasses SetValue, so Id, Count and the displayed widgets are not
		// refreshed.
		set{mGoods = value;}
		get{return mGoods;}
	}
}
