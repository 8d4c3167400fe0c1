/*
 * Fills one equipment slot widget in one of three modes: a piece of equipment (SetValue), a gem or
 * goods item (SetGemGoodsValue), or an empty placeholder for a body part (SetNotEquip). The
 * EquipPlace passed in decides the layout. Fit shows the BaseEquip frame and switches between the
 * detail table and the button node. House shows the name, the BaseGoods frame and the goods
 * selection marker, while HeroDetal hides the detail table's parent. Equipment details go to the
 * attached EquipDetail view, and its SuitList is cached afterwards; SetChooseEquip uses the place
 * stored by the last SetValue.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;
using UnityEngine;

public class UI_Equip_Element : MonoBehaviour {

	/// <summary>
	/// Layout mode of the slot; SetValue and SetNotEquip branch on it, and RefeshBaseValue only
	/// treats House differently from the other two.
	/// </summary>
	public enum EquipPlace
	{
        Fit    = 0,
        House  = 1,
        HeroDetal = 2,
	}

    public GameObject BaseNode;
    public Transform HaveEquipPatrent;
    public UISprite NotEquipParent;

    public GameObject DetailTable;
    public GameObject DetailBtnNode;

    public UILabel   Name;
    public UITexture Icon;
    public UISprite  BlackMask;
    public UILabel   Level;
    public UISprite  Type;
    public Transform Star;
    public UISprite  BaseEquip;
    public GameObject ChooseEquip;
    public UISprite[] BaseGoods;
    public GameObject ChooseGoods;
    public GameObject BaseBlack;
    public UI_HeroEquip_Detail_View EquipDetail;
    public Transform Effparent;

    private Equipment mEquip = null;
    private Chest     mGemData = null;
    private List<Skill> mSuitList = null;
    private EquipPlace  mEquipPlace;

    /// <summary>
    /// Profession sprite names indexed by the equipment's first profession value; index 0 is empty,
    /// so a value of 0 blanks the Type sprite.
    /// </summary>
    private string[] mEquipProfessionName = new string[] 
    { 
        string.Empty,
        "shuchu0",
        "mogong0",
        "fangyu0",
        "fangyu1",
        "fuzhu0",
        "fuzhu1"
    };

    /// <summary>
    /// BaseEquip frame sprite per colour quality, used outside House; indexes 3 to 5 share one
    /// name.
    /// </summary>
    private string[] fitBgName = new string[]
    {
	    "zhuangbei-tong1",
	    "zhuangbei-yin1",
	    "zhuangbei-jin1",
	    "zhuangbei-zi1",
	    "zhuangbei-zi1",
	    "zhuangbei-zi1",
    };

    /// <summary>
    /// BaseGoods frame sprite per colour quality; both BaseGoods sprites always get the same entry.
    /// </summary>
    private string[] houseBgName = new string[]
    {
        "level_1",
	    "level_2",
	    "level_3",
	    "level_4",
	    "level_4",
	    "level_4",
    };

    private string[] equipNameColor = new string[]
    {
        "[F2EEEB]",
        "[7ee2ff]",
        "[feea46]",
        "[ee7eff]",
        "[ee7eff]",
        "[ee7eff]"
    };

    /// <summary>
    /// Placeholder sprites for empty Head, Upper and Lower slots, in that order.
    /// </summary>
    private string[] NotEquipSpritName = new string[]
    {
            "wuzhuangbei2",
            "wuzhuangbei3",
            "wuzhuangbei4"
    };

    public Equipment EquipData{
        get{ return mEquip; }
    }

    public Chest GemData{
        get{return mGemData;}
    }

    public List<Skill> SuitList
    {
        get { return mSuitList; }
    }

    public EquipPlace MyEquipPlace
    {
        get { return mEquipPlace; }
    }

    public void SetValue(Equipment equip,EquipPlace equipPlace)
    {
        // A null equipment returns before anything changes, so the slot keeps whatever it showed
        // before.
        if (null == equip)
        {
            return;
        }

        // Both fields must be set before RefeshBaseValue, which reads the equipment and checks
        // whether the place is House.
        mEquip = equip;
        mEquipPlace = equipPlace;

        NotEquipParent.gameObject.SetActive(false);
        if (BaseBlack != null)
        {
            BaseBlack.gameObject.SetActive(false);
        }
        RefeshBaseValue();
        EquipDetail.SetValue(equip, null);
        EquipDetail.SetDetailBg(-1);
        // Read only after EquipDetail has been given the equipment, so the cached list matches the
        // current item.
        mSuitList = EquipDetail.SuitList;
        
        switch (equipPlace)
        {
            case EquipPlace.Fit:
                // Fit starts in detail mode: detail table shown, button node hidden.
                SetDetailEquip(true);
                break;
            case EquipPlace.House:
            case EquipPlace.HeroDetal:
                DetailTable.transform.parent.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    public void SetEquipBlack(bool isShow)
    {
        if (BlackMask != null)
        {
            BlackMask.gameObject.SetActive(isShow);
        }
    }

    public void SetGemGoodsValue(Chest gem)
    {
        // A null gem leaves the slot unchanged; this path does not touch mEquipPlace or
        // EquipDetail.
        if (null == gem)
        {
            return;
        }
        NotEquipParent.gameObject.SetActive(false);
        HaveEquipPatrent.gameObject.SetActive(true);
        mGemData = gem;

        Name.text = this.mGemData.Name;

        if (!string.IsNullOrEmpty(this.mGemData.Icon))
        {
            // The texture arrives asynchronously; the callback checks Icon because the widget can
            // be destroyed before loading finishes.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, this.mGemData.Icon, delegate(Texture tex)
            {
                if (tex != null && Icon != null)
                    Icon.mainTexture = tex;
            });
        }

        int iq = (int)this.mGemData.GoodsQuality;

        // Stars are preset children; with quality 2, children 0, 1 and 2 are shown, giving three
        // stars.
        for (int i = 0; i < Star.childCount; ++i)
        {
            Star.GetChild(i).gameObject.SetActive(i <= iq);
        }

        // Re-lays out the grid so the visible stars close up after others were hidden.
        Star.GetComponent<UIGrid>().Reposition();
        int iColorQ = (int)mGemData.ColorQuality;
        // Matches the colour quality against the table indexes; a value outside 0 to 5 leaves both
        // frames on their previous sprites.
        for (int i = 0; i < fitBgName.Length; ++i)
        {
            if (i == iColorQ)
            {
                if (i < houseBgName.Length)
                {
                    BaseGoods[0].spriteName = houseBgName[i];
                    BaseGoods[1].spriteName = houseBgName[i];
                }
                break;
            }
        }

        // Gems have no level or profession, so both are blanked, and the equipment frame is
        // hidden; BaseGoods visibility is left as it was.
        Level.text = string.Empty;
	    Type  .spriteName = string.Empty;

        BaseEquip.gameObject.SetActive(false);
    }

    public void SetBtnValue(UIEventListener.VoidDelegate lvupDelegate, UIEventListener.VoidDelegate outDelegate)
    {
        EquipDetail.SetBtnValue(lvupDelegate, outDelegate);
    }

    public void SetNotEquip(Equipment.PartTypes mType,EquipPlace equipPlace)
    {
        // Runs before mEquip is cleared, because SetChooseEquip does nothing once mEquip is null
        // and the old selection marker would stay on.
        SetChooseEquip(false);

        HaveEquipPatrent.gameObject.SetActive(false);
        BaseEquip       .gameObject.SetActive(false);
        BaseGoods[0]    .gameObject.SetActive(false);
        mEquip = null;

        // Part types other than Head, Upper and Lower keep the placeholder sprite set earlier.
        switch (mType)
        {
            case Equipment.PartTypes.Head:
                NotEquipParent.spriteName = NotEquipSpritName[0];
                break;
            case Equipment.PartTypes.Upper:
                NotEquipParent.spriteName = NotEquipSpritName[1];
                break;
            case Equipment.PartTypes.Lower:
                NotEquipParent.spriteName = NotEquipSpritName[2];                
                break;
            default:
                break;
        }
        // Resizes the placeholder to its new sprite's native size.
        NotEquipParent.MakePixelPerfect();
        
        switch (equipPlace)
        {
            case EquipPlace.Fit:
                SetDetailEquip(true);
                break;
            case EquipPlace.House:
            case EquipPlace.HeroDetal:
                DetailTable.transform.parent.gameObject.SetActive(false);
                break;
            default:
                break;
        }

        // These run after the place switch, so for Fit they override SetDetailEquip(true): the
        // table's parent stays visible, the detail table is hidden and DetailBtnNode stays shown.
        EquipDetail.SetDetailBg(0);
        DetailTable.SetActive(false);
        NotEquipParent.gameObject.SetActive(true);
        if (BaseBlack != null)
        {
            BaseBlack.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing without equipment or for HeroDetal. In Fit, choosing swaps the detail table for
    /// the button node; in House it only toggles ChooseGoods.
    /// </summary>
    public void SetChooseEquip(bool isChoose)
    {
        if (null == mEquip)
        {
            return;
        }
        if (mEquipPlace == EquipPlace.Fit)
        {
            ChooseEquip.SetActive(isChoose);

            SetDetailEquip(!isChoose);
        }
        else if(mEquipPlace == EquipPlace.House)
        {
            ChooseGoods.SetActive(isChoose);
        }
    }

    /// <summary>
    /// The detail table and the button node are shown one at a time; the parent is reactivated
    /// because the House and HeroDetal paths hide it.
    /// </summary>
    private void SetDetailEquip(bool isDetail)
    {
        DetailTable.transform.parent.gameObject.SetActive(true);
        DetailTable  .SetActive(isDetail);
        DetailBtnNode.SetActive(!isDetail);
    }

    /// <summary>
    /// Shared by SetValue only, after mEquip and mEquipPlace are set; returns early without
    /// equipment.
    /// </summary>
    private void RefeshBaseValue()
    {
        if (null == mEquip)
        {
            return;
        }
        NotEquipParent.gameObject.SetActive(false);
        HaveEquipPatrent.gameObject.SetActive(true);
        bool isHouseEquip =(mEquipPlace==EquipPlace.House);//仓库

        Name.text = this.mEquip.Name;
        // The name label is shown only in House mode.
        Name.gameObject.SetActive(isHouseEquip);

        if (!string.IsNullOrEmpty(this.mEquip.Icon))
        {

            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, this.mEquip.Icon, delegate(Texture tex)
            {
                if (tex != null && Icon != null)
                    Icon.mainTexture = tex;
            });
        }
		// Level 5 shows as "+5".
		Level.text = "+"+ mEquip.Level;
        // Only the first profession entry picks the icon; a value outside 0 to 6 leaves the Type
        // sprite unchanged.
        int iProfession = (int)mEquip.Profession[0];

		for (int i = 0; i < mEquipProfessionName.Length; ++i) {
			if(i==iProfession)
			{
				Type  .spriteName       = mEquipProfessionName[i];
			}
		}
        int iq = (int)mEquip.GoodsQuality;

        for (int i = 0; i < Star.childCount; ++i)
        {
			Star.GetChild(i).gameObject.SetActive(i <= iq);
        }
      
        Star.GetComponent<UIGrid>().Reposition();


        int iColorQ = (int)mEquip.ColorQuality;
        for (int i = 0; i < fitBgName.Length; ++i)
        {
            if (i==iColorQ)
            {
               
                BaseEquip.spriteName = fitBgName[i];
                if (i < houseBgName.Length)
                {
                    BaseGoods[0].spriteName = houseBgName[i];
                    BaseGoods[1].spriteName = houseBgName[i];
                }
                break;
            }
        }
         // Exactly one frame is visible: BaseEquip outside House, BaseGoods[0] in House.
         // BaseGoods[1] gets a sprite but its visibility is not changed here.
         BaseEquip.gameObject.SetActive(!isHouseEquip);
         BaseGoods[0].gameObject.SetActive(isHouseEquip);
    }
}
