/*
 * Holds references for the heirloom change screen. The heirloom list is paged and built from the
 * page and dot templates. There is also a confirm button and objects for the equipped and empty
 * states.
 */
using UnityEngine;

public class UI_ChangeHeirloom_View : MonoBehaviour
{

    public GameObject             QuitButton;        //退出

    public GameObject             HeirloomParent;    //秘物列表

    public GameObject             PageTemplate;      //页面模式

    public GameObject             DotParent;         //页面原点父物体 
    public GameObject             DotTemplate;       //页面原点模式

    public GameObject             SureBtn;           //确认按钮

    public GameObject             FightHeirlooms;
    public GameObject             NullHeirlooms;
}
