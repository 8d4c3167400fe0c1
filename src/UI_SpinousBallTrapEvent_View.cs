using UnityEngine;

/// <summary>
/// Holds the spiked-ball trap QTE's references: the root UI, success and fail tips, the hand and
/// slide hints, the operation board and the drop tip.
/// </summary>
public class UI_SpinousBallTrapEvent_View : MonoBehaviour
{
    public GameObject SpinousBallTrapUI;
    public UITexture SpinousBallTrapQTESucessTips;
    public UITexture SpinousBallTrapQTEFailTips;
    public UITexture SpinousBallTrapQTEHandIcon;
    public UITexture SpinousBallTrapQTESlideMoveTips;
    public GameObject SpinousBallTrapQTEOperationBoard;
    public UITexture SpinousBallTrapQTEDropTipsIcon;
}
