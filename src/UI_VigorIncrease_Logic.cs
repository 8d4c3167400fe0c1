/*
 * Shows how much spring water has collected, computed from server time against a final full time.
 * Update recomputes the value on most frames. It also shows or hides ParentNode depending on how
 * far the main camera has moved from where it was at OpenUI. GatherVigor recomputes the value and
 * then runs a coroutine that drains the slider toward the remaining amount. Along the way it
 * launches icons that fly to the top bar. Each icon shows an add tip and plays a sound when it
 * lands, and the caller's callback runs after a final wait. SwitchGatherableState sets the tips
 * and text color from the collected amount.
 */
using UnityEngine;
using System.Collections;
using Logic;


public class UI_VigorIncrease_Logic : BaseUIView 
{
    private UI_VigorIncrease_View mView = null;
    private Color mCanotGatherColor;
    private Color mGatherableColor;
    private Vector3 mCameraPos;
    private GameObject mFullVigorEffect;

	//全额泉水恢复时间
    private long mFinalVigorTime;
	//每一份泉水恢复时间
    private long mAddPerVigorTime;
	//最大泉水数
    private int MaxVigor;

    protected override void Update()
    {
        if (Camera.main == null || mView == null)
        {
            return;
        }

        // Runs on four frames out of five and skips multiples of 5. For example, frames 1 to 4
        // update and frame 5 does not.
        if (Time.frameCount % 5 != 0)
        {
            UpdateVigor();
        }

        float distance = Vector3.Distance(mCameraPos, Camera.main.transform.position);

        // Within 2 units the node is shown and beyond 2 units it is hidden. At exactly 2 it keeps
        // its current state.
        if (!mView.ParentNode.activeSelf && distance < 2f)
        {
            mView.ParentNode.SetActive(true);
        }
        else if (mView.ParentNode.activeSelf && distance > 2f)
        {
            mView.ParentNode.SetActive(false);
        }

        base.Update();
    }

    public void OpenUI(long finalVigorTime, long addPerVigorTime, int maxVigor)
    {
        mCanotGatherColor = new Color(0.89019607f, 0.52156866f, 0.25882354f);
        mGatherableColor = new Color(0.99607843f, 0.9098039f, 0.45490196f);

        mView = gameObject.GetComponent<UI_VigorIncrease_View>();
        mView.IncreaseProgress.color = mGatherableColor;
        mCameraPos = Camera.main.transform.position;
        transform.localPosition = new Vector3(-119.0f, -76.4f, 0);
        UpdateVigorInfo(finalVigorTime, addPerVigorTime, maxVigor);
        base.OpenUI();
    }

    public void UpdateVigorInfo(long finalVigorTime, long addPerVigorTime, int maxVigor)
    {
        mFinalVigorTime = finalVigorTime;
        mAddPerVigorTime = addPerVigorTime;
        MaxVigor = maxVigor;
    }

    /// <summary>
    /// Collected water is MaxVigor minus the units still pending, rounded up. For example, with
    /// MaxVigor 10, speed 60 and 150 remaining, ceil(2.5) gives 3 pending, so 7 are collected. The
    /// next unit arrives in 150 % 60 = 30, at ServerTime + 30. If the remainder is an exact
    /// multiple such as 120, the modulo is 0 and a full 60 is used instead. The count is returned
    /// for GatherVigor.
    /// </summary>
    private int UpdateVigor()
    {
        int addVigor = 0;
        if (mFinalVigorTime > GameClient.ServerTime)
        {
            long remainingTime =  mFinalVigorTime - GameClient.ServerTime;
            int addWaterVigor = (int)Mathf.Ceil((float)remainingTime / (float)GameSetting.Instance.DungeonsVigorSpeed);
            addVigor = MaxVigor - addWaterVigor;

            // Occurs when the remaining time covers more than MaxVigor periods. The count is
            // clamped to 0 after the warning.
            if (addVigor < 0)
            {
                LogListener.LogWarning("出错！累积泉水数为 " + addVigor + " GameClient.ServerTime = " + GameClient.ServerTime + " mFinalVigorTime = " + mFinalVigorTime);
                addVigor = 0;
            }

            long _nextWaterTime = remainingTime % GameSetting.Instance.DungeonsVigorSpeed;
            if (_nextWaterTime <= 0)
            {
                _nextWaterTime = GameSetting.Instance.DungeonsVigorSpeed;
            }
            _nextWaterTime += GameClient.ServerTime;
            UpdateInfo(addVigor, MaxVigor, _nextWaterTime);
        }
        else
        {
            // Once server time reaches the final time, the spring counts as full.
            VigorFull(MaxVigor);
            addVigor = MaxVigor;
        }

        SwitchGatherableState(addVigor);

        return addVigor;
    }

