/*
 * Holds a function button, its title label, and arrays of icon and lock sprites.
 */
using UnityEngine;

public class UI_HeroDetail_FunctionBtn_View : MonoBehaviour
{
    public GameObject Btn;
    public UILabel Title;
    public UISprite[] Icon;
    public UISprite[] LockIcon;
}
