/*
 * Shows a speech bubble that follows a hero's heart anchor on screen. OpenUI finds the anchor,
 * sets text, depth and alignment, and either starts at once or records a start time. Update then
 * projects the anchor from the main camera into the UI camera each frame for three seconds, after
 * which ClosedUI hides and destroys the object. ShowOver reports whether that lifetime has run
 * out.
 */
using UnityEngine;
using System;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_OnFight_BubbleView : MonoBehaviour
{
    public UITexture HeroBubble;
    public UILabel BubbleTips;
    private Transform mHeroTrans;
    /// <summary>
    /// Lifetime in seconds, compared with mLifeTime, which sums Time.deltaTime.
    /// </summary>
    private float mDestroyTime = 3f;
    private float mLifeTime = 0f;
    private bool mStart;
    /// <summary>
    /// Absolute Time.time at which the bubble starts; 0 means no delay.
    /// </summary>
    private float mDelayBegin = 0f;
    private bool mIsSkil;

    public void OpenUI(TSprite sprite, string words, float delayBegin, bool isSkil, int heropos = -1)
    {
        mIsSkil = isSkil;
        // Takes the first heart anchor; if there is none, mHeroTrans stays null and Update closes
        // the bubble on its first active frame.
        for (int i = 0; i < sprite.AnchorTemplate.Length; i++)
        {
            if (sprite.AnchorTemplate[i].AnchorType == Hero.BodyMask.BODY_MASK_HEART)
            {
                mHeroTrans = sprite.AnchorTemplate[i].AnchorPoint;
                break;
            }
        }
        // A positive heropos raises both widgets' depth by the same amount, so a bubble with a
        // higher heropos draws above one with a lower.
        if(heropos > 0)
        {
            BubbleTips.depth = BubbleTips.depth + heropos;
            HeroBubble.depth = HeroBubble.depth + heropos;
        }
        // Both the escaped sequence backslash-n and "/n" become real line breaks.
        words = words.Replace("\\n", "\n");
        words = words.Replace("/n", "\n");

        BubbleTips.text = words;
        // Texts under four characters are centered, longer ones left-aligned.
        if(words.ToCharArray().Length < 4)
        {
            BubbleTips.alignment = NGUIText.Alignment.Center;
        }
        else
        {
            BubbleTips.alignment = NGUIText.Alignment.Left;
        }
        BubbleTips.MakePixelPerfect();
        if(delayBegin == 0)
        {
            mStart = true;
        }else
        {
            mDelayBegin = Time.time + delayBegin;
        }
    }

    public void ClosedUI(float delay = 0)
    {
        mStart = false;
        mHeroTrans = null;
        gameObject.SetActive(false);
        Destroy(gameObject, delay);
    }

    protected void Update()
    {
        // Until Time.time reaches the start time the bubble neither moves nor ages.
        if(mDelayBegin > 0)
        {
            if(Time.time >= mDelayBegin)
            {
                mStart = true;
            }else
            {
                return;
            }
        }

        if(mStart)
        {
            if(mLifeTime < mDestroyTime && mHeroTrans != null)
            {
                // World to screen through the main camera, then screen to world through the UI
                // camera, puts the bubble over the hero; z is zeroed to keep it on the UI plane.
                Vector3 view_point = Camera.main.WorldToScreenPoint(mHeroTrans.position);
                Vector3 world_point = GUIBridge.Instance.UICamera.ScreenToWorldPoint(view_point);
                HeroBubble.transform.position = world_point;
                var localpos = HeroBubble.transform.localPosition;
                localpos.z = 0f;
                HeroBubble.transform.localPosition = localpos;
                
                // Half the width without the left and right borders: width 200 with borders 20 and
                // 20 gives 80.
                float fy = (HeroBubble.width-HeroBubble.border.x-HeroBubble.border.z)/2;
                HeroBubble.flip = UIBasicSprite.Flip.Nothing;
                
                HeroBubble.transform.localPosition += Vector3.right * fy + Vector3.up*30;

                // This adds to the object's own position every frame, so a skill bubble keeps
                // rising 30 units per frame.
                if(mIsSkil)
                    gameObject.transform.localPosition += Vector3.up * 30;
                mLifeTime += Time.deltaTime;
            }
            else
            {
                // Runs once the lifetime is used up or the anchor is gone.
                ClosedUI();
            }
        }
    }

    public bool ShowOver
    {
        get { return mLifeTime >= mDestroyTime; }
    }
}
