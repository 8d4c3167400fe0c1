using System;
using UnityEngine;

/// <summary>
/// 试炼队友界面映射脚本
/// </summary>
public class UI_FriendPVP_View:MonoBehaviour
{
    /// <summary>
    /// 好友试练根节点
    /// </summary>
    public GameObject FrientPvpNode;
    /// <summary>
    /// 队伍标题
    /// </summary>
    public UILabel TeamTitle;
    /// <summary>
    /// 向上滚动按钮
    /// </summary>
    public GameObject LeftArrow;
    /// <summary>
    /// 向下滚动按钮
    /// </summary>
    public GameObject RightArrow;

    /// <summary>
    /// 试炼战斗前布阵阶段根节点,包含阵容显示,暗号显示操作,更换阵容,开始战斗等功能
    /// </summary>
    public GameObject PreBattleNode;
    /// <summary>
    /// 退出匹配按钮
    /// </summary>
    public GameObject QuitPreBattleBtn;
    /// <summary>
    /// 查看战报按钮
    /// </summary>
    public GameObject CheckBattleRecordBtn;

    /// <summary>
    /// 当前暗号
    /// </summary>
    public UILabel CurCipher;
    /// <summary>
    /// 暗号输入框
    /// </summary>
    public UIInput CipherInput;
    /// <summary>
    /// 预览队伍实例化父控件
    /// </summary>
    public GameObject PreViewTeamsParent;
    /// <summary>
    /// 更换队伍按钮
    /// </summary>
    public GameObject ChangeTeamBtn;
    /// <summary>
    /// 开始战斗按钮
    /// </summary>
    public GameObject StartBattleBtn;

    /// <summary>
    /// 好友PVP状态
    /// </summary>
    private FriendPVPState mCurFPVPState = FriendPVPState.None;
    /// <summary>
    /// 正在切换状态中
    /// </summary>
    private bool mInSwitchState = false;

    /// <summary>
    /// 申请PK按钮控件
    /// </summary>
    public UIWidget ApplyPkBtn;
    /// <summary>
    /// 加入PK按钮控件
    /// </summary>
    public UIWidget JoinPkBtn;
    /// <summary>
    /// 默认状态配置变量
    /// </summary>
    private FPVPStateController mOriStageController;
    /// <summary>
    /// 发起PK状态配置变量
    /// </summary>
    private FPVPStateController mApplyPKStageController;
    /// <summary>
    /// 加入PK状态配置变量
    /// </summary>
    private FPVPStateController mJoinPKStageController;
    /// <summary>
    /// 默认状态显示时父节点
    /// </summary>
    public GameObject OriStateParent;
    /// <summary>
    /// 发起PK状态显示时父节点
    /// </summary>
    public GameObject ApplyPKStateParent;
    /// <summary>
    /// 加入PK状态显示时父节点
    /// </summary>
    public GameObject JoinPKStateParent;

    /// <summary>
    /// 单选提示框根节点
    /// </summary>
    public GameObject SingelSelectionTips;
    /// <summary>
    /// 单选确认按钮
    /// </summary>
    public GameObject SingelSelectionTips_ConfirmBtn;
    /// <summary>
    /// 单选确认按钮标签
    /// </summary>
    public UILabel SingelSelectionTips_ConfirmBtnContent;
    /// <summary>
    /// 单选提示标题
    /// </summary>
    public UILabel SingelSelectionTips_Title;
    /// <summary>
    /// 单选提示信息
    /// </summary>
    public UILabel SingelSelectionTips_Info;

    /// <summary>
    /// 双选提示框根节点
    /// </summary>
    public GameObject DoubleSelectionTips;
    /// <summary>
    /// 双选确认按钮
    /// </summary>
    public GameObject DoubleSelectionTips_ConfirmBtn;
    /// <summary>
    /// 双选确认按钮标签
    /// </summary>
    public UILabel DoubleSelectionTips_ConfirmBtnContent;
    /// <summary>
    /// 双选取消按钮
    /// </summary>
    public GameObject DoubleSelectionTips_CancleBtn;
    /// <summary>
    /// 双选取消按钮标签
    /// </summary>
    public UILabel DoubleSelectionTips_CancleBtnContent;
    /// <summary>
    /// 双选提示标题
    /// </summary>
    public UILabel DoubleSelectionTips_Title;
    /// <summary>
    /// 双选提示信息
    /// </summary>
    public UILabel DoubleSelectionTips_Info;

