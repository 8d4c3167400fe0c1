/*
 * Runs a timed snowflake widget that the player can tap before it turns to ice. OpenUI must run
 * first because it fetches the view that the other methods use. It positions the widget, binds the
 * click delegate and, when the state is Lively, attaches a snow effect under the button. While the
 * state stays Lively, Update counts toward the lifetime. When the lifetime runs out, the state
 * becomes Missed and SnowflakeBecomeIce swaps the snow effect for an ice effect. ClickSnowflake
 * shows a randomly rotated crack, shakes the main camera, and then either flies a trail effect to
 * a target and calls back on arrival, or calls back at once; ClosedUI and OnDestroy release the
 * four effect objects held in fields.
 */
using UnityEngine;
using System.Collections;
using System;

public class UI_TrapSnowflake_Logic : MonoBehaviour
{
    private UI_TrapSnowflake_View mView = null;
    /// <summary>
    /// Only the Lively state advances the timer in Update. Clicked, Missed and Teach all leave the
    /// widget untouched there.
    /// </summary>
    private GameState mCurState = GameState.Lively;

    private float mLifeTime = 0f;
    /// <summary>
    /// Seconds spent in the Lively state, compared against mLifeTime in Update.
    /// </summary>
    private float mTimer = 0f;

    private GameObject mSnowflakeEffect = null;
    private GameObject mIceEffect = null;
    private GameObject mBrokenEffect = null;

    /// <summary>
    /// Kept so that TrailArriveTargetPos, reached through the tween's completion message, can call
    /// it after the trail lands. It is cleared after one call.
    /// </summary>
    private UIEventListener.VoidDelegate mTrailArrivePosCb = null;
    private GameObject mTrailEffect = null;

    public enum ClickSnowAnim
    {
        NoAnim,
        FlyTrail,
    }

    public enum GameState
    {
        Lively,
        Clicked,
        Missed,
        Teach,
    }

    public void OpenUI(GameState snowOirState, float lifeTime, Vector3 pos, UIEventListener.VoidDelegate clickDelegate)
    {
        transform.localPosition = pos;

        mView = gameObject.GetComponent<UI_TrapSnowflake_View>();

        // Adds one unit on z after the position is set, so a pos of (10,20,0) ends at (10,20,1).
        transform.localPosition += Vector3.forward;

        mLifeTime = lifeTime;
        mTimer = 0;

        mCurState = snowOirState;

        // Assignment replaces any handler already on the button rather than adding another one.
        UIEventListener.Get(mView.ClickBtn).onClick = clickDelegate;

        // Teach only shows the static icon and creates no effect. Since Update ignores Teach, this
        // snowflake never expires on its own.
        if (mCurState == GameState.Teach)
        {
            mView.SnowIcon.gameObject.SetActive(true);
        }
        else if (mCurState == GameState.Lively)
        {
            mSnowflakeEffect = GUIBridge.Instance.CreatEffect("Fx_ui_frozen_snow");
            if (mSnowflakeEffect != null)
            {
                // Parented under the button with unit scale and zero offset, so the effect sits on
                // the button.
                mSnowflakeEffect.transform.parent = mView.ClickBtn.transform;
                mSnowflakeEffect.transform.localScale = Vector3.one;
                mSnowflakeEffect.transform.localPosition = Vector3.zero;
            }
        }
    }

    public void ClosedUI(float delayTime)
    {
        if (mSnowflakeEffect != null)
        {
            mSnowflakeEffect.SetActive(false);
            Destroy(mSnowflakeEffect);
            mSnowflakeEffect = null;
        }
        if (mIceEffect != null)
        {
            mIceEffect.SetActive(false);
            Destroy(mIceEffect);
            mIceEffect = null;
        }
        if (mBrokenEffect != null)
        {
            mBrokenEffect.SetActive(false);
            Destroy(mBrokenEffect);
            mBrokenEffect = null;
        }
        if (mTrailEffect != null)
        {
            mTrailEffect.SetActive(false);
            Destroy(mTrailEffect);
            mTrailEffect = null;
        }

        // The object is hidden at once, but destruction waits delayTime seconds. The effects above
        // are destroyed without delay.
        gameObject.SetActive(false);
        Destroy(gameObject, delayTime);
    }

    protected void Update()
    {
        switch (mCurState)
        {
            case GameState.Lively:
                mTimer += Time.deltaTime;
                // For example, a lifeTime of 3 at 60 fps expires after about 180 frames. The state
                // changes first, so SnowflakeBecomeIce runs only once.
                if (mTimer >= mLifeTime)
                {
                    mCurState = GameState.Missed;
                    SnowflakeBecomeIce();
                }

                break;
            default:
                break;
        }
    }

