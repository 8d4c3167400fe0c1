/*
 * Holds inspector-assigned references to two sliders and a label so other scripts can update them;
 * it has no behavior.
 */
using WelbeDex;
using WelbeDex.Classes;
using WelbeDex.Classes.Condition;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.Utils.ExpressionUtils;
using UnityEngine;

public class GoblinTopSlider_View : MonoBehaviour
{
    public UISlider HpSlider;
    public UILabel ChangeHpLabel;
    public UISlider CountDownSlider;
}
