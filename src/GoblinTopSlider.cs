/*
 * Drives a camera-facing overhead display that holds a health bar, a damage label and a countdown
 * bar. Update turns it toward the main camera every frame. Update also drains the countdown bar
 * against GameClient.ServerTime until RefreshHp reports no health left. RefreshCountDown restarts
 * the bar, and RefreshHp sets the health value and pops up the damage label.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.World;
using WelbeDex.Classes.DataDesc.Serialize6;
using static WelbeDex.Classes.DataDesc.Serialize.Guide;

public class GoblinTopSlider : MonoBehaviour
{
    public UISlider HpSlider;
    public UILabel ChangeHpLabel;
    public UISlider CountDownSlider;

    private long mCountDownTime;
    private long mShowTime;

    private Transform mMainCameraTran;

    private float mProgressBarScale = 3;
    private bool mGoblinDie = false;



    void Awake()
    {
        // Lifts the health bar 60 units above its prefab position and enlarges both bars by
        // mProgressBarScale, which is 3.
        HpSlider.transform.localPosition += Vector3.up * 60;

        CountDownSlider.transform.localScale = Vector3.one * mProgressBarScale;
        HpSlider.transform.localScale = Vector3.one * mProgressBarScale;
    }

    void Start()
    {
        mMainCameraTran = Camera.main.transform;
    }

    void Update()
    {
        transform.LookAt(mMainCameraTran);

        // After LookAt the yaw is pinned to 180 while pitch and roll are kept.
        transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, 180, transform.transform.eulerAngles.z);

        if (!mGoblinDie)
        {
            // Remaining fraction of the countdown: with mShowTime 600 and 300 left, the bar reads
            // 0.5.
            CountDownSlider.value = (float)(mCountDownTime - GameClient.ServerTime) / (float)mShowTime;
        }
    }


    public void RefreshCountDown(long countDownTime)
    {
        mCountDownTime = countDownTime;
        // The span from now until the deadline becomes the full bar; for example, a deadline of
        // 1000 at server time 400 gives 600.
        mShowTime = mCountDownTime - GameClient.ServerTime;
        CountDownSlider.value = 1;


        // Hides the damage label until the next RefreshHp scales it back up.
        ChangeHpLabel.transform.localScale = Vector3.zero;
        CountDownSlider.transform.localScale = Vector3.one * mProgressBarScale;
    }

    public void RefreshHp(float newHpRatio, int changeHp)
    {
        HpSlider.transform.localScale = Vector3.one * mProgressBarScale;

        // A ratio of 0 or below freezes the countdown bar in Update.
        if (newHpRatio > 0)
        {
            mGoblinDie = false;
        }
        else
        {
            mGoblinDie = true;
        }

        HpSlider.value = newHpRatio;
        ChangeHpLabel.text = changeHp.ToString();


        Hashtable anim = new Hashtable();
        anim.Add("scale", Vector3.one);
        anim.Add("time", 0.5f);
        anim.Add("easetype", iTween.EaseType.easeOutCirc);

        // Grows the label's scale to one over 0.5 s with a circular ease-out.
        iTween.ScaleTo(ChangeHpLabel.gameObject, anim);
    }
}
