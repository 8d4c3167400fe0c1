/*
 * Holds the references for a number pop-up: five coloured labels, sprites for the sign and the
 * digits, an effect object, the Temple object and its panel.
 */
using UnityEngine;

public class UI_PopNum_View : MonoBehaviour {

	 public UILabel PurpleLabel;
	 public UILabel GreenLabel;
	 public UILabel YellowLabel;
	 public UILabel BlueLabel;
	 public UILabel RedLabel;
	 public GameObject SpecialEff;

	 public UISprite Sign;
	 public UISprite LeftSprite;
	 public UISprite RightSprite;
	 public UISprite FirstNum;

	 public GameObject Temple;
	 public GameObject Numpanel;
	 public GameObject IncrIcon;  //上升下降的符号

}
