/*
 * Reparents a widget and resets its local scale and position, which places it at the new parent's
 * origin at unit scale.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize6;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Torchlights;

public class BaseUIWidget : MonoBehaviour 
{
	public void SetWidgetParent(Transform parent)
	{
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
    }
}
