using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class BaseUIWidget : MonoBehaviour 
{
	/// <summary>
	/// Resets the scale and position after reparenting, so the widget sits at the parent's origin
	/// at scale 1.
	/// </summary>
	public void SetWidgetParent(Transform parent)
	{
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
    }
}
