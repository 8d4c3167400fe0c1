/*
 * References to a UISlider and two labels; no behaviour here.
 */
using UnityEngine;

public class UI_LevelUI_Explor_View : MonoBehaviour
{ 
    public UISlider ExploreSlider;
    public UILabel ExploreName;
    public UILabel ExploreLevel;
}
