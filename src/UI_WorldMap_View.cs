using UnityEngine;

/// <summary>
/// Inspector references shared by the world-map entry dialogs (main, multi, rake, boss and
/// challenge levels): title, team slots, fight points, relic slots and the buttons.
/// </summary>
public class UI_WorldMap_View : MonoBehaviour
{
    public UILabel Title;
    public UILabel TitleLv;
    public GameObject QuitBtn;
    public GameObject EnterBtn;
    public GameObject ChooseTeamBtn;
    public GameObject ChooseHeirloomBtn;
    public Transform HeroParent;
    public Transform HeirloomsParent;
    public UILabel MyFightPoint;
    public UILabel EnenmyFightPoint;
}
