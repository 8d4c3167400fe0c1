/*
 * Shows one chapter card on the hook screen and, for a botting that is running, animates its
 * progress. SetMapValue shows a chapter before it starts: its drops, time, vigor cost and how many
 * heroes it needs. SetRakeValue instead loads the chapter from a running botting record, shows the
 * heroes sent and the end time, and arms the timer. Update then moves the slider every third frame
 * until the server time passes the end time. At that point it hides the waiting view and shows the
 * collect button. CostDiamond and CurChapter read whichever chapter was set last.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;


public class UI_OnHook_ChapterBottingItem : MonoBehaviour 
{
    public UISprite MapType;
    public UISprite MapIcon;
    public UILabel MapName;

    /// <summary>
    /// Three drop elements, created on the first SetRakeValue or SetMapValue call and reused on
    /// later calls; each call hides the slots that have no drop to show.
    /// </summary>
    List<UI_Goods_Element> mMapDrop; // 结束时随机获得的道具
    public UIGrid MapDropParent;

    public GameObject AddSpeed;

    public UI_Hero_Element[] Heros;

    public UILabel[] RemainTime;
    public UILabel RemainTimeLength;
    public GameObject Waiting;
    public GameObject BtnGet;
	
    public UILabel MayDropLabel;
    public UISlider Slider;

    public UILabel NeedTime;
    public UILabel NeedVigor;
    public UISprite[] NeedHeroNum;

    /// <summary>
    /// Botting end time on the server clock, compared against GameClient.ServerTime by Update and
    /// CostDiamond.
    /// </summary>
    long mOverTime;
    /// <summary>
    /// Full botting duration in the same unit as the server clock; SetRakeValue multiplies
    /// BottingTime by 1000, so the clock is read as milliseconds.
    /// </summary>
    long mNeedTime;
    /// <summary>
    /// Set by SetRakeValue and cleared by Update once the end time is reached; SetMapValue leaves
    /// it as it is.
    /// </summary>
    bool mStartTimer;

    Chapters mCurrentChapters;

    float mCount = 1f;

    #region MonoBehavior

    void Awake()
    {
        if (MayDropLabel != null)
            MayDropLabel.text = LTLocalization.Get(920720021);
    }

    #endregion

    /// <summary>
    /// Adds one goods element only while the drop grid has no children, so calling this again adds
    /// nothing.
    /// </summary>
    public void Init()
    {
        if (MapDropParent.transform.childCount <= 0)
            GUIBridge.Instance.CreateGoodsElement(MapDropParent.transform);
    }

    /// <summary>
    /// chapterBot.Idx picks the chapter copy, EndTime becomes the countdown target, and HeroPos
    /// lists the heroes sent. If no chapter copy exists for the id, the card is left unchanged and
    /// the timer is not armed.
    /// </summary>
    public void SetRakeValue(WelbeDex.Classes.DataDesc.ChapterBotting chapterBot)
    {
        mCurrentChapters = Chapters.ChaptersFetcher.GetChaptersCopy(chapterBot.Idx);
        if (mCurrentChapters == null)
            return;

        // Seconds to milliseconds, so the ratio in Update matches the server clock difference; for
        // example, a BottingTime of 3600 gives 3600000.
        mNeedTime = mCurrentChapters.BottingTime * 1000;
        mOverTime = chapterBot.EndTime;

        // In this mode the time label shows the time left as HH:MM:SS, while SetMapValue shows the
        // chapter's whole length in minutes.
        if (NeedTime != null)
            NeedTime.text = LTLocalization.Get(920720090, GUIBridge.ConvertToTimeString(mOverTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));

        if (MapType != null)
            MapType.spriteName = mCurrentChapters.UIResNames[1];

		if(MapIcon != null)
        {
            MapIcon.spriteName = mCurrentChapters.UIResNames[0];
            MapIcon.MakePixelPerfect();
		}

        if (MapName != null)
        {
            string nameString = mCurrentChapters.Name;
            // Only the text before the first space is shown: "A B" becomes "A", and a name with no
            // space is kept whole.
            string [] nameS = nameString.Split(' ');
            if (nameS.Length > 1)
                nameString = nameS[0]; 

            MapName.text = nameString;
        }

        // MapDrop
        Goods good = null;
        // Built once with three slots; ProcessRewardsFormat restyles them only at that moment.
        if (mMapDrop == null)
        {
            mMapDrop = GUIBridge.Instance.CreateGoodsElementList(MapDropParent.transform, 3);
            ProcessRewardsFormat();
        }

        // One pass handles drop slot i and hero slot i together, so only the first mMapDrop.Count
        // hero slots are touched. Column 0 of the two-dimensional UiDropIdx holds the goods id for
        // drop i.
        for (int i = 0;i < mMapDrop.Count; ++i)
        {
            if (i < mCurrentChapters.UiDropIdx.GetLength(0))
            {
                good = Goods.GoodsFetcher.GetGoodsCopy(mCurrentChapters.UiDropIdx[i, 0]);
                if (good != null)
                {
                    mMapDrop[i].SetValue(good, false);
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

            // 英雄
            if (i < mCurrentChapters.BottingHeroCount)
            {
                // A slot within the chapter's hero count is filled only when a hero is found at
                // the recorded position. Its name, level and star row are hidden, so only the
                // portrait and the chosen mark show. Slots past the hero count are hidden.
                if (i < chapterBot.HeroPos.Length)
                {
                    Hero hero = PlayerPrefsBridge.Instance.GetHeroByPos(chapterBot.HeroPos[i]);
                    if (hero != null)
                    {
                        Heros[i].SetValue(hero, false);
                        Heros[i].mChoose.gameObject.SetActive(true);
                        Heros[i].mHeroName.gameObject.SetActive(false);
                        Heros[i].mLv.gameObject.SetActive(false);
                        Heros[i].mStar[0].transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            else
                Heros[i].gameObject.SetActive(false);
        }

        // From here Update drives the card. The foreground gets the running sprite while time
        // remains and the finished sprite otherwise.
        mStartTimer = true;
        // reset
        if (Slider.foregroundWidget is UISprite)
        {
            (Slider.foregroundWidget as UISprite).spriteName = mOverTime - GameClient.ServerTime > 0 ? "guajijindu1" : "guajijindu2";
            // Hidden while time remains; Update shows it again on its first tick that still has
            // time left.
            Slider.foregroundWidget.gameObject.SetActive(mOverTime <= GameClient.ServerTime);
        }

        // Always shown here; Update hides it once the end time is reached.
        Waiting.SetActive(true);
    }


	/// <summary>
	/// Shows a chapter that has not started. The time is shown as BottingTime/60 in whole minutes.
	/// The end time and the timer are not touched, so a countdown already running keeps going,
	/// though CostDiamond now reads this chapter.
	/// </summary>
	public void SetMapValue(Chapters chapter)
    {
        mCurrentChapters = chapter;

        if (MapType != null)
            MapType.spriteName = chapter.UIResNames[1];

		if(MapIcon != null)
        {
            MapIcon.spriteName = chapter.UIResNames[0];
            MapIcon.MakePixelPerfect();
		}

        string nameString = chapter.Name;
        string[] nameS = nameString.Split(' ');
        if (nameS.Length > 1)
            nameString = nameS[0];
        MapName.text = nameString;

        // MapDrop
        Goods good = null;
        if (mMapDrop == null)
        {
            mMapDrop = GUIBridge.Instance.CreateGoodsElementList(MapDropParent.transform, 3);
            ProcessRewardsFormat();
        }

        for (int i = 0; i < mMapDrop.Count; ++i)
        {
            if (i < chapter.UiDropIdx.GetLength(0))
            {
                good = Goods.GoodsFetcher.GetGoodsCopy(chapter.UiDropIdx[i, 0]);
                if (good != null)
                {
                    mMapDrop[i].SetValue(good, false);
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

        // Need times
        NeedTime.text = LTLocalization.Get(920720090, chapter.BottingTime/60);

        // vigor
        NeedVigor.text = LTLocalization.Get(920000008, chapter.BottingCostVigor);

        // Shows the first BottingHeroCount marks and hides the rest; for example, a count of 2
        // with five marks shows marks 0 and 1.
        for (int i = 0; i < NeedHeroNum.Length; ++i)
        {
            if (i < chapter.BottingHeroCount)
                NeedHeroNum[i].gameObject.SetActive(true);
            else
                NeedHeroNum[i].gameObject.SetActive(false);
        }
    }

    #region MonoBehavior

    /// <summary>
    /// Runs every third frame while the timer is armed. The slider shows elapsed time over total
    /// time: with 3600000 ms needed and 900000 ms left, the value is 1 - 0.25 = 0.75.
    /// </summary>
    void Update()
    {
        if (mStartTimer && Time.frameCount % 3 == 0)
        {
            if (mOverTime - GameClient.ServerTime > 0)
            {
                Slider.value = 1 - (float)(mOverTime - GameClient.ServerTime) / (float)mNeedTime;
                RemainTimeLength.text = LTLocalization.Get(920720088, "\n" + GUIBridge.ConvertToTimeString(mOverTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS));

                Slider.foregroundWidget.gameObject.SetActive(true);
            }
            else
            {
                Slider.value = 1.0f;
                if (Slider.foregroundWidget is UISprite)
                {
                    (Slider.foregroundWidget as UISprite).spriteName = "guajijindu2";
                }

                Waiting.SetActive(false);
                // The collect button takes the click handler registered on this card's own object,
                // so collecting goes through the card's handler. This runs once, because the timer
                // is switched off below.
                UIEventListener.Get(BtnGet).onClick = UIEventListener.Get(gameObject).onClick; 
                BtnGet.SetActive(true);

                mStartTimer = false;
            }
        }
    }

    #endregion

    /// <summary>
    /// Left-aligns and offsets the drop names, then hides the names and counts, and lays the grid
    /// out at 100 units per cell.
    /// </summary>
    private void ProcessRewardsFormat()
    {
        // 调整位置为靠左
        for (int i = 0; i < mMapDrop.Count; ++i)
        {
            mMapDrop[i].Name.alignment = NGUIText.Alignment.Left;
            mMapDrop[i].SetNameInfo(Color.white, Vector3.right * 94 + Vector3.down);
            mMapDrop[i].CountLabel.gameObject.SetActive(false);
            mMapDrop[i].Name.gameObject.SetActive(false);
        }
        MapDropParent.cellWidth = 100;
        MapDropParent.Reposition();
    }

    /// <summary>
    /// Remaining milliseconds are cut down to whole seconds before the two cost entries are
    /// applied: with 125500 ms left, that is 125 s, which is divided by ChangeTimeCost[0],
    /// multiplied by ChangeTimeCost[1], increased by one and rounded.
    /// </summary>
    public int CostDiamond
    {
        get
        {
            return Mathf.RoundToInt((float)((mOverTime - GameClient.ServerTime) / 1000 / mCurrentChapters.ChangeTimeCost[0] * mCurrentChapters.ChangeTimeCost[1] + 1));
        }
    }
    public Chapters CurChapter { get { return mCurrentChapters; } }
}
