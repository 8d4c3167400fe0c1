/*
 * Hides a UITexture while it sticks out of a panel's clip rectangle, and can keep it at a fixed
 * offset from another transform. Awake records that offset when none is set. LateUpdate compares
 * the texture's position plus half its size against half the clip region, sets alpha to 0 or 1,
 * then moves the texture after FollowParent.
 */
using UnityEngine;

/// <summary>
///shader clip 有bug  暂时这样解决。
/// </summary>
public class UI_ClipTexture : MonoBehaviour {
    public UIPanel Panel;
    public Transform FollowParent;
    public Vector3 mDistance;

    [HideInInspector]
    public UITexture texture;
    void Awake()
    {

        texture = transform.GetComponent<UITexture>();
        
        if (FollowParent != null && mDistance == Vector3.zero)
        {
            // Recorded only when mDistance was left at zero in the inspector; a preset offset is
            // kept.
            mDistance = FollowParent.transform.position - transform.position;
        }
      
    }

    void LateUpdate()
    {
        if (Panel != null && texture != null)
        {

            Vector2 panelPositon = new Vector2(Panel.transform.localPosition.x + Panel.clipOffset.x - Panel.baseClipRegion.x, Panel.transform.localPosition.y + Panel.clipOffset.y - Panel.baseClipRegion.y);
            // Example with the panel at 0, no offset and a region 400 wide: a 100-wide texture at
            // x 160 gives 160 + 50 = 210 > 200, so it is hidden. Width/2 is integer division, so
            // 101 also counts as 50.
            if (Mathf.Abs(transform.localPosition.x - panelPositon.x) + texture.width / 2 > Panel.baseClipRegion.z / 2.0f || Mathf.Abs(transform.localPosition.y - panelPositon.y) + texture.height / 2 > Panel.baseClipRegion.w / 2.0f)
            {
                texture.alpha = 0;
            }
            else
            {
                texture.alpha = 1;
            }
        }

        if (FollowParent != null)
        {
            // The follow runs after the clip test, so that test used the position from before this
            // frame's move.
            transform.position = FollowParent.transform.position - mDistance;
        }
    }
}
