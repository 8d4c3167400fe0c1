/*
 * Drives the pre-battle loading screen that shows both players, their stage names and up to three
 * heroes each. OpenUI fills both sides and resets the progress state. UpdateProgress and
 * FixedUpdate then advance two progress values and grey or light each side's hero icons until both
 * values reach 0.99. value1 always tracks the local player's side and value2 the opponent's;
 * IsMineTop decides whether the local player is drawn on top. The opponent's value grows from
 * elapsed time as well as from UpdateProgress, and the larger of the two is kept.
 */
using System;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using UnityEngine;

public class UI_PVPReady_Logic : BaseUIView {

    private UI_PVPReady_View mView;

    private bool IsMineTop;
    private long mMaxWaitTime;//加载最大时间
    /// <summary>
    /// Holds the maxWaitTime argument unchanged; mMaxWaitTime is that value minus
    /// GameClient.ServerTime at the moment OpenUI runs.
    /// </summary>
    private long mEndWaitTime; // 最晚开始战斗时间 为了兼容android4.3使用long型

    private float timer;
    private bool IsAllReady;

    private GameObject mEffect;
    /// <summary>
    /// Local player's loading progress; a hero icon lights at 0.3, 0.6 and 0.9 in turn.
    /// </summary>
    private float value1;
    /// <summary>
    /// Opponent's loading progress, fed by UpdateProgress and by the elapsed-time estimate in
    /// FixedUpdate.
    /// </summary>
    private float value2;

    public long EndWaitTime
    {
        get { return mEndWaitTime; }
    }

    public void OpenUI(bool ispvp, bool isMineTop, long maxWaitTime, string topPlayerName, int topStageLv, Hero[] topHeros, string botPlayerName, int botStageLv, Hero[] botHeros)
    {
        // The base window opens before the view is looked up; if the lookup fails, CloseUI closes
        // it again.
        OpenUI();
        IsAllReady = false;
        value1 = 0f;
        value2 = 0f;

        IsMineTop = isMineTop;
        mEndWaitTime = maxWaitTime;
        mMaxWaitTime = maxWaitTime - GameClient.ServerTime;
        timer = 0f;

        mView = GetComponent<UI_PVPReady_View>();
        if (mView == null)
        {
            CloseUI();
            LogListener.LogError("GetComponent<UI_PVPReady_View>()失败！");
            return;
        }

        string me = LTLocalization.Get(920750002);
        string he = LTLocalization.Get(920750003);


        mView.TopTag.text = isMineTop ? me : he;
        mView.TopName.text = topPlayerName;

        if(ispvp)
        {
            // Assumes the fetched copy is a PVP; otherwise the cast yields null and reading Name
            // throws.
            PVP topCurPVP = MultiActivityFetcher.GetMultiActivityCopy(topStageLv) as PVP;
            mView.TopStage.text = topCurPVP.Name;
        }
        else
        {
            mView.TopStage.text = string.Empty;
            var name_localpos = mView.TopName.transform.localPosition;
            // Without a stage label, the name is moved to x = 0 to fill the gap.
            name_localpos.x = 0;
            mView.TopName.transform.localPosition = name_localpos;
        }

        // The view needs at least as many slots as there are heroes; indexes 0 to 2 are used by
        // SetProgress.
        for (int i = 0; i < topHeros.Length; i++)
        {
            SetHeroValue(true, topHeros[i], i);
        }

        mView.BottomTag.text = isMineTop ? he : me;
        mView.BottomName.text = botPlayerName;

        if (ispvp)
        {
            PVP botCurPVP = MultiActivityFetcher.GetMultiActivityCopy(botStageLv) as PVP;
            mView.BottomStage.text = botCurPVP.Name;
        }
        else
        {
            mView.BottomStage.text = string.Empty;
            var name_localpos = mView.BottomName.transform.localPosition;
            name_localpos.x = 0;
            mView.BottomName.transform.localPosition = name_localpos;
        }
            


        for (int i = 0; i < botHeros.Length; i++)
        {
            SetHeroValue(false, botHeros[i], i);
        }


        // The effect is created on the first open and kept, so reopening the screen reuses it.
        if (mEffect == null)
        {
            mEffect = GUIBridge.Instance.CreatEffect("Fx_ui_pvp_loading_light");
            mEffect.transform.SetParent(transform);
            mEffect.transform.localPosition = Vector3.zero;
            mEffect.transform.localScale = Vector3.one;
        }
	}

    public void CloseUI()
    {
        ClosedUI();
    }