    /// <summary>
    /// 试炼战报页面根节点
    /// </summary>
    public GameObject BattleRecordNode;
    /// <summary>
    /// 查看试炼结果按钮标签节点
    /// </summary>
    public GameObject CheckResultTitle;
    /// <summary>
    /// 退出查看战报按钮
    /// </summary>
    public GameObject QuitBattleRecordBtn;
    /// <summary>
    /// 试炼战报单页控件
    /// </summary>
    public UITable RecordPageTemplate;
    /// <summary>
    /// 试炼战报单页实例化父节点
    /// </summary>
    public UIGrid RecordPageParent;
    /// <summary>
    /// 试炼战报页码导航UI控件
    /// </summary>
    public UI_PageDot PageDotController;

    /// <summary>
    /// 对骂节点
    /// </summary>
    public GameObject SpeakNode;
    /// <summary>
    /// 自身对骂信息
    /// </summary>
    public FriendPVPSpealInfo SelfSpeakInfo;
    /// <summary>
    /// 对手对骂信息
    /// </summary>
    public FriendPVPSpealInfo OppsiteSpeakInfo;

    /// <summary>
    /// 显示等待对手三方操作是否继续节点
    /// </summary>
    public GameObject ContinueBattleTips;
    /// <summary>
    /// 继续战斗按钮
    /// </summary>
    public GameObject ContinueBattleTips_ConfirmBtn;
    /// <summary>
    /// 继续战斗按钮
    /// </summary>
    public GameObject ContinueBattleTips_CancleBtn;
    /// <summary>
    /// 等待对方选择剩余时间
    /// </summary>
    public UILabel ContinueBattleTips_WaitSelectTime;

    /// <summary>
    /// 试炼结束提示信息
    /// </summary>
    public UILabel WaitOppsiteSelectTime;

    /// <summary>
    ///  队伍容器
    /// </summary>
    public UI_HeroTeam[] BattleTeam;

    /// <summary>
    /// 好友PVP状态
    /// </summary>
    public enum FriendPVPState
    {
        /// <summary>
        /// 默认状态
        /// </summary>
        None,
        /// <summary>
        /// 申请PK
        /// </summary>
        ApplyPk,
        /// <summary>
        /// 加入PK
        /// </summary>
        JoinPk,
    }

    /// <summary>
    /// 友情试炼状态配置类
    /// </summary>
    class FPVPStateController
    {
        /// <summary>
        /// Target position, scale and alpha of the apply button for one display state.
        /// </summary>
        private Vector3 mApplyPkBtnPos;
        private Vector3 mApplyPkBtnScale;
        private float mApplyPkBtnAlpha;

        private Vector3 mJoinPkBtnPos;
        private Vector3 mJoinPkBtnScale;
        private float mJoinPkBtnAlpha;

        /// <summary>
        /// Stores the layout of both buttons for a single state; call this before SetStateDisplay
        /// or any switch method.
        /// </summary>
        public void Init(Vector3 applyPkBtnPos,Vector3 applyPkBtnScale,float applyPkBtnAlpha,Vector3 joinPkBtnPos,Vector3 joinPkBtnScale,float joinPkBtnAlpha)
        {
            mApplyPkBtnPos = applyPkBtnPos;
            mApplyPkBtnScale = applyPkBtnScale;
            mApplyPkBtnAlpha = applyPkBtnAlpha;

            mJoinPkBtnPos = joinPkBtnPos;
            mJoinPkBtnScale = joinPkBtnScale;
            mJoinPkBtnAlpha = joinPkBtnAlpha;
        }

        /// <summary>
        /// Snaps both buttons to the stored layout at once, without tweening.
        /// </summary>
        public void SetStateDisplay(UIWidget applyPkBtn,UIWidget joinPkBtn)
        {
            applyPkBtn.transform.localPosition = mApplyPkBtnPos;
            applyPkBtn.transform.localScale = mApplyPkBtnScale;
            applyPkBtn.alpha = mApplyPkBtnAlpha;

            joinPkBtn.transform.localPosition = mJoinPkBtnPos;
            joinPkBtn.transform.localScale = mJoinPkBtnScale;
            joinPkBtn.alpha = mJoinPkBtnAlpha;
        }

