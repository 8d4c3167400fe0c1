/// <summary>
/// 通知特殊 NPC 的 Tips 面板.
/// </summary>
public class UI_SystemNPCTips_Logic : BaseUIView
{
    #region enum

    /// <summary>
    /// npc tips 的状态.
    /// </summary>
    private enum State
    {
        /// <summary>
        /// 闲置.
        /// </summary>
        Idle = 0,

        /// <summary>
        /// 正在缩放.
        /// </summary>
        Scale = 1,

        /// <summary>
        /// 正在打字.
        /// </summary>
        TypeWrite = 2,

        /// <summary>
        /// 将要死亡.
        /// </summary>
        Die = 3,

        /// <summary>
        /// tips 还存活的状态下,确认用户的输入了,等待时间减少.
        /// </summary>
        Confirm = 4
    }

    #endregion enum

    #region Datamember

    /// <summary>
    /// 上个 view 的引用.
    /// </summary>
    private UI_SystemNPCTips_View mView;

    /// <summary>
    /// 当前 npc 提示状态.
    /// </summary>
    private State mTipsState;

    /// <summary>
    /// tips 被关闭之后的响应事件.
    /// </summary>
    private UIEventListener.VoidDelegate mCloseTipsListener;

    /// <summary>
    /// 当前时间的计时器,npc tips 会在 2s 之后自动关闭.
    /// </summary>
    private float mCurrentIdleTime;

    /// <summary>
    /// 对话框的原始宽度.
    /// </summary>
    private float mNpcTipsBgWidth;

    /// <summary>
    /// 指定的特殊效果脚本.
    /// </summary>
    private TypewriterEffect mTypeWriteEffect;

    /// <summary>
    /// tips 的内容,用于打字效果,内容实际上不是特别会影响程序逻辑.
    /// </summary>
    private string mTipsContent;

    #endregion Datamember

    #region Constructor

    /// <summary>
    /// Stores the callback that Update calls once the idle countdown ends; ShowNpcTips then
    /// displays the content.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate tipsCloseDelegate)
    {
        mCloseTipsListener = tipsCloseDelegate;
        base.OpenUI();
    }

    /// <summary>
    /// 关闭 UI.
    /// </summary>
    /// <param name="delay">延迟多少秒之后执行.</param>
    public override void ClosedUI(float delay = 0)
    {
        // Hides the panel and hands closing to the base; the listener is cleared, so a countdown
        // still running cannot call it.
        base.gameObject.SetActive(false);
        base.ClosedUI(1f);
        mCloseTipsListener = null;
        // In Scale state, iTween animations are stopped on whichever label object is active.
        if (mTipsState == State.Scale)
        {
            if (mView.NPCTipsRightLabel.gameObject.activeSelf)
            {
                iTween.Stop(mView.NPCTipsRightLabel.gameObject);
            }

            if (mView.NPCTipsLeftLabel.gameObject.activeSelf)
            {
                iTween.Stop(mView.NPCTipsLeftLabel.gameObject);
            }
        }

        // Stops and removes any typewriter component so it cannot keep writing after close.
        if (mTypeWriteEffect != null)
        {
            mTypeWriteEffect.StopAllCoroutines();
            Destroy(mTypeWriteEffect);
            mTypeWriteEffect = null;
        }

        GUIBridge.Instance.SetMsgColliderState(false, 2f);
    }

    #endregion Constructor

    #region mono

    /// <summary>
    /// 启动脚本.
    /// </summary>
    protected override void Awake()
    {
        mView = base.gameObject.GetComponent<UI_SystemNPCTips_View>();
        mTipsState = State.Idle;
        // Width is cached once and used by ShowNpcTips to offset the bubble by half of it.
        mNpcTipsBgWidth = mView.NpcTips.width;
    }

