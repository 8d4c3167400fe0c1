/*
 * Serialized references only: labels, two textures, GameObject arrays in Badges, Arrow and
 * IdleBtns, four Transform parents, and a page template with a UIScrollView; the class has no
 * methods.
 */
using UnityEngine;
public class UI_HeroQueue_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public UILabel Title;
    public UILabel HeroCount;
    public UILabel HeroAddHPTime;

    public UITexture Hui_Di;
    public UITexture Bai_Di;
    public GameObject Warrior_Tag;
    public GameObject Warrior_Xian;
    public GameObject[] Badges;

    public Transform SorterParent;
    public Transform BuildingParent;
    public Transform HeroParent;
    public Transform IdleParent;

    public GameObject PageTemple;
    public UIScrollView ScrollView;
    public GameObject Dot;
    public GameObject[] Arrow;
	public GameObject[] IdleBtns;
    public GameObject sureChooseBtn;
    public UILabel sureChooseName;
    public GameObject closeChooseBtn;
    
}
