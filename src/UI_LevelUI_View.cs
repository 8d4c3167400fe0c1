using UnityEngine;

/// <summary>
/// Inspector references for one level marker on the world map: name, number, land-form icon, lock,
/// challenge tips, material tips and the exploration and stay progress bars.
/// </summary>
public class UI_LevelUI_View : MonoBehaviour
{
    public UILabel LevelName;
    public UILabel LevelNum;
    public GameObject LandFormIcon;
    public UISprite NewAreaTips;
    public GameObject Locked;
    public GameObject ChallengeTips;
    public GameObject CanChallengeTips;
    public GameObject MaterialTips;
    public UITexture MaterialIcon;
    public UI_LevelUI_Explor_View ExplorProgress;
    public UI_LevelUI_Stay_View StayProgress;
}
