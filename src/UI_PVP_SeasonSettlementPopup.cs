/*
 * Shows the end-of-season popup: the final stage and level from a copy of the PVP activity, a
 * medal row lit up to Quality[0], and as many season rewards as the pool holds. A receive button
 * appears after the open animation. Clicking it runs _CollectReward, which flies a trail effect
 * from each shown reward to the bag, marks the reward received and then reveals the quit button.
 * ReceivedSeasonRewardsTips is indexed in step with the reward pool, so it needs at least as many
 * entries as the pool has elements.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_PVP_SeasonSettlementPopup : MonoBehaviour
{
    public GameObject AnimPart = null;
    public UISprite PVPStateIcon = null;
    public UISprite MedalTemplate = null;
    public UIGrid MedalParent = null;
    public UILabel PVPStateInfo = null;
    public UILabel LastSeasonGrade = null;

    public GameObject QuitBtn = null;

    List<UI_Goods_Element> mSeasonRewards = null;
    public UIGrid RewardsParent = null;

    /// <summary>
    /// One received marker per reward slot. OpenUI places each marker over its slot, and
    /// _CollectReward shows it when that reward reaches the bag.
    /// </summary>
    public GameObject[] ReceivedSeasonRewardsTips = null;
    public UIGrid SeasonRewardsParent = null;

    public GameObject ClickToQuitTips = null;
    public GameObject ReceiveRewardsBtn = null;

    string[] StageNames = new string[]
    {
        LTLocalization.Get(920150058),
        LTLocalization.Get(920150059),
        LTLocalization.Get(920150060),
        LTLocalization.Get(920150061),
        LTLocalization.Get(920150063),
        LTLocalization.Get(920150062),
        LTLocalization.Get(920150064),
    };

    PVP mCurrentPVP = null;

    UISprite[] mModels = null;

    public UISprite Bag = null;
    /// <summary>
    /// Taken from the star effect created in _CollectReward, and played once for each reward that
    /// reaches the bag.
    /// </summary>
    UtilPlaySound mEnterBagSoundPlayer = null;
    GameObject mEnterBagEffect = null;

    public void OpenUI(int pvpID, List<Goods> seasonRewards, UIEventListener.VoidDelegate quitDelegate)
    {
        AnimPart.SetActive(true);

        UIEventListener.Get(QuitBtn).onClick = quitDelegate;
        // The collect handler belongs to this class, while the quit handler comes from the caller.
        UIEventListener.Get(ReceiveRewardsBtn).onClick = new UIEventListener.VoidDelegate(_OnCollectRewardDelegate);

        QuitBtn.SetActive(false);
        ClickToQuitTips.SetActive(false);
        ReceiveRewardsBtn.SetActive(false);

        mCurrentPVP = MultiActivityFetcher.GetMultiActivityCopy(pvpID) as PVP;

        // With an unknown id, the header and the medal row keep their old content and only an
        // error is logged; the rewards still load below.
        if (mCurrentPVP != null)
        {
            PVPStateIcon.spriteName = UI_PVPInfo.StageSymbol[(int)mCurrentPVP.PVPLevel];
            PVPStateInfo.text = StageNames[(int)mCurrentPVP.PVPLevel] + " " + mCurrentPVP.Level;

            // The same stage label as above, but joined to the level without a space and then
            // inserted into a localized template.
            string lastSeasonGrade = StageNames[(int)mCurrentPVP.PVPLevel] + mCurrentPVP.Level;
            LastSeasonGrade.text = LTLocalization.Get(920150128, new object[] { lastSeasonGrade });

            mModels = new UISprite[mCurrentPVP.Quality[1]];
            int totalMedal = mCurrentPVP.Quality[0];

            MedalTemplate.gameObject.SetActive(true);
            for (int i = 0; i < mModels.Length; i++)
            {
                mModels[i] = GameObject.Instantiate(MedalTemplate) as UISprite;
                if (mModels[i] != null)
                {
                    mModels[i].transform.parent = MedalParent.transform;
                    mModels[i].transform.localScale = Vector3.one;
                    mModels[i].transform.localPosition = Vector3.zero;

                    // Medals below Quality[0] stay lit, with no animation. With Quality = {2, 4},
                    // medals 0-1 are lit and medals 2-3 are dimmed.
                    if (i >= totalMedal)
                    {
                        GUIBridge.DeactiveBtn(mModels[i].gameObject, false, Color.white);
                    }
                }
            }
            MedalTemplate.gameObject.SetActive(false);
            MedalParent.Reposition();
        }
        else
        {
            LogListener.LogError("pvpID = " + pvpID + " 有误！无法找到匹配的配置信息！");
        }


        if (seasonRewards != null && seasonRewards.Count > 0)
        {
            // The pool is created and laid out once; later OpenUI calls reuse it as it is.
            if (mSeasonRewards == null)
            {
                mSeasonRewards = GUIBridge.Instance.CreateGoodsElementList(RewardsParent.transform, 3, 1f);
                ProcessSeasonRewards();
            }

            if (mSeasonRewards != null)
            {
                for (int i = 0; i < mSeasonRewards.Count; i++)
                {
                    // Slots past the reward count are hidden along with their received marker.
                    if (i >= seasonRewards.Count)
                    {
                        mSeasonRewards[i].gameObject.SetActive(false);
                        ReceivedSeasonRewardsTips[i].SetActive(false);
                        continue;
                    }

                    mSeasonRewards[i].gameObject.SetActive(true);

                    mSeasonRewards[i].SetValue(seasonRewards[i], false);
                }
                // The markers are placed after Reposition so that they copy each slot's final
                // world position rather than the layout before it.
                SeasonRewardsParent.Reposition();

                for(int i = 0; i < mSeasonRewards.Count; i ++)
                {
                    ReceivedSeasonRewardsTips[i].transform.position = mSeasonRewards[i].transform.position;
                }
            }
        }
        else
        {
            LogListener.LogError("PVP赛季奖励物品为空");
        }

        StartCoroutine(_PlayAnim());
    }

    IEnumerator _PlayAnim()
    {
        AnimPart.transform.localScale = Vector3.zero;
        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one);
        scaleParam.Add("time", 0.3f);
        scaleParam.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.ScaleTo(AnimPart, scaleParam);

        yield return new WaitForSeconds(0.5f);

        // Collecting becomes possible only after the open animation has had time to finish.
        ReceiveRewardsBtn.SetActive(true);
    }

    void _OnCollectRewardDelegate(GameObject btn)
    {
        StartCoroutine(_CollectReward());
    }

    IEnumerator _CollectReward()
    {
        // The star effect is created hidden under the bag and is switched on when the first reward
        // arrives.
        mEnterBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_star");
        if (mEnterBagEffect != null)
        {
            mEnterBagEffect.SetActive(false);
            mEnterBagSoundPlayer = mEnterBagEffect.GetComponent<UtilPlaySound>();
            // The effect is parented to the bag so it plays at the bag's position.
            mEnterBagEffect.transform.parent = Bag.transform;
            mEnterBagEffect.transform.localPosition = Vector3.zero;
        }

        float rewardEffectFlyTime = 0.18f;
        float flyPathRandomOffsetX = 0.0f;
        float flyPathRandomOffsetY = 0.0f;

        float randomRange = 0.3f;

        Vector3 midFlyPathPoint = Vector3.zero;

        Vector3 bagOriLocalPos = Bag.transform.localPosition;
        Vector3 bagShowLocalPos = Bag.transform.localPosition + Vector3.right * 150.0f;

        ReceiveRewardsBtn.SetActive(false);
        Bag.gameObject.SetActive(true);
        if (mSeasonRewards != null)
        {
            for (int i = 0; i < mSeasonRewards.Count; i++)
            {
                // activeInHierarchy skips the slots hidden in OpenUI, so only shown rewards fly
                // and get marked.
                if (!mSeasonRewards[i].gameObject.activeInHierarchy)
                    continue;

                GameObject flyToBagEffect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
                if (flyToBagEffect != null)
                {
                    flyToBagEffect.SetActive(false);
                    // Parented to the slots' shared parent, so that the slot's localPosition
                    // places the trail right over that slot.
                    flyToBagEffect.transform.parent = mSeasonRewards[0].transform.parent;
                    flyToBagEffect.transform.localScale = Vector3.one;
                    flyToBagEffect.transform.localPosition = mSeasonRewards[i].transform.localPosition;
                    flyToBagEffect.SetActive(true);

                    flyPathRandomOffsetX = UnityEngine.Random.Range(-randomRange, randomRange);
                    flyPathRandomOffsetY = UnityEngine.Random.Range(-randomRange, randomRange);

                    // The path bends through the midpoint between the start and the bag, shifted
                    // by up to 0.3 world units on each axis. From (0, 0) to (2, 1), the midpoint
                    // (1, 0.5) lands somewhere within x 0.7-1.3 and y 0.2-0.8.
                    midFlyPathPoint = (flyToBagEffect.transform.position + Bag.transform.position) * 0.5f;
                    midFlyPathPoint += Vector3.right * flyPathRandomOffsetX + Vector3.up * flyPathRandomOffsetY;

                    Vector3[] flyPath = new Vector3[3];
                    flyPath[0] = flyToBagEffect.transform.position;
                    flyPath[1] = midFlyPathPoint;
                    flyPath[2] = Bag.transform.position;

                    Hashtable moveParam = new Hashtable();
                    moveParam.Add("path", flyPath);
                    moveParam.Add("time", rewardEffectFlyTime);
                    moveParam.Add("easetype", iTween.EaseType.easeOutQuad);
                    iTween.MoveTo(flyToBagEffect.gameObject, moveParam);

                    // Only half of the 0.18 s flight is waited, so the next reward leaves after
                    // 0.09 s. The trail is destroyed 0.18 s after that, which gives it time to
                    // reach the bag.
                    yield return new WaitForSeconds(rewardEffectFlyTime * 0.5f);

                    Destroy(flyToBagEffect, rewardEffectFlyTime);
                    flyToBagEffect = null;
                }

                // The bag reacts for every shown reward, even when the trail effect could not be
                // created; in that case there is no wait between rewards.
                if (mEnterBagEffect != null)
                    mEnterBagEffect.gameObject.SetActive(true);
                if (mEnterBagSoundPlayer != null)
                {
                    mEnterBagSoundPlayer.Play();
                }
                // PunchScale bumps the bag's scale for 0.1 s on each arrival.
                iTween.PunchScale(Bag.gameObject, Vector3.one * 1.2f, 0.1f);

                ReceivedSeasonRewardsTips[i].SetActive(true);
            }
        }

        // Once all rewards are in, the star effect is removed and the bag is hidden; the quit
        // button then appears after 0.5 s.
        if (mEnterBagEffect != null)
        {
            mEnterBagEffect.gameObject.SetActive(false);
            Destroy(mEnterBagEffect);
        }
        mEnterBagEffect = null;

        Bag.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        ClickToQuitTips.SetActive(true);

        QuitBtn.SetActive(true);
    }

    /// <summary>
    /// Sets the scale and label positions on every pooled slot, then lays out the grid. OpenUI
    /// calls it only right after the pool is created.
    /// </summary>
    void ProcessSeasonRewards()
    {
        if(mSeasonRewards != null)
        {
            for(int i = 0; i < mSeasonRewards.Count; i ++)
            {
                mSeasonRewards[i].transform.localScale = Vector3.one * 0.9f;
                mSeasonRewards[i].Name.transform.localPosition = Vector3.right * 2.0f + Vector3.down * 50.0f;
                mSeasonRewards[i].CountLabel.transform.localPosition = Vector3.right * 35.5f + Vector3.down * 29.0f;
            }

            RewardsParent.Reposition();
        }
    }
}
