/*
 * Shows one comment row with its author, its text and a like count, and flips the like sprite
 * between "zan1" and "zan2" while adding or removing one like; rows by the local player get a
 * green name.
 */
using UnityEngine;

public class UI_Evaluate_Element : MonoBehaviour {

	public UILabel Name;
	public UILabel Talk;
	public UILabel Num;
	public UISprite ClickSprite;

	public void OnClickSprite() {
		if(ClickSprite.spriteName != "zan2") {
			ClickSprite.spriteName = "zan2";
			// The count text must be an integer, or int.Parse throws; the pop-in scale animation
			// plays only when a like is added.
			Num.text = (int.Parse(Num.text) + 1) + string.Empty;
			iTween.ScaleFrom(ClickSprite.gameObject, Vector3.one * 3f, 0.5f);
		} else {
			ClickSprite.spriteName = "zan1";
			Num.text = (int.Parse(Num.text) - 1) + string.Empty;
		}
	}

	public void SetValue(string name, string talk, string num, bool beClicked = false) {
		Name.text = name;
		Talk.text = talk;
		Num.text = num;
		ClickSprite.spriteName = beClicked ? "zan2" : "zan1";
		// The name is colored only when it matches the local player's name; other names keep their
		// existing color.
		if(name == PlayerPrefsBridge.Instance.PlayerName) {
			Name.color = new Color(0.68f, 0.84f, 0.14f, 1f);
		}
	}
}
