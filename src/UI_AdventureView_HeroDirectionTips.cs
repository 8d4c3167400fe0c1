/*
 * Shows an arrow toward a tracked world object while it sits near or beyond the main camera's view
 * edge, and hides it otherwise. SetPlayer must run first: it sets the target and wires the arrow's
 * click, which moves the game camera onto the target. Update checks the target's viewport
 * position, and ShowTargetDirectionTips places the arrow container in NGUI units and rotates the
 * inner arrow toward it.
 */
using UnityEngine;

public class UI_AdventureView_HeroDirectionTips : MonoBehaviour
{
    // Inspector

    public GameObject HeroDirectionTips;
    public GameObject HeroDirection;

    // private

    private Camera mMainCamera;
    private GameObject mTarget;

    private Vector3 mTargetViewPos;

    private float mOffsetAngle;

    private void Awake()
    {
        mMainCamera = Camera.main;
    }
    private void Update()
    {
        // The check runs only every third frame, and only once both the camera and a target exist.
        if (mMainCamera != null && mTarget != null&&(Time.frameCount%3)==0)
        {
            mTargetViewPos = mMainCamera.WorldToViewportPoint(mTarget.transform.position);

            // Viewport coordinates run from 0 to 1. A target at x 0.97 falls outside the 5% margin
            // and shows the arrow, while one at 0.5, 0.5 hides it.
            bool outofview = mTargetViewPos.x < 0.05f || mTargetViewPos.x > 0.95f || mTargetViewPos.y < 0.05f || mTargetViewPos.y > 0.95f;
            if (outofview)
            {
                ShowTargetDirectionTips();
                return;
            }
            else if (HeroDirectionTips.activeSelf)
            {
                HeroDirectionTips.SetActive(false);
            }
        }
    }
    public void SetPlayer(GameObject target, float offsetAngle = 0f)
    {
        mTarget = target;
        mOffsetAngle = 0f;
        UIEventListener.Get(HeroDirectionTips).onClick = OnClickDirection;
    }
    private void ShowTargetDirectionTips()
    {

        UIRoot uiRoot = GUIBridge.UI_Root.GetComponent<UIRoot>();
        // UI units per screen pixel, as NGUI scales the root: activeHeight / Screen.height.
        float ratio = (float)uiRoot.activeHeight / Screen.height;
        float uiWidth = Screen.width * ratio;
        float uiHeight = Screen.height * ratio;

        Vector3 screenPos = mMainCamera.WorldToScreenPoint(mTarget.transform.position);
        // Converts screen pixels to a centre-origin position in UI units, clamped to 40% of the
        // screen's size, keeping the arrow inside the screen edges.
        Vector3 uiPos = new Vector3(Mathf.Clamp((screenPos.x - Screen.width * 0.5f) * ratio, -(uiWidth * 0.4f), uiWidth * 0.4f), Mathf.Clamp((screenPos.y - Screen.height * 0.5f) * ratio, -(uiHeight * 0.4f), uiHeight * 0.4f), 0f);
        
        HeroDirectionTips.transform.localPosition = uiPos;

        // The direction is measured on the UI camera, from the screen centre to the arrow's screen
        // position, read after the container has moved.
        Vector3 screenCenter = GUIBridge.Instance.UICamera.ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0f));
        Vector3 targetScreenPos = GUIBridge.Instance.UICamera.WorldToScreenPoint(HeroDirection.transform.position);

        Vector3 direction = (targetScreenPos - screenCenter).normalized;
        Vector3 originDirection = new Vector3(1f, -1f, 0f);

        // Vector3.Angle is unsigned (0 to 180) from the rest direction (1, -1). The check below
        // catches directions clockwise of it (x + y < 0) and turns them into 360 minus the angle,
        // so (-1, -1) goes from 90 to 270 while (1, 1) stays at 90.
        float angle = Vector3.Angle(originDirection, direction) + mOffsetAngle;

        if ((direction.x < 0f && direction.y < 0f) || (direction.x < 0f && direction.y > 0f && -direction.x / direction.y > 1f) || (direction.x > 0f && direction.y < 0f && -direction.x / direction.y < 1))
        {
            angle = 360f - angle;
        }
         
        HeroDirection.transform.eulerAngles = Vector3.forward * angle;

        Vector3 dir = mTarget.transform.position - mMainCamera.transform.position;
        float targetAngle = Vector3.Angle(dir, mMainCamera.transform.forward);

        // More than 90 degrees from the camera's forward means the target is behind the camera,
        // where projection mirrors the point through the screen centre. The arrow is therefore
        // turned 180 degrees and its position mirrored.
        if (targetAngle > 90f)
        {
            if (HeroDirection.transform.eulerAngles.z > 0f)
            {
                HeroDirection.transform.eulerAngles = Vector3.forward * (HeroDirection.transform.eulerAngles.z - 180f);
            }
            else
            {
                HeroDirection.transform.eulerAngles = Vector3.forward * (HeroDirection.transform.eulerAngles.z + 180f);
            }

            HeroDirectionTips.transform.localPosition = new Vector3(-HeroDirectionTips.transform.localPosition.x, -HeroDirectionTips.transform.localPosition.y, HeroDirectionTips.transform.localPosition.z);
        }

        if (!HeroDirectionTips.activeSelf)
        {
            HeroDirectionTips.SetActive(true);
        }
    }
    public void OnClickDirection(GameObject btn)
    {
        // This relies on SetPlayer having set mTarget.
        GameCamera.Instance.FocusOnTarget(mTarget.transform.position);
    }
}
