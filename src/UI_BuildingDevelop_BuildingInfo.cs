/*
 * Shows one building's level row on the building-develop screen. SetValue first resets the row. It
 * then picks the label color, the badge sprites, the label position and the mask from the
 * building's state, and fills the level text from the building data. In the upgrading state it
 * stores the end time and the total upgrade time, and Update reads both each frame to count down
 * the time label and shrink the radial mask. A looping effect is created once under ParentNode and
 * after that only shown or hidden, while a level-up flash is created on each call and destroyed
 * after two seconds.
 */
using UnityEngine;

public class UI_BuildingDevelop_BuildingInfo : MonoBehaviour {

	//-button node id:920430005
	public GameObject ParentNode;	
	//-button node id:920430011
	public UILabel LevelInfo;
	//-button node id:920430019
	public UISprite MaskIcon;
	//-button node id:920430016
	public UILabel TimeLabel;
	//-button node id:920430014
	public GameObject GuideLineParent;
	//-button node id:920430008
	public UISprite RequestLvInfo;
	//-button node id:920430007
	public UISprite RequestGoodsInfo;

	public Vector3 NoStateLvPos;
	public Vector3 WithStateLvPos;

	/// <summary>
	/// Server-time end of the current upgrade. Zero means no countdown, and SetValue resets it on
	/// every call, so Update stops ticking for any state other than InLvUp.
	/// </summary>
	private long EndTime=0;
	private long Totletime=0;


	/// <summary>
	/// Cached looping effect for the CanLvUp state. It is created the first time it is needed and
	/// afterwards only activated or deactivated.
	/// </summary>
	private GameObject Lv_ef = null;
	public GameObject Lv_Effect
	{
		get
		{ 
			return Lv_ef;
		}
	}

	public void SetValue(UI_BuildingDevelop_Logic.BuildingState state,WelbeDex.Classes.DataDesc.Serialize.Building buildingData,bool justLvUp)
	{
		MaskIcon.gameObject.SetActive(false);

		GUIBridge.ActiveBtn(ParentNode);

		// Destroys whatever earlier calls parented under the level label, such as a previous
		// flash. Destroy is deferred to the end of the frame, so GetChild(i) still indexes the
		// original children throughout the loop.
		int childCount = LevelInfo.transform.childCount;
		if(childCount>0)
		{
			for (int i = 0; i < childCount; i++) {
				Destroy(LevelInfo.transform.GetChild(i).gameObject);
			}	
		}

		if (justLvUp) 
		{
			GameObject fx = CreateEffect("Fx_ui_build_up_level_flare", LevelInfo.transform);
			Destroy(fx,2);
		}
		
		RequestLvInfo.gameObject.SetActive(false);
		RequestGoodsInfo.gameObject.SetActive(false);

		RequestGoodsInfo.spriteName = "jianzhushengji-cailiaozugou";

		LevelInfo.transform.localPosition = NoStateLvPos;

		string fontColor = string.Empty;

		EndTime = 0;
		Totletime = 0;

		// Locked also disables the button. LackGoods and CanLvUp show both request badges, each
		// with its own goods sprite, and move the label to WithStateLvPos. InLvUp shows the mask
		// and arms the countdown.
		switch (state) {
		
		case UI_BuildingDevelop_Logic.BuildingState.Locked:

			fontColor = "F88C2D";
			GUIBridge.DeactiveBtn(ParentNode);

			break;
		
		case UI_BuildingDevelop_Logic.BuildingState.LackGoods:

			fontColor = "F88C2D";

			RequestLvInfo.gameObject.SetActive(true);
			RequestGoodsInfo.gameObject.SetActive(true);

			RequestGoodsInfo.spriteName = "jianzhushengji-cailiaobugou";

			LevelInfo.transform.localPosition = WithStateLvPos;

			break;
		
		case UI_BuildingDevelop_Logic.BuildingState.LackLv:
			fontColor = "F88C2D";
			break;

		case UI_BuildingDevelop_Logic.BuildingState.LackGoodsAndLv:
			fontColor = "F88C2D";
			break;	

		case UI_BuildingDevelop_Logic.BuildingState.CanLvUp:

			fontColor = "B5F029";

			RequestLvInfo.gameObject.SetActive(true);
			RequestGoodsInfo.gameObject.SetActive(true);

			RequestGoodsInfo.spriteName = "jianzhushengji-cailiaozugou";

			LevelInfo.transform.localPosition = WithStateLvPos;

			break;
		
		case UI_BuildingDevelop_Logic.BuildingState.InLvUp:

			fontColor = "B5F029";

			MaskIcon.gameObject.SetActive(true);

			// InLvUp reads buildingData before the null checks further down, so this state needs
			// non-null data.
			this.EndTime = buildingData.EndTime;
			this.Totletime = buildingData.UpLevelTime;

			break;
		
		case UI_BuildingDevelop_Logic.BuildingState.MaxLv:
			fontColor = "FFFFFF";

			break;													
		}

		if(buildingData!=null)
		{
			if(state == UI_BuildingDevelop_Logic.BuildingState.CanLvUp)
			{
				if(Lv_ef == null)
				{
					Lv_ef = CreateEffect("Fx_ui_build_up_level", ParentNode.transform);
				} 
				else
				{
					Lv_ef.SetActive(true);
				}
			}
			else
			{
				if(Lv_ef != null)
				{
					Lv_ef.SetActive(false);
				}
			}
		}

		if(buildingData!=null)
		{
			// Text id 920430012 is formatted with the chosen color string, the current level and
			// the max level.
			this.LevelInfo.text = LTLocalization.Get (920430012,fontColor,buildingData.Level.ToString(),buildingData.MaxLevel.ToString() );
		}
		else
		{
			this.LevelInfo.text = string.Empty;
		}
		
	}
	

	/// <summary>
	/// Parents a spawned effect at unit scale and zero local position, keeping it inactive while it
	/// is moved. If the spawn fails, it logs a warning and returns null.
	/// </summary>
	private GameObject CreateEffect(string effectResName,Transform parent)
	{
		GameObject fxObj = GUIBridge.Instance.CreatEffect(effectResName);
		if (fxObj != null)
		{
			fxObj.SetActive(false);
			fxObj.transform.parent = parent;
			fxObj.transform.localScale = Vector3.one;
			fxObj.transform.localPosition = Vector3.zero;
			fxObj.SetActive(true);
		}
		else
		{
			LogListener.LogWarning("生成特效[" + effectResName + "]失败！");
		}

		return fxObj;
	}

	private void Update()
	{
		// Runs only while an end time is set and still lies in the future. After that, the label
		// and the mask keep their last values.
		if(this.EndTime > 0 && (this.EndTime - GameClient.ServerTime) > 0)
		{
			TimeLabel.text = GUIBridge.ConvertToTimeString(
				this.EndTime,
				GameClient.ServerTime,
				false,
				GUIBridge.TimeFormat.HHMMSS);
			long leftTime = (long)Mathf.Max(this.EndTime - GameClient.ServerTime,0);
			// The fill is the remaining fraction. For example, 100 s left of a 400 s upgrade gives
			// 0.25.
			MaskIcon.fillAmount = (float)leftTime/(float)Totletime;
		}
	
	}
}
