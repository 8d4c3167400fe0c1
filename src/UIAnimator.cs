/*
 * Drives show and hide animations for UI parts listed in the inspector. ShowAnim plays every
 * configured move, scale, fade and swing entry. HideAnim first passes its flag to
 * GUIBridge.SetAniColliderState, stops the show swings, then plays the hide move, scale and fade
 * entries. Moves, scales and swings run through iTween on local transforms, and fades run through
 * an NGUI TweenColor. Each helper snaps the part to its start value before tweening, and disabling
 * or destroying the component sets the collider state back to false.
 */
using UnityEngine;
using System.Collections;

public class UIAnimator : MonoBehaviour {

    /// <summary>
    /// One moving part. Durations are fixed inside MoveAnim: 0.2 s for a straight move, and 0.55 s
    /// or 1.05 s when Bounce picks the overshoot path.
    /// </summary>
    [System.Serializable]
	public struct MoveAnimator
	{
	    public GameObject Target;
		public Vector3 Origin;
		public Vector3 Destination;
		public float Delay;
		public bool Bounce;
	}

    [System.Serializable]
    public struct ScaleAnimator
    {
        public GameObject Target;
        public Vector3 Origin;
        public Vector3 Destination;
        public float Time;
        public float Delay;
        public iTween.EaseType EaseType;
    }

    /// <summary>
    /// Origin and Destination are alpha values only. The widget's RGB stays as it is.
    /// </summary>
    [System.Serializable]
    public struct FadeAnimator
    {
        public UIWidget Target;
        public float Origin;
        public float Destination;
        public float Time;
        public float Delay;
    }

    /// <summary>
    /// Moves between two local positions with no end until HideAnim stops it.
    /// </summary>
    [System.Serializable]
	public struct SwingAnimator
	{
	    public GameObject Target;
		public Vector3 OneSide;
		public Vector3 AnotherSide;
        public float Time;
        public float Delay;
    }

    public MoveAnimator[] ShowMove;
    public ScaleAnimator[] ShowScale;
    public FadeAnimator[] ShowFade;
    public SwingAnimator[] ShowSwing;

    public MoveAnimator[] HideMove;
    public ScaleAnimator[] HideScale;
    public FadeAnimator[] HideFade;
    
    public void ShowAnim()
    {
        // All entries start their tweens in the same call, so timing between parts comes only from
        // each entry's Delay.
        if (this.ShowMove.Length > 0)
        {
            for (int i = 0; i < this.ShowMove.Length; i++)
            {
                MoveAnimator anim = this.ShowMove[i];
                MoveAnim(anim.Target, anim.Origin, anim.Destination, anim.Delay, anim.Bounce);
            }
        }
        if (this.ShowScale.Length > 0)
        {
            for (int i = 0; i < this.ShowScale.Length; i++)
            {
                ScaleAnimator anim = this.ShowScale[i];
                ScaleAnim(anim.Target, anim.Origin, anim.Destination, anim.Delay, anim.Time, anim.EaseType);
            }
        }
        if (this.ShowFade.Length > 0)
        {
            for (int i = 0; i < this.ShowFade.Length; i++)
            {
                FadeAnimator anim = this.ShowFade[i];
                FadeAnim(anim.Target, anim.Origin, anim.Destination, anim.Delay, anim.Time);
            }
        }
        if (this.ShowSwing.Length > 0)
        {
            for (int i = 0; i < this.ShowSwing.Length; i++)
            {
                SwingAnimator anim = this.ShowSwing[i];
                SwingAnim(anim.Target, anim.OneSide, anim.AnotherSide, anim.Delay, anim.Time);
            }
        }
    }

    public void HideAnim(bool isOpenMask = true)
    {
        // This runs before any hide tween starts, using the caller's flag, which defaults to true.
        GUIBridge.Instance.SetAniColliderState(isOpenMask);

        if (this.ShowSwing.Length > 0)
        {
            for (int i = 0; i < this.ShowSwing.Length; i++)
            {
                // Swings ping-pong without end, so they are halted here before the hide tweens
                // take over those parts.
                iTween.Stop(this.ShowSwing[i].Target);
            }
        }
        if (this.HideMove.Length > 0)
        {
            for (int i = 0; i < this.HideMove.Length; i++)
            {
                MoveAnimator anim = this.HideMove[i];
                MoveAnim(anim.Target, anim.Origin, anim.Destination, anim.Delay, anim.Bounce);
            }
        }
        if (this.HideScale.Length > 0)
        {
            for (int i = 0; i < this.HideScale.Length; i++)
            {
                ScaleAnimator anim = this.HideScale[i];
                ScaleAnim(anim.Target, anim.Origin, anim.Destination, anim.Delay, anim.Time, anim.EaseType);
            }
        }
        if (this.HideFade.Length > 0)
        {
            for (int i = 0; i < this.HideFade.Length; i++)
            {
                FadeAnimator anim = this.HideFade[i];
                FadeAnim(anim.Target, anim.Origin, anim.Destination, anim.Delay, anim.Time);
            }
        }
    }