        /// <summary>
        /// Tweens the apply button from its current pose to the stored one; tween components
        /// missing from the button are skipped.
        /// </summary>
        public void SwitchApplyBtnStage(UIWidget applyPkBtn,EventDelegate finishCallBak)
        {
            TweenPosition tPos = applyPkBtn.GetComponent<TweenPosition>();
            if(tPos != null)
            {
                // Disabling first stops any running tween, so from can be reset to the live value
                // without a jump.
                tPos.enabled = false;
                tPos.from = applyPkBtn.transform.localPosition;
                tPos.to = mApplyPkBtnPos;
                tPos.ResetToBeginning();
                tPos.enabled = true;
                tPos.PlayForward();
                // The callback list is cleared before adding, so repeated switches never stack
                // callbacks. It is attached only through TweenPosition, which means it never fires
                // when the button has no position tween.
                tPos.onFinished.Clear();
                tPos.onFinished.Add(finishCallBak);
            }

            TweenScale tScale = applyPkBtn.GetComponent<TweenScale>();
            if(tScale != null)
            {
                tScale.enabled = false;
                tScale.from = applyPkBtn.transform.localScale;
                tScale.to = mApplyPkBtnScale;
                tScale.enabled = true;
                tScale.ResetToBeginning();
                tScale.PlayForward();
            }

            TweenAlpha tAlpha = applyPkBtn.GetComponent<TweenAlpha>();
            if(tAlpha != null)
            {
                tAlpha.enabled = false;
                tAlpha.from = applyPkBtn.alpha;
                tAlpha.to = mApplyPkBtnAlpha;
                tAlpha.enabled = true;
                tAlpha.ResetToBeginning();
                tAlpha.PlayForward();
            }
        }

        /// <summary>
        /// Same as SwitchApplyBtnStage for the join button, but it takes no finish callback.
        /// </summary>
        public void SwitchJoinBtnStage(UIWidget joinPkBtn)
        {   
            TweenPosition tPos = joinPkBtn.GetComponent<TweenPosition>();
            if(tPos != null)
            {
                tPos.enabled = false;
                tPos.from = joinPkBtn.transform.localPosition;
                tPos.to = mJoinPkBtnPos;
                tPos.enabled = true;
                tPos.ResetToBeginning();
                tPos.PlayForward();
            }

            TweenScale tScale = joinPkBtn.GetComponent<TweenScale>();
            if(tScale != null)
            {
                tScale.enabled = false;
                tScale.from = joinPkBtn.transform.localScale;
                tScale.to = mJoinPkBtnScale;
                tScale.enabled = true;
                tScale.ResetToBeginning();
                tScale.PlayForward();
            }

            TweenAlpha tAlpha = joinPkBtn.GetComponent<TweenAlpha>();
            if(tAlpha != null)
            {
                tAlpha.enabled = false;
                tAlpha.from = joinPkBtn.alpha;
                tAlpha.to = mJoinPkBtnAlpha;
                tAlpha.enabled = true;
                tAlpha.ResetToBeginning();
                tAlpha.PlayForward();
            }
        }
    }

    /// <summary>
    /// 友情试炼提示信息
    /// </summary>
    [System.Serializable]
    public class FriendPVPSpealInfo
    {
        /// <summary>
        /// 信息提示根节点
        /// </summary>
        public GameObject InfoParent;
        /// <summary>
        /// 说话实体头像
        /// </summary>
        public UITexture SpeakerPortrait;
        /// <summary>
        /// 说话信息
        /// </summary>
        public UILabel SpeakInfo;
        /// <summary>
        /// 说话实体名称
        /// </summary>
        public UILabel SpeakerName;

        /// <summary>
        /// 隐藏控件
        /// </summary>
        public void HideSelf()
        {
            // Hides the bubble while leaving the old text and portrait in place.
            InfoParent.SetActive(false);
        }

        /// <summary>
        /// 赋值显示
        /// </summary>
        /// <param name="speakerName">Speaker name.</param>
        /// <param name="speakerPortrait">Speaker portrait.</param>
        /// <param name="speakInfo">Speak info.</param>
        public void SetValue(string speakerName,string speakerPortrait,string speakInfo)
        {
            // The bubble is shown before the portrait finishes loading, so the previous speaker's
            // portrait can show briefly.
            InfoParent.SetActive(true);
            // The portrait arrives asynchronously; if SetValue is called again quickly, a slower
            // earlier load can overwrite the newer portrait.
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait,speakerPortrait,delegate(Texture tex) {
                SpeakerPortrait.mainTexture = tex;
            });
            SpeakerName.text = speakerName;
            SpeakInfo.text = speakInfo;
        }
    }
}
