/*
 * Extends the world map view with enemy, special and drop parents and with vigor and remaining
 * count labels.
 */
using UnityEngine;
using WelbeDex.Classes.UI;

public class UI_ChanllengeLevel_View : UI_WorldMap_View
{
    public Transform EnenmyParent;

    public UIGrid SpecialParent;
    public GameObject NoSpecial;

    public UILabel VigorNum;

    public GameObject NotVigor;

    public UILabel ResiduCount;
    public Transform DropParent;
}
