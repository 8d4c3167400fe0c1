/*
 * Hosts a group of popup panels for the multi-dungeon screens: PK requests, offline records, gift
 * notices, offline-player handling, boss kill rewards and output ranking, area transfers, boss
 * challenge confirmation, settlement and dungeon entry. OpenUI must run first, because it fetches
 * the view that every Open method uses. Each Open method binds caller delegates to that panel's
 * buttons, fills its labels and activates it. What a button actually does is left to the caller's
 * delegates, while some close paths here unbind the buttons, hide the panel and call ClosedUI.
 * Lists are built by cloning a template under a grid and letting the grid lay out the clones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_MultiDunTips_Logic : BaseUIView
{
    /// <summary>
    /// Assigned in OpenUI; every other method reads it without a null check.
    /// </summary>
    private UI_MultiDunTips_View mView;

    public struct KillBossOutputRankingData
    {
        public int RankIdx;
        public string PlayerName;
        public string PlayerIcon;
        public float OutputPercent;
        public bool IsPlayer;
        public WelbeDex.Classes.DataDesc.Serialize.Goods[] RewardsList;
    }

    public struct OfflineRecordData
    {
        public long EventTime;
        public string PlayerName;
        public string EventDesc;
    }

    public void OpenUI()
    {
        mView = this.gameObject.GetComponent<UI_MultiDunTips_View>();
        base.OpenUI();
    }

    /// <summary>
    /// The argument is not used; the base always receives a 0.35 delay.
    /// </summary>
    public override void ClosedUI(float delay = 1f)
    {
        base.ClosedUI(0.35f);
    }

    #region 切磋

    /// <summary>
    /// The player name is the only format argument of the localized line, and the reward is shown
    /// as a plain number.
    /// </summary>
    public void OpenApplyPKTips(string playerName,Hero heroInfo,int pkRewards,UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate)
    {
        UIEventListener.Get(mView.ApplyPk_ConfirmBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.ApplyPk_CancleBtn).onClick = cancleDelegate;
        mView.ApplyPKTips.SetActive(true);

        mView.ApplyPK_HeroInfo.SetValue(heroInfo,false);
        mView.ApplyPK_Info.text = LTLocalization.Get(920950001, new object[] { playerName });
        mView.ApplyPK_Rewards.text = pkRewards.ToString();
    }

    /// <summary>
    /// Unbinds both buttons before hiding the panel, so a later OpenApplyPKTips starts with fresh
    /// delegates. It then runs the GUIBridge move and scale helpers on the hidden panel and its
    /// buttons, and closes the whole view.
    /// </summary>
    public void CloseApplyPKTips(GameObject btn)
    {
        UIEventListener.Get(mView.ApplyPk_ConfirmBtn).onClick = null;
        UIEventListener.Get(mView.ApplyPk_CancleBtn).onClick = null;
        mView.ApplyPKTips.SetActive(false);
        GUIBridge.Instance.UIAnimMove(mView.ApplyPKTips, Vector3.down * 390f, Vector3.down * 800f, 0f, true);
        GUIBridge.Instance.UIAnimScale(mView.ApplyPk_ConfirmBtn, Vector3.one, Vector3.zero, 0f, 0.1f, iTween.EaseType.easeOutBounce);
        GUIBridge.Instance.UIAnimScale(mView.ApplyPk_CancleBtn, Vector3.one, Vector3.zero, 0f, 0.1f, iTween.EaseType.easeOutBounce);
        ClosedUI();
    }

    public void OpenReceivePKTips(string playerName, Hero heroInfo, int pkRewards, UIEventListener.VoidDelegate recivePkDelegate,
       UIEventListener.VoidDelegate refuseDelegate)
    {
        UIEventListener.Get(mView.ReceivePk_ConfirmBtn).onClick = recivePkDelegate;
        UIEventListener.Get(mView.ReceivePk_CancleBtn).onClick = refuseDelegate;
        mView.ReceivePKTips.SetActive(true);
        mView.ReceivePK_HeroInfo.SetValue(heroInfo, false);
        mView.ReceivePK_Info.text = LTLocalization.Get(920950002, new object[] { playerName });
        mView.ReceivePK_Rewards.text = pkRewards.ToString();
    }

    /// <summary>
    /// Mirrors CloseApplyPKTips for the receive panel and its two buttons.
    /// </summary>
    public void CloseReceivePKTips(GameObject btn)
    {
        UIEventListener.Get(mView.ReceivePk_ConfirmBtn).onClick = null;
        UIEventListener.Get(mView.ReceivePk_CancleBtn).onClick = null;
        mView.ReceivePKTips.SetActive(false);
        GUIBridge.Instance.UIAnimMove(mView.ReceivePKTips, Vector3.down * 390f, Vector3.down * 800f, 0f, true);
        GUIBridge.Instance.UIAnimScale(mView.ReceivePk_ConfirmBtn, Vector3.one, Vector3.zero, 0f, 0.1f, iTween.EaseType.easeOutBounce);
        GUIBridge.Instance.UIAnimScale(mView.ReceivePk_CancleBtn, Vector3.one, Vector3.zero, 0f, 0.1f, iTween.EaseType.easeOutBounce);
        ClosedUI();
    }
    #endregion

    #region 离线记录
    /// <summary>
    /// recordList must not be null. Each call adds rows to the grid without removing rows left by
    /// earlier calls.
    /// </summary>
    public void OpenOfflineRecord(List<OfflineRecordData> recordList, UIEventListener.VoidDelegate quitDelegate)
    {
        mView.OfflineRecordTips.SetActive(true);
        UIEventListener.Get(mView.QuitOfflineRecordBtn).onClick = quitDelegate;

        GameObject template = null;
        UILabel timeLabel = null;
        UILabel contentLabel = null;

        UIGrid grid = mView.OfflineRecordTemplate.transform.parent.GetComponent<UIGrid>();

        for (int recordIdx = 0; recordIdx < recordList.Count; recordIdx ++)
        {
            // Each clone is placed at the origin; grid.Reposition after the loop spreads the
            // clones out.
            template = GameObject.Instantiate(mView.OfflineRecordTemplate) as GameObject;
            template.transform.parent = grid.transform;
            template.transform.localScale = Vector3.one;
            template.transform.localPosition = Vector3.zero;

            template.SetActive(true);

            for(int childIdx = 0;childIdx < template.transform.childCount; childIdx ++)
            {
                // Labels are found by their child names. A child whose name contains both "time"
                // and "info" receives both texts, the record text last.
                if(template.transform.GetChild(childIdx).name.Contains("time"))
                {
                    timeLabel = template.transform.GetChild(childIdx).GetComponent<UILabel>();
                    if(timeLabel != null)
                    {
                        timeLabel.text = CalculateRecordTime(recordList[recordIdx].EventTime);
                    }
                }

                if(template.transform.GetChild(childIdx).name.Contains("info"))
                {
                    contentLabel = template.transform.GetChild(childIdx).GetComponent<UILabel>();
                    if(contentLabel != null)
                    {
                        // The player name sits between the NGUI markup tags "[]" and "[-]", and
                        // the event description follows it directly.
                        contentLabel.text = "[]" + recordList[recordIdx].PlayerName + "[-]" + recordList[recordIdx].EventDesc;
                    }
                }
            }
        }

        grid.Reposition();
    }

    /// <summary>
    /// Shows only the largest nonzero unit of the span returned by TUtils.DiffTime between the
    /// record time and the server time.
    /// </summary>
    private string CalculateRecordTime(long recordTime)
    {
        string timeStr = string.Empty;
        System.TimeSpan timeSpan = TUtils.DiffTime(recordTime, GameClient.ServerTime);
        int remainDays = timeSpan.Days;
        int remainHours = timeSpan.Hours;
        int remainMinutes = timeSpan.Minutes;
        int remainSeconds = timeSpan.Seconds;

        // Past 30 days, whole 30-day blocks are shown: 75 days gives 75 / 30 = 2. A span of
        // exactly 30 days still takes the day branch and shows 30.
        if (remainDays > 30)
        {
            timeStr = LTLocalization.Get(920950003, new object[] { remainDays / 30 });
            return timeStr;
        }
        else if(remainDays > 0)
        {
            timeStr = LTLocalization.Get(920950004, new object[] { remainDays });
            return timeStr;
        }
        // These checks use TimeSpan components, not totals, so 1 day 5 hours reaches only the day
        // branch, and 3 hours 40 minutes shows 3.
        if (remainHours > 0)
        {
            timeStr = LTLocalization.Get(920950005, new object[] { remainHours });
            return timeStr;
        }
        if (remainMinutes > 0)
        {
            timeStr = LTLocalization.Get(920950006, new object[] { remainMinutes });
            return timeStr;
        }
        if (remainSeconds > 0)
        {
            timeStr = LTLocalization.Get(920950007, new object[] { remainSeconds });
            return timeStr;
        }

        // Reached when the days, hours, minutes and seconds components are all zero or negative,
        // such as a span under one second.
        timeStr = LTLocalization.Get(920950008);
        return timeStr;
    }

    /// <summary>
    /// The panel hides itself after two seconds by way of the coroutine.
    /// </summary>
    public void ReciveGiftTips(string senderName,int giftCount)
    {
        mView.ReceiveGiftTips.SetActive(true);
        mView.ReceiveGiftTipsInfo.text = LTLocalization.Get(920950009, new object[] { senderName });
        mView.ReceiveGiftTipsInfo.MakePixelPerfect();
        mView.ReceiveGiftCount.text = LTLocalization.Get(920000009, new object[] { giftCount });
        
        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed before the two seconds pass.
        this.StartCoroutine(_ReciveGiftTips());
    }

    private IEnumerator _ReciveGiftTips()
    {
        yield return new WaitForSeconds(2f);

        mView.ReceiveGiftTips.SetActive(false);

        // After the gift panel is hidden, the whole view closes with the fixed 0.35 delay from
        // ClosedUI.
        ClosedUI();
    }
    #endregion

    #region 处理离线玩家
    /// <summary>
    /// Each of the two action buttons is shown as active or inactive through GUIBridge according to
    /// its flag. The delegates are bound in both cases.
    /// </summary>
    public void OpenDealOfflinePlayerTips(int pkRewardScore,bool canPk,bool canCopyMap,
        UIEventListener.VoidDelegate pkOfflineDelegate,
        UIEventListener.VoidDelegate copyMapDelegate,
        UIEventListener.VoidDelegate quitDelegate)
    {
        UIEventListener.Get(mView.CopyOfflinePlayerMapBtn).onClick = copyMapDelegate;
        UIEventListener.Get(mView.PKOfflinePlayerBtn).onClick = pkOfflineDelegate;
        UIEventListener.Get(mView.QuitDealOfflinePlayerTipsBtn).onClick = quitDelegate;

        mView.PKWinOfflinePlayerRewards.text = pkRewardScore.ToString();

        if(canPk)
        {
            GUIBridge.ActiveBtn(mView.PKOfflinePlayerBtn, true, Color.white);
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.PKOfflinePlayerBtn, true, Color.white);
        }

        if(canCopyMap)
        {
            GUIBridge.ActiveBtn(mView.CopyOfflinePlayerMapBtn, true, Color.white);
        }
        else
        {
            GUIBridge.DeactiveBtn(mView.CopyOfflinePlayerMapBtn, true, Color.white);
        }

        mView.DealOfflinePlayerTips.SetActive(true);
    }

    /// <summary>
    /// Only hides the panel; the three button delegates stay bound.
    /// </summary>
    public void CloseDealOffPlayerTips()
    {
        mView.DealOfflinePlayerTips.SetActive(false); ;
    }
    #endregion

    #region 击杀BOSS奖励

    public void OpenKillBossTips(int outputRanking,Goods[] rewardsList,UIEventListener.VoidDelegate quitDelegate)
    {
        UIEventListener.Get(mView.QuitKillBossTipsBtn).onClick = quitDelegate;
        mView.KillBossRewardsTips.SetActive(true);
        mView.KillBossOutputRanking.text = LTLocalization.Get(920950024, new object[] { outputRanking });
        GameObject tempObj = null;
        UI_Goods_Element elementLogic = null;
        // A goods element is opened under this transform only to serve as a clone source; it is
        // destroyed after the loop.
        GameObject templateObj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, this.transform);
        // A null reward list adds no items, but the template is still created and destroyed.
        if (rewardsList != null)
        {
            for (int rewardIdx = 0; rewardIdx < rewardsList.Length; rewardIdx++)
            {
                tempObj = GameObject.Instantiate(templateObj) as GameObject;
                if (tempObj != null)
                {
                    tempObj.transform.parent = mView.KillBossRewardsParent.transform;
                    tempObj.transform.localScale = Vector3.one;
                    tempObj.transform.localPosition = Vector3.zero;

                    elementLogic = tempObj.GetComponent<UI_Goods_Element>();
                    if (elementLogic != null)
                    {
                        elementLogic.SetValue(rewardsList[rewardIdx], false);
                    }
                }
            }
        }

        // Destroy is deferred to the end of the frame, so the template is deactivated first to
        // keep it from showing during this frame.
        templateObj.SetActive(false);
        GameObject.Destroy(templateObj);
        templateObj = null;

        mView.KillBossRewardsParent.Reposition();
    }

    /// <summary>
    /// outputRankintInfo must not be null. The challenge panel is hidden here and brought back by
    /// CloseKillBossOutputRanking.
    /// </summary>
    public void OpenKillBossOutputRanking(KillBossOutputRankingData[] outputRankintInfo,UIEventListener.VoidDelegate quitDelegate)
    {
        if(mView.ChallengeBossTips != null)
        {
            mView.ChallengeBossTips.SetActive(false);
        }
        UIEventListener.Get(mView.QuitOutputRankingBtn).onClick = quitDelegate;
        mView.KillBossOutputRankingParent.SetActive(true);

        int tempIdx = mView.KillBossOutputListParent.transform.childCount;
        // Walks backward and skips the template, removing every earlier row before the new rows
        // are cloned.
        for(int idx = tempIdx - 1;idx >= 0; idx -- )
        {
            Transform child = mView.KillBossOutputListParent.transform.GetChild(idx);
            if (child != mView.KillBossOutPutTemplate.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
        }


        UI_MultiDunTips_BossOutput tempObj = null;
        for(int outputIdx = 0;outputIdx < outputRankintInfo.Length;outputIdx ++)
        {
            // Unlike OpenScoreRank, a failed cast here is not checked before the transform is
            // used.
            tempObj = GameObject.Instantiate(mView.KillBossOutPutTemplate) as UI_MultiDunTips_BossOutput;
            tempObj.transform.parent = mView.KillBossOutputListParent.transform;
            tempObj.transform.localScale = Vector3.one;
            tempObj.transform.localPosition = Vector3.zero;
            tempObj.gameObject.SetActive(true);

            tempObj.Init(outputRankintInfo[outputIdx].RankIdx, outputRankintInfo[outputIdx].PlayerName,
                outputRankintInfo[outputIdx].PlayerIcon, outputRankintInfo[outputIdx].OutputPercent,
                outputRankintInfo[outputIdx].IsPlayer, outputRankintInfo[outputIdx].RewardsList);
        }

        mView.KillBossOutputListParent.Reposition();
    }

    public void CloseKillBossOutputRanking()
    {
        if(mView.ChallengeBossTips != null)
        {
            mView.ChallengeBossTips.SetActive(true);
        }
        mView.KillBossOutputRankingParent.SetActive(false);
    }
    #endregion

    #region 挑战BOSS界面分割线

    /// <summary>
    /// When transmitabled is false, the confirm button loses its delegate and is shown as inactive,
    /// and the second line switches to a different localized text. The cancel button is bound
    /// either way.
    /// </summary>
    public void OpenTransferNextAreaTips(UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate,bool transmitabled = true)
    {
        if(transmitabled)
        {
            UIEventListener.Get(mView.ConfirmTransferBtn).onClick = confirmDelegate;
            GUIBridge.ActiveBtn(mView.ConfirmTransferBtn.gameObject, false, Color.white);
            mView.TranferNextAreaTipsLine2.text = LTLocalization.Get(928250004);
        }
        else
        {
            UIEventListener.Get(mView.ConfirmTransferBtn).onClick = null;
            GUIBridge.DeactiveBtn(mView.ConfirmTransferBtn.gameObject, false, Color.white);
            mView.TranferNextAreaTipsLine2.text = LTLocalization.Get(928250005);
        }
        UIEventListener.Get(mView.CancleTransferBtn).onClick = cancleDelegate;
        mView.TransferNextAreaTips.SetActive(true);
    }

    public void OpenTransferBossAreaTips(UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate)
    {
        UIEventListener.Get(mView.ConfirmEnterBossBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancelEnterBossBtn).onClick = cancleDelegate;

        // The panel is optional in the view; the button delegates are bound even when it is
        // absent.
        if(mView.EnterBossAreaTips != null)
        {
            mView.EnterBossAreaTips.SetActive(true);
        }
    }

    public void OpenLeaveBossAreaTips(UIEventListener.VoidDelegate confirmDelegate,
        UIEventListener.VoidDelegate cancleDelegate)
    {
        UIEventListener.Get(mView.ConfirmLeaveBossAreaBtn).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancleLeaveBossAreaBtn).onClick = cancleDelegate;

        mView.LeaveBossAreaTips.SetActive(true);
    }

    /// <summary>
    /// When ifChallenged is true, the confirm button has no delegate and is shown as inactive.
    /// Cancel and output ranking are bound in both cases.
    /// </summary>
    public void OpenChallengeBossTips(bool ifChallenged,
        UIEventListener.VoidDelegate beginChallengeDelegate,
        UIEventListener.VoidDelegate cancleChallengeDelegate,
        UIEventListener.VoidDelegate openOutputRankingDelegate)
    {
        mView.ChallengeBossTips.SetActive(true);
        UIEventListener.Get(mView.CancleChallengeBossBtn).onClick = cancleChallengeDelegate;
        UIEventListener.Get(mView.OpenOutputRankingBtn).onClick = openOutputRankingDelegate;

        if(ifChallenged)
        {
            UIEventListener.Get(mView.ConfirmChallengeBossBtn).onClick = null;
            mView.ConfirmChallengeBossContent.text = LTLocalization.Get(920950011);
            GUIBridge.DeactiveBtn(mView.ConfirmChallengeBossBtn.gameObject, false, Color.white);
        }
        else
        {
            UIEventListener.Get(mView.ConfirmChallengeBossBtn).onClick = beginChallengeDelegate;
            mView.ConfirmChallengeBossContent.text = LTLocalization.Get(920950012);
            GUIBridge.ActiveBtn(mView.ConfirmChallengeBossBtn.gameObject, false, Color.white);
        }
    }

    /// <summary>
    /// Replaces the challenge panel with the second confirmation. Its cancel button closes the
    /// whole view instead of returning to the challenge panel.
    /// </summary>
    public void OpenSecondMakeSureTips(UIEventListener.VoidDelegate beginChallengeDelegate)
    {
        mView.ChallengeBossTips.SetActive(false);
        mView.SecondMakeSureChallengeBossTips.SetActive(true);
        UIEventListener.Get(mView.SecondMakeSure_ConfirmBtn).onClick = beginChallengeDelegate;
        UIEventListener.Get(mView.SecondMakeSure_CancleBtn).onClick = CloseSecondMakeSureTips;
    }

    private void CloseSecondMakeSureTips(GameObject btn)
    {
        ClosedUI();
    }

    public void OpenSettlementTips(string campsiteName,string campsiteIcon,int scoreValue,int newCampsiteLv,
        UIEventListener.VoidDelegate quitDelegate)
    {
        mView.SettlementTips.SetActive(true);
        UIEventListener.Get(mView.QuitSettlementBtn).onClick = quitDelegate;
        // The icon loads asynchronously, so the texts below appear first. A null texture leaves
        // the previous icon in place.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter, campsiteIcon, (tex) =>
        {
            if (tex != null)
            {
                mView.Settlement_NewCampsiteIcon.mainTexture = tex;
            }
        });

        mView.Settlement_NewCampsiteName.text = campsiteName;
        mView.Settlement_GainScore.text = scoreValue.ToString();
        mView.Settlement_NewCampsiteLv.text = newCampsiteLv.ToString();
    }

    public void OpenEnterDungeonsTips(UIEventListener.VoidDelegate confirmDelegate,UIEventListener.VoidDelegate cancelDelegate)
    {
        mView.EnterDungeons.SetActive(true);
        UIEventListener.Get(mView.ConfirmEnterDungeons).onClick = confirmDelegate;
        UIEventListener.Get(mView.CancelEnterDungeons).onClick = cancelDelegate;
    }

    /// <summary>
    /// Turning off the collider stops the button from receiving clicks while its delegate stays
    /// bound. No code in this class turns the collider back on, and the same holds for the three
    /// methods below.
    /// </summary>
    public void DeactiveCancleChallengeBossBtnCollider()
    {
        Collider cancleCollider = mView.CancleChallengeBossBtn.GetComponent<Collider>();
        cancleCollider.enabled = false;
    }

    public void DeactiveOpenOutputRankingBtnCollider()
    {
        Collider rankingCollider = mView.OpenOutputRankingBtn.GetComponent<Collider>();
        rankingCollider.enabled = false;
    }

    public void DeactiveConfirmChallengeBossBtnCollider()
    {
        Collider challengeCollider = mView.ConfirmChallengeBossBtn.GetComponent<Collider>();
        challengeCollider.enabled = false;
    }

    public void DeactiveCancleTransferBtnCollider()
    {
        Collider cancleCollider = mView.CancleTransferBtn.GetComponent<Collider>();
        cancleCollider.enabled = false;
    }
    #endregion
}
