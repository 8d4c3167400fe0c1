/*
 * Shows one chapter entry of the idle botting screen in two modes. SetMapValue fills a preview
 * with the chapter's art, drops, duration, vigor cost and hero slots. SetRakeValue fills a running
 * job from a ChapterBotting record and starts the countdown. Both start async texture loads and
 * create the drop grid on the first call, then reuse it. Update then refreshes the fill bar and
 * the remaining-time label about every tenth of a second until the end time passes, when it swaps
 * the waiting state for BtnGet.
 */
using System.Collections.Generic;
using WelbeDex;
using WelbeDex.View;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;


public class UI_OnHook_RakeElement : MonoBehaviour {
    public UITexture MapType;
    public UITexture MapIcon;
    public UILabel MapName;

    private List<UI_Goods_Element> mMapDrop;
    public UIGrid MapDropParent;

    public GameObject AddSpeed;

    public UI_Hero_Element[] Heros;
    public UILabel[] RemainTime;
    public UILabel RemainTimeLength;
    public GameObject Waiting;
    public GameObject BtnGet;
    /// <summary>
    /// These hold the end time and the total duration in the same unit as GameClient.ServerTime;
    /// mNeedTime is BottingTime times 1000 so the two compare directly.
    /// </summary>
    private long mOverTime;
    private long mNeedTime;

    public UILabel MayDropLabel;

    public UITexture Filled;
    public UILabel NeedTime;
    public UILabel NeedVigor;
    public UISprite[] NeedHeroNum;

    private bool mStartTimer = false;

    private WelbeDex.Classes.DataDesc.Serialize.Chapters mCurrentChapters;

    /// <summary>
    /// Seconds since the last refresh; starting at 1 makes the first Update after SetRakeValue
    /// refresh at once.
    /// </summary>
    private float mCount = 1.0f;
    private void Awake()
    {
        if (MayDropLabel != null)
        {
            MayDropLabel.text = LTLocalization.Get(920720021);
        }
    }
    /// <summary>
    /// The remaining time is divided by 1000, divided by ChangeTimeCost[0], multiplied by
    /// ChangeTimeCost[1], and then 1 is added. With 120000 left and ChangeTimeCost {60, 10}, this
    /// gives 120 / 60 * 10 + 1 = 21. mCurrentChapters must already be set by SetRakeValue or
    /// SetMapValue.
    /// </summary>
    public int CostDiamond
    {
        get {
            return Mathf.RoundToInt((mOverTime - GameClient.ServerTime)/1000 / mCurrentChapters.ChangeTimeCost[0] * mCurrentChapters.ChangeTimeCost[1] + 1);
        }
    }

    /// <summary>
    /// Heros is indexed at every drop slot index, in both branches, so it needs at least as many
    /// entries as mMapDrop.
    /// </summary>
    public void SetRakeValue(ChapterBotting chapterBot)
    {
        mCurrentChapters = WelbeDex.Classes.DataDesc.Serialize.Chapters.ChaptersFetcher.GetChaptersCopy(chapterBot.Idx);
        mNeedTime = 1000 * mCurrentChapters.BottingTime;
        mOverTime = chapterBot.EndTime;

        if (NeedTime != null)
        {
            NeedTime.text = LTLocalization.Get(920720090, GUIBridge.ConvertToTimeString(mOverTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
        }

        if (MapType != null)
        {
            // UIResNames[1] feeds MapType and UIResNames[0] feeds MapIcon; a null result from the
            // load leaves the old texture in place.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter,
                    mCurrentChapters.UIResNames[1],
                    (tex) => {
                        if (tex != null)
                        {
                            MapType.mainTexture = tex;
                        }
                    });
        }

        if (MapIcon != null)
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter,
                    mCurrentChapters.UIResNames[0],
                    (tex) => {
                        if (tex != null)
                        {
                            MapIcon.mainTexture = tex;
                        }
                    });
            MapIcon.MakePixelPerfect();
        }

        if (MapName != null)
        {
            MapName.text = mCurrentChapters.Name;
        }

        Goods goods = null;
        Hero hero = null;

        // The goods elements are created and shrunk only on the first call; later calls refill the
        // same list.
        if (mMapDrop == null)
        {
            mMapDrop = GUIBridge.Instance.CreateGoodsElementList(MapDropParent.transform);
            ProcessRewardsFormat();
        }