    public override void ClosedUI(float delay = 0)
    {
        gameObject.SetActive(false);
        mView.ParentNode.SetActive(false);
        // The object and its node are hidden first. A fixed 1 second delay goes to the base
        // regardless of the argument.
        base.ClosedUI(1f);
    }

    public void HideUI()
    {
        GUIBridge.Instance.TopController.UpdatePlayerInfo();
        base.HideUI();
    }

    private void UpdateInfo(int addVigor, int total, long nextVigorTime)
    {
        float sliderValue = mView.IncreaseSlider.value;
        // For example, 7 of 10 gives 0.7, and Min keeps the slider at 1 or below.
        float targrtValue = (float)addVigor / (float)total;
        // SwitchGatherableState runs right after this in UpdateVigor and overrides this
        // visibility.
        mView.GatherTips.gameObject.SetActive(addVigor >= 0);
        mView.IncreaseProgress.text = LTLocalization.Get(920000013, new object[] { addVigor, total });
        mView.IncreaseSlider.value = Mathf.Min(1, targrtValue);
        mView.IncreaseTime.text = GUIBridge.ConvertToTimeString(nextVigorTime, GameClient.ServerTime);
        mView.IncreaseTime.gameObject.SetActive(true);
    }

    private void VigorFull(int maxVigor)
    {
        mView.IncreaseProgress.text = LTLocalization.Get(920000013, new object[] { maxVigor, maxVigor });        
        mView.IncreaseTime.gameObject.SetActive(false);
    }

	#region 一键收取

	/// <summary>
	/// 资源界面一键收取
	/// </summary>
    public void GatherVigor(long finalVigorTime, long addPerVigorTime, int maxVigor, OnAfterAddVigor afterAddVigor)
    {
        UpdateVigorInfo(finalVigorTime, addPerVigorTime, maxVigor);
        int remainVigor = UpdateVigor();

        // The bar-top effect is created only when the thumb has no children yet. It is created
        // inactive, so repeated gathers do not stack effects.
        if (mView.IncreaseSlider.thumb != null && mView.IncreaseSlider.thumb.childCount == 0)
        {
            GameObject _sliderFX = GUIBridge.Instance.CreatEffect("Fx_ui_spring_bar_top");
            if (_sliderFX != null)
            {
                _sliderFX.SetActive(false);
                _sliderFX.transform.parent = mView.IncreaseSlider.thumb;
                _sliderFX.transform.localScale = Vector3.one;
                _sliderFX.transform.localPosition = Vector3.zero;
            }
        }
        if (mFullVigorEffect != null)
        {
            mFullVigorEffect.SetActive(false);
        }

        mView.GatherTips.gameObject.SetActive(false);
        mView.IncreaseTime.gameObject.SetActive(true);
        // MaxVigor is the slider total, and the value returned by UpdateVigor is the target the
        // coroutine drains to.
        StartCoroutine(_GatherVigor(MaxVigor, remainVigor, afterAddVigor));
    }

