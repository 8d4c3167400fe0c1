using System;
using UnityEngine;

/// <summary>
/// Object that follows the mouse.
/// </summary>
public class UI_Curse : MonoBehaviour
{
	public Camera   uiCamera;
    [HideInInspector]
    public GameObject Curseobj;
    [HideInInspector]
    public GameObject Lastobj;
    private Transform mTrans;
    public bool isTips = false;

	void Awake () {
        mTrans = transform;
        Curseobj = null;
        Lastobj = null;
		if( uiCamera == null )
		{
			// Without an assigned camera, the camera that draws this object's layer is looked up.
			uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		}
	}

	/// <summary>
	/// Have the object follow the mouse.
	/// </summary>

	void Update ()
	{
        if (isTips == true)
        {
            return;
        }

        Vector3 pos = Input.mousePosition;

		if( uiCamera != null ) {
			// Since the screen can be of different than expected size, we want to convert
			// mouse coordinates to view space, then convert that to world position.
			pos.x = Mathf.Clamp01(pos.x / Screen.width);
			pos.y = Mathf.Clamp01(pos.y / Screen.height);
			mTrans.position = uiCamera.ViewportToWorldPoint(pos);
			
			// For pixel-perfect results, round all values
			if (uiCamera.orthographic)
			{
				// Rounding is done in local space after the world move, so the icon lands on whole
				// pixels.
				Vector3 lp = mTrans.localPosition;
				lp.x = Mathf.Round(lp.x);
				lp.y = Mathf.Round(lp.y);
				lp.z = 0f;
				mTrans.localPosition = lp;
			}
			
		}
		else
		{
			// For pixel-perfect results, round all values
			pos.x -= Screen.width * 0.5f;
			pos.y -= Screen.height * 0.5f;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			pos.z = 0f;
			mTrans.localPosition = pos;
		}
	}

    public void Set(GameObject obj)
    {
        if (obj != null)
        {
            // Picking the same object again, matched by name, toggles the icon off.
            if (Curseobj != null && Curseobj.name == obj.name)
            {
                Set(null);
                return;
            }

            // Children are matched to objects by name, so child names must equal the names of the
            // source objects.
            for (int i = 0; i < transform.childCount; ++i)
            {
                if (obj.name == transform.GetChild(i).name)
                {
                    transform.GetChild(i).gameObject.SetActive(true);

                    Curseobj = transform.GetChild(i).gameObject;
                }
                else
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            Curseobj = null;
        }
    }
    public void Revert(GameObject obj)
    {
        // Only clears the icon when obj is the one currently shown, and then resets its click
        // state.
        if (Curseobj != null && Curseobj.name == obj.name)
        {
            Set(null);
            obj.GetComponent<UI_HeroDestiny_Element>().Type = UI_HeroDestiny_Element.ClickType.None;
            obj.GetComponent<UI_HeroDestiny_Element>().OnTypeChanged = true;
        }
    }
}