    public void ClickSnowflake(Vector3 targetPos, UIEventListener.VoidDelegate trailArrivePosCb, ClickSnowAnim animType)
    {
        // Leaving Lively stops the timer in Update, so a clicked flake can no longer turn to ice.
        mCurState = GameState.Clicked;

        mTrailArrivePosCb = trailArrivePosCb;

        // Unbinding the handler makes further taps do nothing while the click animation plays.
        UIEventListener.Get(mView.ClickBtn).onClick = null;

        if (mSnowflakeEffect != null)
        {
            mSnowflakeEffect.SetActive(false);
            Destroy(mSnowflakeEffect);
            mSnowflakeEffect = null;
        }

        mView.SnowIcon.gameObject.SetActive(false);
        mView.ClickBtn.SetActive(false);
        mView.CrackIcon.gameObject.SetActive(true);

        mBrokenEffect = GUIBridge.Instance.CreatEffect("Fx_ui_frozen_click");
        if (mBrokenEffect != null)
        {
            mBrokenEffect.transform.parent = transform;
            mBrokenEffect.transform.localScale = Vector3.one;
            mBrokenEffect.transform.localPosition = Vector3.zero;
        }
		
		// 龟裂随机角度
		mView.CrackIcon.gameObject.SetActive(true);
		// The integer overload of Random.Range excludes its maximum, so the crack turns 0 to 359
		// degrees about z.
		UnityEngine.Vector3 rotVec = UnityEngine.Vector3.forward * (float)UnityEngine.Random.Range(0, 360);
		mView.CrackIcon.transform.eulerAngles = rotVec;

        Hashtable shakeParam = new Hashtable();
        shakeParam.Add("amount", Vector3.right  * 20f );
        shakeParam.Add("time", 0.2f);
        // Shakes the main camera 20 units along x for 0.2 seconds.
        iTween.ShakePosition(Camera.main.gameObject, Vector3.right * 20f, 0.2f);

        if (animType == ClickSnowAnim.FlyTrail)
        {
            mTrailEffect = GUIBridge.Instance.CreatEffect("Fx_ui_frozen_trail");
            if(mTrailEffect != null)
            {
                mTrailEffect.gameObject.SetActive(false);
                mTrailEffect.transform.parent = transform;
                mTrailEffect.transform.localScale = Vector3.one;
                mTrailEffect.transform.localPosition = Vector3.zero;
                mTrailEffect.gameObject.SetActive(true);

                Hashtable _tweenParam = new Hashtable();
                _tweenParam.Add("position", targetPos);
                _tweenParam.Add("time", 0.3f);
                // After the 0.3 second move, iTween sends this message by name to this gameObject,
                // which reaches the private TrailArriveTargetPos below.
                _tweenParam.Add("oncomplete", "TrailArriveTargetPos");
                _tweenParam.Add("oncompletetarget", gameObject);
                iTween.MoveTo(mTrailEffect, _tweenParam); 
            }
        }
        else if (animType == ClickSnowAnim.NoAnim)
        {
            // With NoAnim the callback runs immediately with null. The stored field is not cleared
            // here.
            mTrailArrivePosCb(null);
        }
    }

    private void TrailArriveTargetPos()
    {
        if (mTrailEffect != null)
        {
            mTrailEffect.SetActive(false);
            // DestroyImmediate removes the trail at once. Unity's overloaded equality then makes
            // the later null checks in ClosedUI and OnDestroy treat the field as null.
            GameObject.DestroyImmediate(mTrailEffect);
        }
        if (mTrailArrivePosCb != null)
        {
            // Nulled after the call, so a second completion message cannot fire the callback
            // twice.
            mTrailArrivePosCb(null);
            mTrailArrivePosCb = null;
        }
    }

    private void SnowflakeBecomeIce()
    {
        // An expired flake can no longer be tapped. The vein effect then replaces the snow effect
        // under the button.
        UIEventListener.Get(mView.ClickBtn).onClick = null;

        if (mSnowflakeEffect != null)
        {
            mSnowflakeEffect.SetActive(false);
            Destroy(mSnowflakeEffect);
            mSnowflakeEffect = null;
        }

        mIceEffect = GUIBridge.Instance.CreatEffect("Fx_ui_frozen_vein");
        if (mIceEffect != null)
        {
            mIceEffect.transform.parent = mView.ClickBtn.transform;
            mIceEffect.transform.localScale = Vector3.one;
            mIceEffect.transform.localPosition = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        // Repeats the cleanup in ClosedUI for destruction that skips it. Fields already nulled by
        // ClosedUI are skipped.
        if (mSnowflakeEffect != null)
        {
            mSnowflakeEffect.SetActive(false);
            GameObject.Destroy(mSnowflakeEffect);
            mSnowflakeEffect = null;
        }
        if (mIceEffect != null)
        {
            mIceEffect.SetActive(false);
            GameObject.Destroy(mIceEffect);
            mIceEffect = null;
        }
        if (mBrokenEffect != null)
        {
            mBrokenEffect.SetActive(false);
            GameObject.Destroy(mBrokenEffect);
            mBrokenEffect = null;
        }
        if (mTrailEffect != null)
        {
            mTrailEffect.SetActive(false);
            GameObject.Destroy(mTrailEffect);
            mTrailEffect = null;
        }
    }
}
