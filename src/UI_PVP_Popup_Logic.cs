/*
 * Acts as a front for the PVP popups: battle win, battle fail, stage up, stage down and season
 * settlement. Each Show method hands its arguments to the matching sub-popup held by the view.
 * OpenUI must be called before any Show method or property, since it is what caches the view.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_PVP_Popup_Logic : BaseUIView 
{
	private UI_PVP_Popup_View mView;
	
	public void OpenUI()
    {
        mView = gameObject.GetComponent<UI_PVP_Popup_View>();

        base.OpenUI();
    }

    /// <summary>
    /// Ignores the delay argument: it deactivates the object at once and closes the base with zero
    /// delay.
    /// </summary>
    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        base.ClosedUI(0);
    }

    public void ShowBattleWinPopup(int curPVPId, WelbeDex.Classes.DataDesc.PVPBattleResult.FightResult battleResult, Goods reward, UIEventListener.VoidDelegate receiveRewardDelegate, UIEventListener.VoidDelegate quitDelegate)
    {
        mView.BattleWinPopup.OpenUI(curPVPId, battleResult, reward, receiveRewardDelegate, quitDelegate);
    }

    public void ShowBattleFailPopup(int curPVPId, UIEventListener.VoidDelegate quitDelegate)
    {
        mView.BattleFailPopup.OpenUI(curPVPId, quitDelegate);
    }

    public void ShowStageUpPopup(int curPVPId, int prePVPId, WelbeDex.Classes.DataDesc.PVPBattleResult.FightResult battleResult, Goods battleWinReward, Goods stageUpReward, UI_PVP_StageUpPopup.StateUpType stateUpType, bool receivedStageUpReward, UIEventListener.VoidDelegate receiveRewardDelegate, UIEventListener.VoidDelegate quitDelegate)
    {
        // The sub-popup takes the previous id first, in the reverse of this method's parameter
        // order.
        mView.StageUpPopup.OpenUI(prePVPId, curPVPId, battleResult, battleWinReward, stageUpReward, stateUpType, receivedStageUpReward, receiveRewardDelegate, quitDelegate);
        
    }

    public void ShowStageDownPopup(int curPVPId, int prePVPId, UI_PVP_StageDownPopup.StateDownType stateDownType, UIEventListener.VoidDelegate quitDelegate)
    {
        // As with the stage-up popup, prePVPId comes before curPVPId here.
        mView.StageDownPopup.OpenUI(prePVPId, curPVPId, stateDownType, quitDelegate);
    }

    public void ShowSeasonRewardsPopup(int preSeasonPVPId, List<Goods> seasonRewards, UIEventListener.VoidDelegate quitDelegate)
    {
        mView.SeasonSettlementPopup.OpenUI(preSeasonPVPId, seasonRewards, quitDelegate);
    }

    public void ShowStageUpReceivedTips()
    {
        // Only changes the stage-up popup's rewards tip; it assumes that popup has already been
        // opened.
        mView.StageUpPopup.ShowStageUpRewardsTips();
    }

    public UI_PVP_BattleWinPopup BattleWinPopup
    {
        get { return mView.BattleWinPopup; }
    }

    public UI_PVP_BattleFailPopup BattleFailPopup
    {
        get { return mView.BattleFailPopup; }
    }

    public UI_PVP_StageUpPopup StageUpPopup
    {
        get { return mView.StageUpPopup; }
    }

    public UI_PVP_StageDownPopup StageDownPopup
    {
        get { return mView.StageDownPopup; }
    }

    public UI_PVP_SeasonSettlementPopup SeasonSettlementPopup
    {
        get { return mView.SeasonSettlementPopup; }
    }
}
