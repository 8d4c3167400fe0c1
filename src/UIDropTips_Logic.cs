/*
 * Shows a short-lived floating tip for a gold drop or another drop. It grows from 1% scale and
 * slides from the drop position to its own position over 0.3 s. It faces the camera with a yaw of
 * 135 in tilt view and 180 otherwise, then destroys itself 0.95 s later.
 */
using UnityEngine;
using static WelbeDex.Classes.DataDesc.Serialize.SmallEvent;

public class UIDropTips_Logic : MonoBehaviour 
{
	private DropTips_View mView;
    private Transform mMainCamera;

	/// <summary>
	/// Label offsets for the normal view: gold tips use the nearer one, and every other drop uses
	/// the farther one.
	/// </summary>
	private Vector3 mNormalViewGoldLocalPos = new Vector3(0f, 0f, 188f);
    private Vector3 mNormalViewVitLocalPos = new Vector3(0f, 0f, 365);
    private Vector3 mTopViewVitLocalPos = new Vector3(0f, 49f, 220);
    private Vector3 mTopViewGoldLocalPos = new Vector3(0f, 165f, 154.5f);

    private float mAxialYRotationAngle;

	void Awake () 
	{
		mView = gameObject.GetComponent<DropTips_View>();
		mMainCamera = Camera.main.transform;
		mAxialYRotationAngle = 180;
	}

	public void ShowDropTips(SEvent drop, Vector3 dropPos)
	{
		mView.DropTips.gameObject.SetActive (true);
		mView.DropTips.text = (drop == SEvent.GOLD_DROP) ? LTLocalization.Get(928270001) : LTLocalization.Get(928270002);
		mView.DropTips.transform.localPosition = (drop == SEvent.GOLD_DROP) ? mNormalViewGoldLocalPos : mNormalViewVitLocalPos;
        
		gameObject.transform.localScale = Vector3.one * 0.01f;
        // MoveFrom animates from dropPos back to the object's current position.
        iTween.MoveFrom(gameObject, iTween.Hash("position", dropPos, "time", 0.3f, "easetype", iTween.EaseType.linear));
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.linear));
        gameObject.transform.LookAt(mMainCamera);

        mAxialYRotationAngle = DungeonsCamera.Instance.CurrentViewType == DungeonsCamera.ViewType.TiltView ? 135 : 180; 
        transform.transform.eulerAngles = new Vector3(transform.transform.eulerAngles.x, mAxialYRotationAngle, transform.transform.eulerAngles.z);
        mView.DropTips.transform.localEulerAngles = Vector3.up * 180;

        // Invoke finds the method by its name string, so renaming DestoryTips without changing
        // this string stops the tip from being removed.
        Invoke("DestoryTips", 0.95f);
    }

    void DestoryTips()
    {
        gameObject.SetActive(false);
		Destroy(gameObject);
    }
}