    /// <summary>
    /// Both OnDestroy and OnDisable reset the collider state to false, so it does not stay set when
    /// the panel goes away mid-animation.
    /// </summary>
    void OnDestroy()
    {
        GUIBridge.Instance.SetAniColliderState(false);
    }

    void OnDisable()
    {
        GUIBridge.Instance.SetAniColliderState(false);
    }

    public void MoveAnim(GameObject animPart, Vector3 oriPos, Vector3 targetPos, float delay, bool bounce){

        // A missing part is skipped here; the other helpers have no such check.
        if (animPart == null)
            return;
		animPart.transform.localPosition = oriPos;
		Hashtable hash = new Hashtable();

        if(bounce)
        {
            Vector3 deviation = Vector3.zero;
            float deviRate = 0f;
            // Beyond 600 units, the first path point is pulled 40 units back toward the start and
            // the move takes 1.05 s instead of 0.55 s.
            if (Vector3.Distance(oriPos, targetPos) > 600)
            {
                deviation = (oriPos - targetPos).normalized * 40;
                deviRate = 0.5f;
            }
            // Example from (0,0,0) to (100,0,0), under 600 apart: the path runs (0,0,0),
            // (100.3,0,0), (98,0,0), (100.6,0,0), (99.5,0,0), (100,0,0), a small overshoot that
            // settles on the target.
            hash.Add("path", new Vector3[]{
					    	oriPos,
                            targetPos + (targetPos - oriPos).normalized * 0.3f + deviation,
                            targetPos + (oriPos - targetPos).normalized * 2,
                            targetPos + (targetPos - oriPos).normalized * 0.6f,
                            targetPos + (oriPos - targetPos).normalized * 0.5f,
                            targetPos});
            // The part already sits at the first path point, so no lead-in curve from its current
            // position is wanted.
            hash.Add("movetopath", false);
            hash.Add("time", 0.55f + deviRate);
        }
        else
        {
            hash.Add("position", targetPos);
            hash.Add("time", 0.2f);
        }

        hash.Add("delay", delay);
        // Positions and the path are read as localPosition, matching the snap to oriPos above.
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(animPart, hash);
    }

    public void ScaleAnim(GameObject animPart, Vector3 oriScale, Vector3 targetScale, float delay, float time, iTween.EaseType easeType)
    {
        animPart.transform.localScale = oriScale;
        Hashtable hash = new Hashtable();
        hash.Add("scale", targetScale);

        hash.Add("delay", delay);
        hash.Add("time", time);
        hash.Add("easetype", easeType);
        iTween.ScaleTo(animPart, hash);
    }


    public void FadeAnim(UIWidget animPart, float oriAlpha, float targetAlpha, float delay, float time)
    {
        // Alpha is reset first, so tween.from below picks up the start alpha with the widget's
        // current RGB.
        animPart.color = new Color(animPart.color.r, animPart.color.g, animPart.color.b, oriAlpha);
        TweenColor tween = animPart.GetComponent<TweenColor>();
        // A previous TweenColor is removed so only the fresh one carries these settings. Unity's
        // Destroy takes effect after the current frame.
        if (tween != null)
        {
            Destroy(tween);
        }
        tween = animPart.gameObject.AddComponent<TweenColor>();
        tween.from = animPart.color;
        tween.to = new Color(animPart.color.r, animPart.color.g, animPart.color.b, targetAlpha);
        tween.duration = time;
        tween.delay = delay;
        // Once plays a single pass from the start color to the target, and PlayForward starts it.
        tween.style = UITweener.Style.Once;
        tween.PlayForward();
    }

    public void SwingAnim(GameObject animPart, Vector3 oneSide, Vector3 anotherSide, float delay, float time)
    {
		animPart.transform.localPosition = oneSide;
		Hashtable hash = new Hashtable();
		
        hash.Add("position", anotherSide);
        hash.Add("delay", delay);
		hash.Add("islocal", true);
        hash.Add("time", time);
        // pingPong sends the part to anotherSide and back repeatedly. Only an iTween.Stop, as in
        // HideAnim, ends it.
        hash.Add("looptype", iTween.LoopType.pingPong);
        hash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(animPart, hash);
    }
}
