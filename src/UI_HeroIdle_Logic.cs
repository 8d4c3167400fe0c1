/*
 * Fills one hero slot in the UI from a Hero record and remembers whether the slot is chosen.
 * SetValue must run first, because it caches the view component and hero that the other methods
 * read. It sets the name, icon, profession sprite, rarity frame and stars, blanks them all for a
 * null hero, and then binds the click handler.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_HeroIdle_Logic : MonoBehaviour
{
    UI_HeroIdle_View mView;
    Hero mHero;
    bool isChooseIdle = false;
    public void SetValue(Hero hero, UIEventListener.VoidDelegate onclick = null)
    {
        // Without the view component nothing is set, not even the click handler, and mHero keeps
        // its earlier value.
        mView = GetComponent<UI_HeroIdle_View>();

        if (mView == null)
            return;

        mHero = hero;

        if (hero != null)
        {
            mView.Name.text = hero.Name;
            
            // The texture arrives later through the callback, and a null result keeps the icon's
            // previous texture. The icon itself is enabled at once below.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, delegate(Texture tex)
            {
                if (tex != null)
                    mView.Icon.mainTexture = tex;
            });

            mView.Icon.enabled = true;

            mView.ProfessionType.spriteName = GUIBridge.GetHeroProfIcon(hero.Type);
   
            string rarity = string.Empty;
            // SSR and UR share one frame sprite, and any other rarity leaves the empty name.
            switch (hero.HeroRarity)
            {
                case Hero.Rarity.R:
                    rarity = "shouban3";
                    break;
                case Hero.Rarity.SR:
                    rarity = "shouban2";
                    break;
                case Hero.Rarity.SSR:
                case Hero.Rarity.UR:
                    rarity = "shouban1";
                    break;
            }

            ChangeFrame(rarity);

            // Stars are shown for indices up to and including count, so a count of 2 turns on
            // children 0, 1 and 2, which is one more star than the value.
            int count = (int)hero.SpriteQuality;

            for (int i = 0; i < mView.StarGrid.transform.childCount; i++)
            {
                mView.StarGrid.transform.GetChild(i).gameObject.SetActive(i <= count);
            }

            mView.StarGrid.Reposition();

        }
        else
        {
            mView.Name.text = string.Empty;
            mView.Icon.mainTexture = null;
            mView.Icon.enabled = false;
            mView.ProfessionType.spriteName = string.Empty;
            ChangeFrame(string.Empty);

            for (int i = 0; i < mView.StarGrid.transform.childCount; i++)
            {
                mView.StarGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        SetDelegate(onclick);
    }

    public void SetDelegate(UIEventListener.VoidDelegate onClick)
    {
        // Only the first frame gets the handler, and passing null clears it.
        UIEventListener.Get(mView.Frame[0].gameObject).onClick = onClick;
    }

    void ChangeFrame(string rarity)
    {
        for (int i = 0; i < mView.Frame.Length; i++)
        {
            mView.Frame[i].spriteName = rarity;            
        }
    }

    /// <summary>
    /// 设置隐藏名字.
    /// </summary>
    public void SetShowName(bool isShowName)
    {
        mView.Name.gameObject.SetActive(isShowName);
    }

    /// <summary>
    /// 英雄信息.
    /// </summary>
    public Hero hero
    {
        get
        {
            return mHero;
        }
    }
    
    /// <summary>
    /// 设置远征图标
    /// </summary>
    /// <param name="isShow">false Or true.</param>
    public void SetIdleChooseSprit(bool isShow)
    {
        mView.ChooseSprit.SetActive(isShow);
    }

    /// <summary>
    /// 设置选中图标.
    /// </summary>
    /// <param name="isChoose">选中返回 true,未选中false.</param>
    public void SetIdleChooseType(bool isChoose)
    {
        mView.ChooseIcon.SetActive(isChoose);
        // Only this method changes the flag that ISChooseIdle returns, so SetValue leaves it
        // unchanged.
        isChooseIdle = isChoose;
    }

    /// <summary>
    /// 设置小紫砖
    /// </summary>
    public void SetIdleBlackType(bool isShow)
    {
        // IconBlack may be unassigned on the view, and then this does nothing.
        if (mView.IconBlack != null)
            mView.IconBlack.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// 是否选中.
    /// </summary>
    public bool ISChooseIdle
    {
        get
        {
            return isChooseIdle;
        }
    }
}
