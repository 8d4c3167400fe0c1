/*
 * Holds the chapter bot team widgets: profession type icons, hero grid, fight point labels and
 * confirm button.
 */
using UnityEngine;

public class UI_ChangeTeam_ChapterBot_View : MonoBehaviour
{
    public UISprite[] ProfessionListType;

    public UIGrid HeroParent;

    public UILabel FightPointRequest;

    public UILabel FightPointNum;

    public GameObject SureDeployButton;

    public GameObject mChangeTeam;
}