    /// <summary>
    /// 设置对战双方的头像和名字
    /// </summary>
    /// <param name="isTop"></param>
    /// <param name="hero"></param>
    /// <param name="index"></param>
	private void SetHeroValue(bool isTop, WelbeDex.Classes.DataDesc.Serialize.Hero hero, int index)
    {
        // Swaps slots 0 and 1 and keeps slot 2 as it is: hero 0 is drawn in view slot 1, hero 1 in
        // slot 0. SetProgress uses the view slot directly, so icon 0 lights first.
        if (index < 2)
        {
            index = 1 - index;
        }
		
        // A null hero hides all five widgets in its slot and returns before any texture load.
        if (hero == null)
        {
            if (isTop)
            {
                mView.TopHeroName[index].gameObject.SetActive(false);
                mView.TopHeroIcon[index].gameObject.SetActive(false);
                mView.TopHeroLv[index].gameObject.SetActive(false);
                mView.TopHeroType[index].gameObject.SetActive(false);
                mView.TopHeroStars[index].gameObject.SetActive(false);
            }
            else
            {
                mView.BottomHeroName[index].gameObject.SetActive(false);
                mView.BottomHeroIcon[index].gameObject.SetActive(false);
                mView.BottomHeroLv[index].gameObject.SetActive(false);
                mView.BottomHeroType[index].gameObject.SetActive(false);
                mView.BottomHeroStars[index].gameObject.SetActive(false);
            }
            return;
        }

        UIGrid uiGrid = null;

        if (isTop)
        {
            mView.TopHeroName[index].text = hero.Name;
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, hero.Icon, delegate(Texture tex)
            {
                if (tex != null)
                {
                    mView.TopHeroIcon[index].mainTexture = tex;
                }
            });


            mView.TopHeroLv[index].text = "Lv." + hero.Level;


            mView.TopHeroType[index].spriteName = GUIBridge.GetHeroProfIcon(hero.Type);


            for (int i = 0; i < mView.TopHeroStars[index].childCount; i++)
            {
                // Child i is active when i <= SpriteQuality, so quality 0 shows one star and
                // quality 2 shows three.
                mView.TopHeroStars[index].GetChild(i).gameObject.SetActive(i <= (int)hero.SpriteQuality);
            }

            uiGrid = mView.TopHeroStars[index].GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                // Asks the grid to re-lay the stars, because hiding children leaves gaps
                // otherwise.
                uiGrid.repositionNow = true;
            }
        }
        else
        {
            mView.BottomHeroName[index].text = hero.Name;
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, hero.Icon, delegate(Texture tex)
                {
                    if (tex != null)
                    {
                        mView.BottomHeroIcon[index].mainTexture = tex;
                    }
                });


            mView.BottomHeroLv[index].text = "Lv." + hero.Level;


            mView.BottomHeroType[index].spriteName = GUIBridge.GetHeroProfIcon(hero.Type);


            for (int i = 0; i < mView.BottomHeroStars[index].childCount; i++)
            {
                mView.BottomHeroStars[index].GetChild(i).gameObject.SetActive(i <= (int)hero.SpriteQuality);
            }

            uiGrid = mView.BottomHeroStars[index].GetComponent<UIGrid>();
            if (uiGrid != null)
            {
                uiGrid.repositionNow = true;
            }
        }
    }

    private void SetProgress(bool isTop, int index, bool isOk)
    {
        if (isTop)
        {
            mView.TopHeroIcon[index].color = isOk ? Color.white : Color.gray;
        }
        else
        {
            mView.BottomHeroIcon[index].color = isOk ? Color.white : Color.gray;
        }
    }

    /// <summary>
    /// isTop refers to the on-screen side. Example: with IsMineTop false, an update for the top
    /// side goes to the opponent's value2.
    /// </summary>
    public void UpdateProgress(bool isTop, float value)
    {
        if (IsMineTop)
        {
            if (isTop)
            {
                value1 = value;
            }
            else
            {
                value2 = value;
            }
        }
        else
        {
            if (isTop)
            {
                value2 = value;
            }
            else
            {
                value1 = value;
            }
        }
        // The result is not clamped; a later FixedUpdate may replace value1 with the progress
        // bar's value and value2 with the time estimate when either is larger.
        LogListener.Log("同步加载中 value1 = " + value1 + "value2 = " + value2);
    }

	/// <summary>
    /// 这里Update实际上是FixedUpdate  战斗双方加载进度
    /// </summary>
    private void FixedUpdate()
    {
        if (!IsAllReady)
        {
            if (GUIBridge.Instance.ProgressBarView != null)
            {
                // Mathf.Max means the local progress never moves backwards, whichever source
                // reports the higher value.
                value1 = Mathf.Max(value1, GUIBridge.Instance.ProgressBarView.ProgressValue);
            }

            SetProgress(IsMineTop, 0, value1 > 0.3f);
            SetProgress(IsMineTop, 1, value1 > 0.6f);
            SetProgress(IsMineTop, 2, value1 > 0.9f);

            // 非networkclient加载  timer 会大于 mMaxWaitTime
            if (mMaxWaitTime - timer > 0)
            {
                timer += Time.deltaTime;
                // The value only grows while mMaxWaitTime is still above the timer, which also
                // keeps the divisor positive. Example: mMaxWaitTime 5000 and timer 2.5 give 2500 /
                // 5000 = 0.5, so only the first opponent icon turns white.
                value2 = Mathf.Max(value2, timer * 1000 / mMaxWaitTime);
                SetProgress(!IsMineTop, 0, value2 > 0.3f);
                SetProgress(!IsMineTop, 1, value2 > 0.6f);
                SetProgress(!IsMineTop, 2, value2 > 0.9f);
            }
            

            // After this is true, FixedUpdate stops changing icons and progress values.
            IsAllReady = value2 >= 0.99f && value1 >= 0.99f;
            if (IsAllReady)
            {
                LogListener.Log("战斗双方计时条已满!");
            }
        }
    }
}
