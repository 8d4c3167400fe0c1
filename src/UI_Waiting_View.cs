/*
 * Holds the bar sprite and tips label of a waiting indicator.
 */
using UnityEngine;
using Assets.Scripts.Common.Descriptor;
using Assets.Scripts.GUIScript.Controller;
using Assets.Scripts.Model;

public class UI_Waiting_View : MonoBehaviour
{
    public UISprite     WaitingBar;
    public UILabel      WaitingTips;
}
