using UnityEngine;
using Device;

public class UI_GVGMap_View : MonoBehaviour
{
    public GameObject Quit;

    public UIScrollView MapPanel;

    public UITweener MyIcon;

    /// <summary>
    /// Plot template cloned into PlotParent for each map cell.
    /// </summary>
    public UI_GVGMap_Plot_View PlotTemp;
    public UIGrid PlotParent;

}
