/*
 * Holds one guide task row: a tips object, description and reward labels, and a background sprite.
 */
using UnityEngine;

public class UI_NewGuidTask_Task_View : MonoBehaviour {

    public GameObject Tips;

    public UILabel TaskDesc;

    public UILabel TaskReward;

    public UISprite TaskBg;
}