    /// <summary>
    /// NPC 提示的方法.
    /// </summary>
    /// <param name="npcPos">npc位置.</param>
    /// <param name="content">NPC 说话的内容.</param>
    /// <param name="hasNoNpc">该提示并不附属于某 npc.</param>
    public void ShowNpcTips(UnityEngine.Vector3 npcPos, string content, bool hasNoNpc = false)
    {
        // While in Confirm state, new tips are ignored.
        if (mTipsState == State.Confirm)
        {
            return;
        }

        if (mTypeWriteEffect != null)
        {
            mTypeWriteEffect.StopAllCoroutines();
            Destroy(mTypeWriteEffect);
            mTypeWriteEffect = null;
        }

        // While a scale-in is running, a new call skips all of this and only refreshes the icon
        // size and text layout below, so content and position stay as before.
        if (mTipsState != State.Scale)
        {
            // Each new tip restarts the 2 s countdown, which Update runs only after the scale-in
            // callback sets Idle.
            mCurrentIdleTime = 2.0f;
            mTipsState = State.Scale;
            mView.NpcTips.gameObject.SetActive(true);
            // A zero position or hasNoNpc uses npcPos as a local position, shows the right label
            // with its icon and background, and disables the bubble sprite.
            if (npcPos == UnityEngine.Vector3.zero || hasNoNpc)
            {
                mView.NpcTips.transform.localPosition = npcPos;
                mView.NpcTips.flip = UIBasicSprite.Flip.Horizontally;
                mView.NPCTipsRightLabel.gameObject.SetActive(true);
                mView.RightTipsNPCIcon.gameObject.SetActive(true);
                mView.NpcTips.enabled = false;
                mView.NPCTipsLeftLabel.gameObject.SetActive(false);
                mView.NPCTipsRightLabel.text = string.Empty;
                mView.RightTipsBg.SetActive(true);
            }
            else
            {
                // The world position is set, then read back as local to decide which half of the
                // parent the NPC is in.
                mView.NpcTips.transform.position = npcPos;
                UnityEngine.Vector3 localPos = mView.NpcTips.transform.localPosition;

                mView.NpcTips.enabled = true;
                // Left of center, the bubble moves right by half its width (width 300 and x -100
                // gives 50) and uses the left label. Otherwise it moves left by half and uses the
                // right label, without icon or background.
                if (localPos.x < 0)
                {
                    localPos += UnityEngine.Vector3.right * mNpcTipsBgWidth / 2;
                    mView.NpcTips.flip = UIBasicSprite.Flip.Nothing;
                    mView.NPCTipsRightLabel.gameObject.SetActive(false);
                    mView.NPCTipsLeftLabel.gameObject.SetActive(true);
                    mView.NPCTipsLeftLabel.text = string.Empty;
                }
                else
                {
                    localPos -= UnityEngine.Vector3.right * mNpcTipsBgWidth / 2;
                    mView.NpcTips.flip = UIBasicSprite.Flip.Horizontally;
                    mView.NPCTipsRightLabel.gameObject.SetActive(true);
                    mView.RightTipsNPCIcon.gameObject.SetActive(false);
                    mView.RightTipsBg.SetActive(false);
                    mView.NPCTipsLeftLabel.gameObject.SetActive(false);
                    mView.NPCTipsRightLabel.text = string.Empty;
                }

                iTween.MoveTo(
                    mView.NpcTips.gameObject,
                    iTween.Hash(
                        "time",
                        0.2f,
                        "islocal",
                        true,
                        "position",
                        localPos,
                        "easetype",
                        iTween.EaseType.easeOutCubic));
            }

            mTipsContent = content;
            // Grows from zero over 0.2 s; on completion iTween calls
            // NpcTipsTypeWriteCompletionDelegate by name on this object, so renaming that method
            // stops the switch to Idle.
            iTween.ScaleFrom(
                mView.NpcTips.gameObject,
                iTween.Hash(
                    "time",
                    0.2f,
                    "scale",
                    new UnityEngine.Vector3(0, 0, 0),
                    "easetype",
                    iTween.EaseType.easeOutBack,
                    "oncomplete",
                    "NpcTipsTypeWriteCompletionDelegate",
                    "oncompletetarget",
                    base.gameObject));

            // Content goes to whichever label the layout above activated.
            if (mView.NPCTipsLeftLabel.gameObject.activeSelf)
            {
                mView.NPCTipsLeftLabel.text = mTipsContent;
            }
            else
            {
                mView.NPCTipsRightLabel.text = mTipsContent;
            }
        }

        mView.RightTipsNPCIcon.MakePixelPerfect();
        NGUIText.Update();
    }

    /// <summary>
    /// 缩放动画是结束之后的回调方法.
    /// </summary>
    public void NpcTipsTypeWriteCompletionDelegate()
    {
        if (mTypeWriteEffect != null)
        {
            Destroy(mTypeWriteEffect);
            mTypeWriteEffect = null;
        }

        // Idle starts the close countdown in Update.
        mTipsState = State.Idle;
    }

    /// <summary>
    /// Update 脚本.
    /// </summary>
    protected override void Update()
    {
        // Counts down only in Idle. When the timer drops below 0 the listener is called once, and
        // Die ends further counting because it is not Idle.
        if (mTipsState == State.Idle && mCurrentIdleTime >= 0)
        {
            mCurrentIdleTime -= UnityEngine.Time.deltaTime;
            if (mCurrentIdleTime < 0)
            {
                if (mCloseTipsListener != null)
                {
                    mCloseTipsListener(null);
                }

                mTipsState = State.Die;
            }
        }
    }

    #endregion mono
}
