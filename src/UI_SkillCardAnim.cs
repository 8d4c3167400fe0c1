/*
 * Replays the "skillcard_a02" clip after a delay. ActiveAgain arms a timer, and Update counts it
 * up by frame time, plays the clip once it reaches the value from SetDelay, then disarms. If
 * SetDelay was never called, the delay stays -1 and the clip plays on the next frame.
 */
using UnityEngine;

public class UI_SkillCardAnim : MonoBehaviour {
    
    private float mDelayReplay;
    private bool mDelayMode;

    private float mAnimTime;
    private Animation mAnim;
    private string mAnimName = "skillcard_a02";
    void Awake()
    {
        mAnim = GetComponent<Animation>();
        mDelayReplay = -1f;
        mAnimTime = 0f;
        mDelayMode = false;
    }

    void Update()
    {
        if (mDelayMode)
        {
            mAnimTime += Time.deltaTime;
            if (mAnimTime >= mDelayReplay)
            {
                mAnimTime = 0f;
                mDelayMode = false;
                mAnim.Play(mAnimName);
            }
        }
    }

    public void SetDelay(float delay)
    {
        mDelayReplay = delay;
    }

    /// <summary>
    /// Arming again while already armed does not restart the count; it continues from its current
    /// value.
    /// </summary>
    public void ActiveAgain()
    {
        mDelayMode = true;
    }
}
