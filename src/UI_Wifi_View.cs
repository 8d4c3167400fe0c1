/*
 * Holds the wifi tip object and the bad and offline signal textures.
 */
using UnityEngine;

public class UI_Wifi_View : MonoBehaviour
{
    public GameObject		            WifiTips;
    public UITexture                    BadSignal;
    public UITexture                    OfflineSignal;
}
