/*
 * Holds the fight team panel widgets, including fight point labels and the hero hp bar view.
 */
using UnityEngine;

public class UI_ChangeTeam_Fight_View : MonoBehaviour
{
    public GameObject SureDeploy;

    public UILabel FightPoint;

    public UILabel PVPLVNum;

    public UILabel RecommendFight;

    public GameObject HeroParent;

    public GameObject mChangeTeam;

    public UI_ChangeTeam_HeroHp_View FightHeroHp;
}
