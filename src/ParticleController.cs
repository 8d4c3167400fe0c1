using UnityEngine;

/// <summary>
/// Drives a skill effect that TSprite spawns: it removes the effect after its life time and, for
/// an effect with a hit anchor, flies it from the caster's anchor to the target's anchor over that
/// time.
/// </summary>
public class ParticleController : MonoBehaviour
{
    private Vector3 mStartPos;
    private Transform mTarget;
    private float mFlyTime;
    private float mElapsed;
    private bool mFlying;

    /// <summary>
    /// Removes the effect lifeTime seconds from now.
    /// </summary>
    public void Destroy(float lifeTime)
    {
        UnityEngine.Object.Destroy(gameObject, lifeTime);
    }

    /// <summary>
    /// Flies the effect from the spawn anchor to the hit anchor in lifeTime seconds, facing the
    /// target; without a hit point the effect stays where it is.
    /// </summary>
    public void Attack(TSprite.AnchorBody spawnAnchor, TSprite.AnchorBody hitAnchor, float lifeTime)
    {
        if (hitAnchor.AnchorPoint == null)
        {
            return;
        }
        mStartPos = spawnAnchor.AnchorPoint != null ? spawnAnchor.AnchorPoint.position : transform.position;
        mTarget = hitAnchor.AnchorPoint;
        mFlyTime = lifeTime;
        mElapsed = 0f;
        mFlying = true;
        transform.position = mStartPos;
        transform.LookAt(mTarget.position);
    }

    void Update()
    {
        if (!mFlying)
        {
            return;
        }
        if (mTarget == null)
        {
            mFlying = false;
            return;
        }
        mElapsed += Time.deltaTime;
        float t = mFlyTime > 0f ? Mathf.Clamp01(mElapsed / mFlyTime) : 1f;
        transform.position = Vector3.Lerp(mStartPos, mTarget.position, t);
        if (t >= 1f)
        {
            mFlying = false;
        }
    }
}
