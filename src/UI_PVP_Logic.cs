/*
 * Controls the PVP main window: a type-selection panel, plus normal and friend PVP sub-panels
 * whose logic components are added at open time. OpenUI must run first, because it sets up the
 * view, both sub-logic fields and the button delegates that the other methods use. Closing normal
 * PVP forwards to the quit button's handler. Closing friend PVP returns to the type-selection
 * panel.
 */
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_PVP_Logic : BaseUIView 
{

    //界面
    private UI_PVP_View mView;
    //普通PVp
    private UI_NormalPVP_Logic mNormalPVPLogic;
    //好友PVp
    private UI_FriendPVP_Logic mFriendPVPLogic;

    private int mCurrentPvpId = 0;

    private long mSessionTime = 0;

    /// <summary>
    /// 加载完成UI()
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate selectNormalPVPDelegate,
        UIEventListener.VoidDelegate selectFriendPVPDelegate)
    {
        mView = gameObject.GetComponent<UI_PVP_View>();

        // The logic components are added to the sub-panel objects on every OpenUI call.
        mNormalPVPLogic = mView.NormalPVPView.gameObject.AddComponent<UI_NormalPVP_Logic>();
        mFriendPVPLogic = mView.FriendPVPView.gameObject.AddComponent<UI_FriendPVP_Logic>();

        UIEventListener.Get(mView.QuitPVPBtn).onClick = quitDelegate;
        UIEventListener.Get(mView.SelectNormalPvpBtn).onClick = selectNormalPVPDelegate;
        UIEventListener.Get(mView.SelectFriendPvpBtn).onClick = selectFriendPVPDelegate;

        // Both the selection panel and the normal PVP panel start hidden until a mode is opened.
        QuitSelectTypeWnd();
        mNormalPVPLogic.gameObject.SetActive(false);

        OpenUI();
    }

    /// <summary>
    /// 关闭UI()
    /// </summary>
    public void ClosedUI()
    {
        // Calls the normal PVP panel's own close handler with null before the window closes with
        // no delay.
        mNormalPVPLogic._OnCloseFightHero(null);
        ClosedUI(0f);
    }


    public void OpenSelectTypeWnd()
    {
        mView.SelectTypeNode.SetActive(true);
        // Stops any running iTween on the node so the show animation does not run against a hide
        // in progress.
        iTween.Stop(mView.SelectTypeNode);
        var uiAnim = mView.SelectTypeNode.GetComponent<UIAnimator>();
	    // Without a UIAnimator, the node is simply shown with no animation.
	    if (uiAnim == null) return;

        uiAnim.ShowAnim();
    }

    public void QuitSelectTypeWnd()
    {
        mView.SelectTypeNode.SetActive(false);
        var uiAnim = mView.SelectTypeNode.GetComponent<UIAnimator>();
	    if (uiAnim == null) return;

        // The node is already inactive here; the hide animation is run with false.
        uiAnim.HideAnim(false);
    }

    public void OpenNormalPVP(int[][] battleTeam, int pvpID, long seasonEndTime, UI_NormalPVP_Logic.RefeshKeyTime ticketMaxTime,
        Goods nextStageReward, bool receivedNextStageReward, int kingRanking,
        UIEventListener.VoidDelegate showChooseHeroDelegate,UIEventListener.VoidDelegate showSearchDelegate,
        UIEventListener.VoidDelegate showBattleRecordDelegate, UIEventListener.VoidDelegate showSeasonRewardsDelegate,
        UIEventListener.VoidDelegate stopSearchDelegate,UIEventListener.VoidDelegate openKingRankingListDelegate,
        UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        QuitSelectTypeWnd();

        mCurrentPvpId = pvpID;

        // Stores the current PVP id as a string under a key made of "PVPID" and the local player
        // index.
        PlayerPrefsData.TryAndSetStringValue("PVPID"+PlayerPrefsBridge.Instance.PlayerIdx, mCurrentPvpId.ToString());

        mNormalPVPLogic.OpenUI(battleTeam, pvpID, seasonEndTime, ticketMaxTime,
            nextStageReward, receivedNextStageReward, kingRanking, showChooseHeroDelegate, showSearchDelegate,
            showBattleRecordDelegate, showSeasonRewardsDelegate, stopSearchDelegate, openKingRankingListDelegate,
            _OnCloseNormalPVPDelegate, pressGoodsDelegate);

		mNormalPVPLogic.gameObject.SetActive (true);
    }
    public void _OnCloseNormalPVPDelegate(GameObject btn)
    {
        // Calls whatever delegate OpenUI put on the quit button, so closing normal PVP acts like
        // leaving the whole window.
        UIEventListener.Get(mView.QuitPVPBtn).onClick(btn);
    }

    public void OpenFriendPVP(int[,] battleTeam, UIEventListener.VoidDelegate checkBattleRecordDelegate,
        UIEventListener.VoidDelegate selectApplyPkStateDelegate,UIEventListener.VoidDelegate changeTeamDelegate, UIEventListener.VoidDelegate beginBattleDelegate)
    {
        QuitSelectTypeWnd();

		mFriendPVPLogic.gameObject.SetActive (true);

        mFriendPVPLogic.OpenUI(battleTeam, checkBattleRecordDelegate, selectApplyPkStateDelegate,
			changeTeamDelegate, beginBattleDelegate, _OnCloseFriendPVPDelegate);
    }

    public void _OnCloseFriendPVPDelegate(GameObject btn)
    {
        mFriendPVPLogic.QuitFriendPVP();
        // Unlike normal PVP, closing friend PVP goes back to the mode selection rather than
        // quitting.
        OpenSelectTypeWnd();
    }


    public UI_NormalPVP_Logic NormalPVPLogic
    {
        get { return mNormalPVPLogic; }
    }

    public UI_FriendPVP_Logic FriendPVPLogic
    {
        get { return mFriendPVPLogic; }
    }
}
