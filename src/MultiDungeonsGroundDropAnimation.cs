/*
 * Drops an object onto a target position. Play sets up a TweenPosition on the same object that
 * moves it from hight units above its current position down to the target, using this curve and
 * duration. When the tween finishes, CallBack snaps the object onto the target.
 */
using UnityEngine;

/// <summary>
/// 格子下落动画
/// </summary>
public class MultiDungeonsGroundDropAnimation : MonoBehaviour
{
    public UITweener.Style style;

    private Vector3 mOriPos;

    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe[]
    {
        new Keyframe(0, 0, 2, 2),
        new Keyframe(0.522f,0.783f,-3.854f,-3.854f),
        new Keyframe(0.725f,0.999f,0.174f,0.174f),
        new Keyframe(0.872f,0.888f,2.736f,2.736f),
        new Keyframe(1,1,0,0)
    });

    public float duration = 1f;

    public float hight = 10f;

    public void Play(Vector3 targetpos)
    {
        mOriPos = targetpos;
        TweenPosition position = this.gameObject.GetComponent<TweenPosition>();

        if (position == null)
        {
            position = this.gameObject.AddComponent<TweenPosition>();
        }

        position.AddOnFinished(new EventDelegate.Callback(CallBack));
        position.style = style;
        position.animationCurve = this.animationCurve;
        position.duration = this.duration;
        // A random start delay of 0 to 0.3 seconds makes tiles started in the same frame land at
        // different times.
        position.delay = Random.Range(0.0f,0.3f);
        position.from = transform.position + Vector3.up * hight;
        position.to = mOriPos;
        position.PlayForward();
    }

    /// <summary>
    /// The int casts truncate toward zero, so a target of (2.7, 0.4, -1.6) ends at (2, 0, -1).
    /// </summary>
    private void CallBack()
    {
        // 贴地面防止出现贴图穿帮
        gameObject.transform.position = new Vector3((int)mOriPos.x, (int)mOriPos.y, (int)mOriPos.z) ;
    }
}
