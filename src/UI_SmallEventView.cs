/*
 * Plays the short reward animations for small map events and for an extra reward, then hands
 * control back through callbacks. GetRewrds starts a timed coroutine that spawns a spinning gold
 * or spring model at the event point, floats a gain label there, and flies the matching set of UI
 * icons along curved paths to the top bar icon before CompleteFly calls the stored next-UI
 * delegate and closes the view. ShowExtraReward chains its steps through iTween completion
 * messages: a trail flies to the reward icon, a click on the background sends a second trail to
 * the bag, and the stored callback then runs. Update keeps the tip widgets pinned over world
 * positions every frame, and ClosedUI clears the stored callbacks and transforms so nothing from
 * one use carries into the next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 事件界面类
/// 决定了事件图标的位置
/// </summary>
public class UI_SmallEventView : BaseUIView
{
    //相关UI
    public UILabel GetGoldTips;
    public UILabel GetVigorTips;
    public GameObject[] GoldIcons;
    public GameObject[] VigorIcons;
    public GameObject ExtraRewardTip;
    public GameObject ExtraReward;
    public GameObject ExtraRewardBg;
    public GameObject ExtraRewardIcon;
    public GameObject ExtraRewardGetTip;
    public GameObject RewardBag;

    /// <summary>
    /// 进入下一个界面的方法
    /// </summary>
    private UIOverDelegate mEnterUIDelegate;

    //完成之后触发的回调 event/bonus/item
    private UIEventListener.VoidDelegate mTipUIShowOver;

    /// <summary>
    /// Set by ShowExtraRewardTip together with its callback.
    /// </summary>
    private Vector3 mSmallEventPos;

    /// <summary>
    /// While active, Update moves this group every frame to sit over mSmallEventFlyOverPos;
    /// _GetRewrds shows it with the gain label and hides it at the end.
    /// </summary>
    public GameObject TipsParent;

    //小事件伴随位置
    private Vector3 mSmallEventFlyOverPos;

    //提示文字的初始位置
    private Dictionary<UILabel, Vector3> mTipsStartPos = new Dictionary<UILabel, Vector3>();

    //背景
    public Transform Blur;

    //Boss头像位置
    [HideInInspector]
    public Transform HeroHead;

    //摄像机控制器位置
    [HideInInspector]
    public Transform Controller;
    //---------------------

    /// <summary>
    /// 打开视图
    /// </summary>
    public void OpenUI()
    {
        base.OpenUI();
    }

    /// <summary>
    /// 关闭视图
    /// </summary>
    /// <param name="delay">delay时间关闭</param>
    public override void ClosedUI(float delay = 0)
    {
        // The object is deactivated before the base close runs; in Unity this also stops
        // coroutines running on it, so an unfinished _GetRewrds ends here.
        gameObject.SetActive(false);        
        base.ClosedUI();

        // Dropping both callbacks and the two followed transforms means a later use must supply
        // them again; with HeroHead or Controller null, Update stops moving ExtraRewardTip.
        mEnterUIDelegate = null;
        mTipUIShowOver = null;      
        HeroHead = null;
        Controller = null;

        // Unbinds the background click set by ShowExtraRewardIcon so a closed view cannot start
        // the bag animation.
        UIEventListener.Get(ExtraRewardBg).onClick = null;
    }

    protected override void Update()
    {
        // Pins the extra reward tip over the scene: x and z come from the camera controller and y
        // from the hero head, so the tip follows the camera sideways but stays at head height.
        if (ExtraRewardTip.activeSelf && HeroHead != null && Controller != null)
        {
            //获取屏幕坐标,图标些微向上的偏量
            Vector3 tipsMovePoint = new Vector3(Controller.position.x, HeroHead.position.y, Controller.position.z);
            Vector3 tipsScreenPos = Camera.main.WorldToScreenPoint(tipsMovePoint);
            // Depth from the main camera has no meaning for the UI camera, so only the screen x
            // and y are carried over.
            tipsScreenPos.z = 0;
            ExtraRewardTip.transform.position = GUIBridge.Instance.UICamera.ScreenToWorldPoint(tipsScreenPos);
        }
        // Same projection for the gain label group, anchored 3 units above the event point stored
        // by _GetRewrds.
        if(TipsParent.activeSelf)
        {
            Vector3 tipsMovePoint = mSmallEventFlyOverPos;
            Vector3 tipsScreenPos = Camera.main.WorldToScreenPoint(tipsMovePoint);
            tipsScreenPos.z = 0;
            TipsParent.transform.position = GUIBridge.Instance.UICamera.ScreenToWorldPoint(tipsScreenPos);
        }
    }

    /// <summary>
    /// 当事件为可以获得奖励的时候
    /// </summary>
    /// <param name="type">事件类型</param>
    /// <param name="eventPos">事件位置</param>
    /// <param name="delayTime">事件延迟触发时间</param>
    /// <param name="enterUI">事件提示框进入其他ui的delegate</param>
    public void GetRewrds(SmallEvent.SEvent type, Vector3 eventPos, float delayTime, UIOverDelegate enterUI)
    {
        // Stored rather than passed on because CompleteFly, run later through Invoke, takes no
        // arguments; it must not be null, as CompleteFly calls it without a check.
        mEnterUIDelegate = enterUI;
        StartCoroutine(_GetRewrds(type, eventPos, delayTime));
    }
    /// <summary>
    /// Timeline after delayTime: the model rises for 0.8 s, the label appears at 0.6 s, icons
    /// launch at 0.8 s, CompleteFly is due at 1.4 s and TipsParent is hidden at about the same
    /// moment.
    /// </summary>
    private IEnumerator _GetRewrds(SmallEvent.SEvent type, Vector3 eventPos, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        //先浮在空中
        string modelRes = type == SmallEvent.SEvent.Gold ? "Gold" : "Spring";
        // Any type other than Gold uses the Spring asset; the model is spawned under this view's
        // transform.
        GameObject model = AssetsBridge.Instance.ImmediateSpawn<GameObject>("assets_" + modelRes, modelRes, eventPos, Quaternion.identity, Vector3.one, transform);
        // Saved so Update can keep TipsParent over the spot where the model ends its rise.
        mSmallEventFlyOverPos = eventPos + Vector3.up * 3;
        if (model != null)
        {
            // Spring models are shown at twice the gold size.
            model.transform.localScale = type == SmallEvent.SEvent.Gold ? Vector3.one : Vector3.one * 2f;
            model.transform.position = eventPos;
            Hashtable moveParam = new Hashtable();
            moveParam.Add("position", eventPos + Vector3.up * 3);
            moveParam.Add("time", 0.8f);
            moveParam.Add("easeType", iTween.EaseType.easeOutQuart);
            iTween.MoveTo(model, moveParam);
            Hashtable scaleParam = new Hashtable();
            scaleParam.Add("scale", Vector3.zero);
            scaleParam.Add("time", 0.8f);
            scaleParam.Add("easeType", iTween.EaseType.linear);
            // ScaleFrom grows the model from zero to its set scale while it rises, and the
            // rotation target of 1440 degrees about y gives four full turns in the same 0.8 s.
            iTween.ScaleFrom(model, scaleParam); 
            Hashtable rotationParam = new Hashtable();
            rotationParam.Add("rotation", Vector3.up * 360 * 4);
            rotationParam.Add("time", 0.8f);
            rotationParam.Add("easeType", iTween.EaseType.easeOutCirc);
            iTween.RotateTo(model, rotationParam);
            // Destroyed 0.2 s after its tweens end.
            Destroy(model, 1f);
            model = null;
        }

        yield return new WaitForSeconds(0.6f);

        UILabel getTips = type == SmallEvent.SEvent.Gold ? GetGoldTips : GetVigorTips;
        getTips.gameObject.SetActive(true);
        // Stopping a float still running from a previous reward keeps two MoveTo tweens from
        // fighting over the label.
        iTween.Stop(getTips.gameObject);
        // The label's first local position is cached once; resetting to it each time stops
        // repeated rewards from stacking the 60 unit rise, e.g. a label starting at y 0 would
        // otherwise begin the third reward at y 120.
        if (!mTipsStartPos.ContainsKey(getTips))
        {
            mTipsStartPos[getTips] = getTips.transform.localPosition;
        }
        getTips.transform.localPosition = mTipsStartPos[getTips];
        //再显示小提示,上浮一点
        Hashtable tipsMoveParam = new Hashtable();
        tipsMoveParam.Add("position", getTips.transform.localPosition + Vector3.up * 60);
        tipsMoveParam.Add("time", 0.8f);
        tipsMoveParam.Add("islocal", true);
        tipsMoveParam.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(getTips.gameObject, tipsMoveParam);
        TipsParent.SetActive(true);
        //延时一点
        yield return new WaitForSeconds(0.2f);

        // Falls back to the first camera under the UI root when the bridge has no UI camera set.
        Camera uiCamera = null;
        if (GUIBridge.Instance.UICamera != null)
        {
            uiCamera = GUIBridge.Instance.UICamera;
        }
        else
        {
            uiCamera = GUIBridge.UI_Root.GetComponentInChildren<Camera>();
        }
        GameObject[] icons = type == SmallEvent.SEvent.Gold ? GoldIcons : VigorIcons;

        //飞向指定目标,每个图标飞向特定的地方，图标边框背后会有一个光效
        Vector3 modleViewPoint = Camera.main.WorldToViewportPoint(eventPos + Vector3.up * 3);
        // The point 3 units above the event is mapped through viewport coordinates, which mean the
        // same for both cameras, to give the icons' burst centre in UI space.
        Vector3 iconsCenterPoint = uiCamera.ViewportToWorldPoint(modleViewPoint);

        Transform targetIcon = type == SmallEvent.SEvent.Gold ? GUIBridge.Instance.TopController.MyVeiw.GoldIconTran :
                                                                GUIBridge.Instance.TopController.MyVeiw.VigorIconTran;

        // The random offsets below are in the parent's unscaled units; multiplying by its x scale
        // turns them into world units, e.g. a scale of 0.5 turns an offset of 80 into 40.
        float scaleCoefficent = transform.parent.localScale.x;

        // One bend point shared by all icons: halfway from the burst centre to the target, pushed
        // up to 80 units either way in x and y, so the whole swarm curves the same way.
        Vector3 mainPathCenter = (iconsCenterPoint + targetIcon.position) / 2 + scaleCoefficent * (Vector3.right * UnityEngine.Random.Range(80f, -80f) + Vector3.up * UnityEngine.Random.Range(80f, -80f));

        //在中间创建爆炸的特效
        GameObject exploreEffect = GUIBridge.Instance.CreatEffect("Fx_get_flash", eventPos + Vector3.up * 3, Quaternion.identity, transform);
        if (exploreEffect != null)
        {
            Destroy(exploreEffect, 0.5f);
            exploreEffect = null;
        }

        // Each icon starts within 50 units of the burst centre, bends through the shared point
        // plus up to 20 units of its own jitter and ends on the top bar icon; the random 0.1 to
        // 0.3 s start delay staggers them, so each arrives 0.6 to 0.8 s after launch.
        for (int i = 0; i < icons.Length; i++)
        {
            icons[i].SetActive(true);
            icons[i].transform.position = iconsCenterPoint + scaleCoefficent * (Vector3.right * UnityEngine.Random.Range(50f, -50f) + Vector3.up * UnityEngine.Random.Range(50f, -50f));


            Vector3 path1 = icons[i].transform.position;
            Vector3 path2 = mainPathCenter + scaleCoefficent * (Vector3.right * UnityEngine.Random.Range(20f, -20f) + Vector3.up * UnityEngine.Random.Range(20f, -20f));
            Vector3 path3 = targetIcon.position;
            Vector3[] path = { path1, path2, path3 };
            Hashtable moveParam2 = new Hashtable();
            moveParam2.Add("path", path);
            moveParam2.Add("delay", UnityEngine.Random.Range(0.1f, 0.3f));
            moveParam2.Add("time", 0.5f);
            moveParam2.Add("easeType", iTween.EaseType.linear);
            iTween.MoveTo(icons[i], moveParam2);
        }

        // Runs CompleteFly by name, so it depends only on the stored mEnterUIDelegate.
        Invoke("CompleteFly", 0.6f);

        yield return new WaitForSeconds(0.6f); //等待所有的飞行时间的资源都自动销毁

        TipsParent.SetActive(false);
    }

    /// <summary>
    /// Calls the next-UI delegate first and then closes, which clears that delegate.
    /// </summary>
    private void CompleteFly()
    {
        //进入下一个事件UI
        mEnterUIDelegate();
        ClosedUI();
    }

    /// <summary>
    /// Only stores the callback and position; nothing is shown by this call.
    /// </summary>
    public void ShowExtraRewardTip(Vector3 pos, UIEventListener.VoidDelegate tipOver)
    {
        mTipUIShowOver = tipOver;
        mSmallEventPos = pos;
    }

    /// <summary>
    /// 开始点击小事件接受额外的提示动画
    /// </summary>
    private void StartExtraRewardTipAnimation()
    {
        //执行文字上浮，图标透明的动画
        float delayTime = 2;
        ExtraRewardTip.SetActive(true);
        // ExtraRewardTip must carry a TweenAlpha and at least one child: it fades over 1 s while
        // the first child rises 150 local units over 2 s, and the end of the rise sends
        // HideExtraRewardTip to this object.
        TweenAlpha ta = ExtraRewardTip.GetComponent<TweenAlpha>();
        ta.enabled = true;
        ta.duration = 1;
        ta.PlayForward();

        GameObject stage = ExtraRewardTip.transform.GetChild(0).gameObject;
        iTween.MoveTo(stage, iTween.Hash(  "time", delayTime,
                                            "position", stage.transform.localPosition + Vector3.up * 150,
                                            "islocal", true,
                                            "easetype", iTween.EaseType.linear,
                                            "oncomplete", "HideExtraRewardTip",
                                            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// 小事件额外奖励的提示隐藏
    /// </summary>
    private void HideExtraRewardTip()
    {        
        // Closing here also clears mTipUIShowOver without calling it.
        ExtraRewardTip.SetActive(false);      
        ClosedUI();
    }

    /// <summary>
    /// 显示额外奖励
    /// </summary>
    /// <param name="pos">奖励显示的开始位置</param>
    /// <param name="goods">奖品</param>
    /// <param name="tipOver">提示事件相关奖励已经分发完成</param>
    public void ShowExtraReward(Vector3 pos, Serialize.Goods goods, UIEventListener.VoidDelegate tipOver)
    {
        // First of the chained steps (trail to icon, click, trail to bag); the reward icon, its
        // get tip and the bag all start hidden.
        mTipUIShowOver = tipOver;

        ExtraReward.SetActive(true);
        ExtraRewardIcon.SetActive(false);
        ExtraRewardGetTip.SetActive(false);
        RewardBag.SetActive(false);

        //设置信息
        UI_Goods_Element goodsElement = ExtraRewardIcon.GetComponent<UI_Goods_Element>();
        // Without a UI_Goods_Element on the icon the goods data is not shown, but the animation
        // still runs.
        if(goodsElement != null)
        {
            goodsElement.SetValue(goods, false);
        }

        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
        if (effect != null)
        {
            // Kept inactive while it is reparented and placed, so it first appears already at the
            // start point.
            effect.SetActive(false);
            effect.transform.parent = transform;
            effect.transform.position = pos;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localScale = Vector3.one;
            effect.SetActive(true);
            // iTween sends ShowExtraRewardIcon to this object when the 0.3 s move ends; if no
            // effect was created, that step and everything after it are never reached.
            iTween.MoveTo(effect, iTween.Hash(  "time", 0.3f,
                                                "position", ExtraRewardIcon.transform.position,
                                                "islocal", false,
                                                "easetype", iTween.EaseType.easeOutQuad,
                                                "oncomplete", "ShowExtraRewardIcon",
                                                "oncompletetarget", gameObject));
        }
    }

    private void ShowExtraRewardIcon()
    {
        // Shows the icon and prompt, then arms the background click, so collecting is only
        // possible once the trail has arrived.
        ExtraRewardIcon.SetActive(true);
        ExtraRewardGetTip.SetActive(true);

        //为ExtraRewardBg添加事件
        UIEventListener.Get(ExtraRewardBg).onClick = GetRewardDelegate;
    }

    private void GetRewardDelegate(GameObject btn)
    {
        // The click handler is removed first so a second click cannot launch another trail or call
        // the callback twice.
        UIEventListener.Get(ExtraRewardBg).onClick = null;
        RewardBag.SetActive(true);
        ExtraRewardIcon.SetActive(false);
        ExtraRewardGetTip.SetActive(false);

        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_trail");
        if (effect != null)
        {
            effect.SetActive(false);
            effect.transform.parent = transform;
            // Starts from the icon's position, which is still valid although the icon was just
            // hidden.
            effect.transform.position = ExtraRewardIcon.transform.position;
            effect.transform.localRotation = Quaternion.identity;
            effect.transform.localScale = Vector3.one;
            effect.SetActive(true);
            iTween.MoveTo(effect, iTween.Hash(  "time", 0.3f,
                                                "position", RewardBag.transform.position,
                                                "islocal", false,
                                                "easetype", iTween.EaseType.easeOutQuad,
                                                "oncomplete", "GetExtraRewardOver",
                                                "oncompletetarget", gameObject));
        }
    }

    private void GetExtraRewardOver()
    {
        // The callback gets null as its GameObject argument and is then cleared, so it runs once
        // per ShowExtraReward.
        mTipUIShowOver(null);
        mTipUIShowOver = null;
    }
}
