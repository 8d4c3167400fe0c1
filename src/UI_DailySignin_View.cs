/*
 * Holds the references for the daily sign-in screen, including its two grids, the chest views set
 * through SetBoxState, and a progress slider.
 */
using UnityEngine;

public class UI_DailySignin_View : MonoBehaviour 
{
	public GameObject Quit;

	public GameObject BlackBtn;

	public UIGrid FirstRow;

	public UIGrid OtherRow;

	public UISprite ChooseIcon;

	public UITweener CanSignSprit;

	public UILabel PosLabel;

	public UI_DailySignin_ChestBox_View[] ChestBox;

    public UISlider ChestBoxSlider;

    public UILabel WordTitle;

    public UILabel SignNumTitle;

}