        for (int i = 0; i < mMapDrop.Count; i++)
        {
            // Row i of UiDropIdx holds a goods id in column 0. A slot is hidden when it lies past
            // the last row or when its id finds no goods.
            if (i < mCurrentChapters.UiDropIdx.GetLength(0))
            {
                goods = Goods.GoodsFetcher.GetGoodsCopy(mCurrentChapters.UiDropIdx[i, 0]);
                if (goods != null)
                {
                    mMapDrop[i].SetValue(goods);
                }
                else
                {
                    mMapDrop[i].gameObject.SetActive(false);
                }
            }
            else
            {
                mMapDrop[i].gameObject.SetActive(false);
            }

            // Slots below BottingHeroCount show the hero at the matching HeroPos in a compact
            // form, with name, level and stars hidden; a missing hero leaves the slot untouched.
            if (i < mCurrentChapters.BottingHeroCount)
            {
                if (i < chapterBot.HeroPos.Length)
                {
                    hero = PlayerPrefsBridge.Instance.GetHeroByPos(chapterBot.HeroPos[i]);
                    if (hero != null)
                    {
                        Heros[i].SetValue(hero);
                        Heros[i].mChoose.gameObject.SetActive(true);
                        Heros[i].mHeroName.gameObject.SetActive(false);
                        Heros[i].mLv.gameObject.SetActive(false);
                        Heros[i].mStar[0].transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                Heros[i].gameObject.SetActive(false);
            }
        }
        mStartTimer = true;

		Waiting.SetActive (true);
    }
    /// <summary>
    /// Unlike SetRakeValue, this needs every widget assigned and does not start the timer.
    /// </summary>
    public void SetMapValue(WelbeDex.Classes.DataDesc.Serialize.Chapters chapter)
    {
        mCurrentChapters = chapter;

        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter,
            chapter.UIResNames[1],
            (tex) => {
                if (tex != null)
                {
                    MapType.mainTexture = tex;
                }
            });
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter,
                chapter.UIResNames[0],
                (tex) => {
                    if (tex != null)
                    {
                        MapIcon.mainTexture = tex;
                    }
                });
        MapIcon.MakePixelPerfect();
        MapName.text = chapter.Name;

        Goods goods = null;

        if (mMapDrop == null)
        {
            mMapDrop = GUIBridge.Instance.CreateGoodsElementList(MapDropParent.transform);

            ProcessRewardsFormat();
        }

        for (int i = 0; i < mMapDrop.Count; i++)
		{
			if (i < chapter.UiDropIdx.GetLength(0))
			{
				goods = Goods.GoodsFetcher.GetGoodsCopy(chapter.UiDropIdx[i, 0]);
				if (goods != null)
				{
					mMapDrop[i].SetValue(goods);
				}
				else
				{
					mMapDrop[i].gameObject.SetActive(false);
				}
			}
			else
			{
				mMapDrop[i].gameObject.SetActive(false);
			}
		}

        NeedTime.text = LTLocalization.Get(920720090, chapter.BottingTime / 60);
        NeedVigor.text = LTLocalization.Get(920000008, chapter.BottingCostVigor);

        // With BottingHeroCount 3 and five sprites, sprites 0 to 2 show and sprites 3 and 4 hide.
        for (int i = 0; i < NeedHeroNum.Length; i++)
        {
            if (i < chapter.BottingHeroCount)
            {
                NeedHeroNum[i].gameObject.SetActive(true);
            }
            else
            {
                NeedHeroNum[i].gameObject.SetActive(false);
            }
        }
    }
    void Update()
    {
		// The labels refresh only once more than 0.1 s has built up in mCount, which is then
		// reset, instead of every frame.
		if (mStartTimer)
		{
			if (mCount > 0.1f)
			{
				if (mOverTime - GameClient.ServerTime > 0)
				{
                    // With 600000 needed and 150000 left, the fill is 1 - 150000/600000 = 0.75.
                    Filled.fillAmount = 1 - (float)(mOverTime - GameClient.ServerTime) / (float)mNeedTime;
					RemainTimeLength.text = LTLocalization.Get(920720088, GUIBridge.ConvertToTimeString(mOverTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));
				}
				else
				{
                    Filled.fillAmount = 1f;
					Waiting.SetActive(false);
					// BtnGet takes over this element's own click handler, so pressing it acts like
					// clicking the element; the timer then stays off until SetRakeValue runs
					// again.
					UIEventListener.Get(BtnGet).onClick = UIEventListener.Get(gameObject).onClick;
					BtnGet.SetActive(true);
					mStartTimer = false;
				}
				mCount = 0;
			}
			else
			{
				mCount += Time.deltaTime;
			}
		}
    }

    /// <summary>
    /// Each drop icon is shrunk to 0.52 scale with its name and count hidden, and then Reposition
    /// lays the grid out again at the new size.
    /// </summary>
    private void ProcessRewardsFormat()
    {
        for (int i = 0; i < mMapDrop.Count; i++)
        {
            mMapDrop[i].transform.localScale = Vector3.one * 0.52f;
            mMapDrop[i].Name.gameObject.SetActive(false);
            mMapDrop[i].CountLabel.gameObject.SetActive(false);
        }

        MapDropParent.Reposition();
    }
}
