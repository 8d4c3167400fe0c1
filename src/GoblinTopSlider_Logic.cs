/*
 * Drives two sliders above a goblin and turns them to face the camera: a countdown bar that drains
 * toward an end time on the server clock, and an HP bar with a popping change label.
 * RefreshCountDown stores the end time and the span from now to that end time. Update divides the
 * time left by that span each frame. RefreshHp sets the HP value, freezes the countdown bar when
 * the ratio is zero or below, and grows the change label from zero scale with iTween.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 哥布林Hp滚动条逻辑.
/// </summary>
public class GoblinTopSlider_Logic : MonoBehaviour {
    private GoblinTopSlider_View mView;
	private float mProgressBarScale = 3f;
    private long mCountDownTime;
	private long mShowTime;
	private Transform mMainCameraTran;
    private bool mGoblinDie;

    private void Awake()
    {
        mView = gameObject.GetComponent<GoblinTopSlider_View>();
		mView.HpSlider.transform.localPosition += Vector3.up*60;
		mView.CountDownSlider.transform.localScale = Vector3.one * mProgressBarScale;
		mView.HpSlider.transform.localScale = Vector3.one * mProgressBarScale;
    }

	// Use this for initialization
	void Start () 
	{
		mMainCameraTran = Camera.main.transform;
	}

    // Update is called once per frame
    void Update()
    {
		transform.LookAt(mMainCameraTran);
		// LookAt aims the bar at the camera, then yaw is forced to 180 while the X and Z tilt from
		// LookAt are kept.
		transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, 180 ,transform.transform.eulerAngles.z);
        if (!mGoblinDie)
        {
			// The bar shows time left over the full span; e.g. a span of 10000 with 2500 left
			// gives 0.25. After death the last value stays frozen.
			mView.CountDownSlider.value = (float)(mCountDownTime - GameClient.ServerTime) / mShowTime;
        }
    }

	public void RefreshCountDown(long countDownTime)
	{
		mCountDownTime = countDownTime;
		// Because this is the whole span from now, the bar starts at exactly 1.
		mShowTime = mCountDownTime - GameClient.ServerTime;

		mView.CountDownSlider.value = 1;

		// Hides the change label until RefreshHp scales it back up.
		mView.ChangeHpLabel.transform.localScale = Vector3.zero;
		mView.CountDownSlider.transform.localScale = Vector3.one * mProgressBarScale;
	}

    public void RefreshHp(float newHpRatio,int changeHp)
    {
		mView.HpSlider.transform.localScale = Vector3.one * mProgressBarScale;
		// A ratio of exactly 0 also counts as dead.
		if(newHpRatio > 0)
        {
            mGoblinDie = false;
        }
        else
        {
            mGoblinDie = true;
        }

		mView.HpSlider.value = newHpRatio;
		mView.ChangeHpLabel.text = LTLocalization.Get(920000008, changeHp.ToString());
		Hashtable param = new Hashtable();
		param.Add("scale", Vector3.one);
		param.Add("time", 0.5f);
		param.Add("easetype", iTween.EaseType.easeOutCirc);
		iTween.ScaleTo(mView.ChangeHpLabel.gameObject,param);
    }
}
