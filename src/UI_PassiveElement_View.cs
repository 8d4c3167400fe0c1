using UnityEngine;

/// <summary>
/// Inspector references for one passive skill slot: icon, name and the lock text.
/// </summary>
public class UI_PassiveElement_View : MonoBehaviour
{
    public UITexture Icon;
    public UILabel Name;
    public UILabel Lock;
}
