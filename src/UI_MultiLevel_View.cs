using UnityEngine;

/// <summary>
/// Multi-team level panel built on the shared world-map view: description, drop icons and the
/// vigor cost.
/// </summary>
public class UI_MultiLevel_View : UI_WorldMap_View
{
    public UILabel Describtion;
    public UITexture[] DropIocns;
    public UILabel VigorNum;
}
