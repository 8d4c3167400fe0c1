/*
 * Shows an object with a progress bar that counts down on the server clock, then shrinks it away.
 * ShowProgress records the end time, builds the scene UI and scales the object in, and each Update
 * reports the remaining fraction. WaterFade stops the count, scales the object to zero and
 * destroys it; calls after the first do nothing.
 */
using UnityEngine;

public class SpringController : MonoBehaviour
{
    long mShowTime;
    long mOverTime;

    SceneUI_Logic mTimeProgress;

    UIEventListener.VoidDelegate mOnTriggerWater;

    bool mCountTime = false;
    bool mFadeBegin = false;

    void Awake()
    {

    }

	void Update()
	{
		if (mCountTime)
		{
			long time = mOverTime - GameClient.ServerTime;
			
			if (time >= 0)
			{
				// Remaining fraction of the span. For example, 4000 ms left of 10000 ms gives 0.4.
				// Once the end time passes, updates stop and the bar keeps its last value.
				mTimeProgress.UpdateProgress((float)time / (float)mShowTime);
			}
		}
	}

    public void WaterFade()
    {
        if (mFadeBegin)
        {
            return ;
        }
        mFadeBegin = true;
        mCountTime = false;
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, iTween.Hash("time", 0.5f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeOutExpo));
        // Destruction waits 0.6 s, which is after the 0.5 s shrink finishes.
        Invoke("WaterGone", 0.6f);
    }

    void WaterGone()
    {
        GameObject.Destroy(gameObject);
    }

    public void ShowProgress(long time, UIEventListener.VoidDelegate triggerWater)
    {
        transform.GetChild(0).localScale = Vector3.one * 2;

        // The span is measured from the moment of this call. An end time that is not in the future
        // gives a span of 0 or less.
        mShowTime = time - GameClient.ServerTime;
        LogListener.LogError("泉水时间:" + mShowTime / 1000);
        mOverTime = time;

        mOnTriggerWater = triggerWater;

        GameObject timeProgress = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SceneUIPrefab, transform);
        if (timeProgress == null)
        {
			timeProgress = new GameObject("ERROR_SceneUIPrefab");
        }
        mTimeProgress = timeProgress.GetComponent<SceneUI_Logic>();
		if(mTimeProgress == null)
		{
			mTimeProgress = timeProgress.AddComponent<SceneUI_Logic>();
		}
        mTimeProgress.transform.parent = transform;
        mTimeProgress.transform.localPosition = Vector3.up;
        mTimeProgress.ShowProgress(false, false);

        iTween.ScaleFrom(gameObject, iTween.Hash("time", 0.5f, "scale", Vector3.zero, "easetype", iTween.EaseType.easeInExpo));

        mCountTime = true;
    }
}