    private IEnumerator _GatherVigor(int totalVigor, int remainVigor, OnAfterAddVigor afterAddVigor)
    {
        // Turned off again by HideVigorIcon when the first flying icon lands.
        mView.MaskCollider.SetActive(true);

        // Each step lowers the slider by 0.02. Each time the accumulated change reaches 0.1, one
        // icon flies carrying (int)(0.1 * total), which is 1 for a total of 10.
        float oriProgress = mView.IncreaseSlider.value;
        float targetProgress = (float)remainVigor / (float)totalVigor;

        float perChangeProcess = 0.100f;
        float changeProcess = 0.000f;
        int iconIndex = 0;

        float animSpeed = 0.02f;

        // The parent's x scale turns the random path offsets into world units.
        float scaleCof = transform.parent.localScale.x;

        Transform targetIcon = GUIBridge.Instance.TopController.MyVeiw.VigorIconTran;

        // 动画路径中心
        Vector3 mainPathCenter = (mView.VigorIcons[0].transform.parent.position + targetIcon.position) / 2
                                + scaleCof * Vector3.right * UnityEngine.Random.Range(80f, -80f)
                                + scaleCof * Vector3.up * UnityEngine.Random.Range(80f, -80f);

        // The loop stops once the value drops below the target, which may overshoot by up to one
        // 0.02 step.
        while (oriProgress >= targetProgress)
        {
            oriProgress -= animSpeed;
            changeProcess += animSpeed;

            mView.IncreaseSlider.value = oriProgress;
            mView.IncreaseProgress.text = LTLocalization.Get(920000013, new object[] { (int)(mView.IncreaseSlider.value * totalVigor), totalVigor });

            if (changeProcess >= perChangeProcess)
            {
                VigorFlyAnimation(iconIndex, mainPathCenter, scaleCof, targetIcon, 
                                (int)(perChangeProcess * totalVigor));
                iconIndex++;
                changeProcess = 0f;
            }

            // Waits about one frame per step.
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // Snaps the slider and text to the exact target after the loop's overshoot.
        mView.IncreaseSlider.value = targetProgress;
        mView.IncreaseProgress.text = LTLocalization.Get(920000013, new object[] { remainVigor, totalVigor });

        // A leftover change smaller than 0.1 sends one more icon with its truncated amount, but
        // only while the index stays below the number of icons.
        if (changeProcess > 0)
        {
            iconIndex++;
            if(iconIndex < mView.VigorIcons.Length)
                VigorFlyAnimation(iconIndex, mainPathCenter, scaleCof, targetIcon, 
                            (int)(changeProcess * totalVigor));
        }

        // Matches the 0.6 second flight time, so the callback follows the last icon's arrival.
        yield return new WaitForSeconds(0.6f);

        if (afterAddVigor != null)
        {
            afterAddVigor();
        }
    }

    /// <summary>
    /// Clones the first template icon and flies it in 0.6 seconds along a linear path. The path
    /// runs from SpringIcon, through the shared center plus up to 20 scaled units of jitter, to the
    /// top bar icon.
    /// </summary>
    private void VigorFlyAnimation(int index, Vector3 mainPathCenter, float scaleCof, Transform targetIcon, int addNum)
    {
        GameObject _vigor = GameObject.Instantiate(mView.VigorIcons[0].gameObject) as GameObject;
        _vigor.gameObject.SetActive(true);
        _vigor.transform.parent = mView.VigorIcons[0].transform.parent;
        _vigor.transform.localScale = Vector3.one;
        _vigor.transform.localPosition = Vector3.zero;

        Vector3[] _pathArray = new Vector3[3];
        _pathArray[0] = mView.SpringIcon.transform.position;
        _pathArray[1] = mainPathCenter + scaleCof * 
                        (Vector3.right * UnityEngine.Random.Range(20f, -20f) +
                        Vector3.up * UnityEngine.Random.Range(20f, -20f));
        _pathArray[2]= targetIcon.position;

        Hashtable _tweenParam = new Hashtable();
        _tweenParam.Add("path", _pathArray);
        _tweenParam.Add("time", 0.6f);
        _tweenParam.Add("movetopath", false);
        _tweenParam.Add("easeType", iTween.EaseType.linear);
        _tweenParam.Add("oncomplete", "HideVigorIcon");
        _tweenParam.Add("oncompletetarget", gameObject);
        _tweenParam.Add("oncompleteparams", _vigor.gameObject);
        // The amount is stored as the clone's name, for example "1", so HideVigorIcon can parse it
        // back.
        _vigor.name = addNum + "";

        iTween.MoveTo(_vigor.gameObject, _tweenParam);
    }

    private void HideVigorIcon(GameObject obj)
    { 
        // The clone is hidden and reset rather than destroyed.
        obj.SetActive(false);
        obj.transform.localPosition = Vector3.zero;

        mView.MaskCollider.SetActive(false);

        // 飘字
        int addNum = 0;
        // If parsing fails, no add tip appears, but the sound below still plays.
        if (System.Int32.TryParse(obj.name, out addNum))
        {
            GUIBridge.Instance.TopController.MyVeiw.ShowAddTips(UI_Top_Logic.TipsType.Vigor, addNum, 0);
        }
                                                            
        // 音效
        SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Dungeons, "D_getwater");
    }

	#endregion

    private void SwitchGatherableState(int addvigor)
    {
        // Shows the cannot-gather state only when the player's vigor is at the global maximum and
        // the spring is full. Otherwise the gather tip shows whenever at least one unit has
        // collected.
        bool isVigorFull = PlayerPrefsBridge.Instance.Vigor >= GameSetting.Instance.MaxVigor;
        if (isVigorFull && addvigor >= MaxVigor)
        {
            mView.CanotGatherTips.gameObject.SetActive(true);
            mView.IncreaseProgress.color = mCanotGatherColor;
            mView.GatherTips.gameObject.SetActive(false);
        }
        else
        {
            mView.GatherTips.gameObject.SetActive(addvigor > 0);
            mView.CanotGatherTips.gameObject.SetActive(false);
            mView.IncreaseProgress.color = mGatherableColor;
        }
    }

    public bool CanotGatherTipsState 
    { 
        // Reads the view directly, so OpenUI must have set mView.
        get { return mView.CanotGatherTips.gameObject.activeSelf; } 
    }
}
