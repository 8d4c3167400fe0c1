/*
 * Styles one chapter entry: the current chapter gets an NGUI color tag before its name and white
 * backgrounds, any other chapter a fixed tint.
 */
using UnityEngine;

public class UI_ChooseMap_Chapter_View : MonoBehaviour
{

	public UILabel Label;

	public UISprite[] Bg;

	/// <summary>
	/// Bg needs at least two sprites, since both the first and second are recolored.
	/// </summary>
	public void SetVelue(string name,bool isNowChapter)
	{
        Label.text = isNowChapter ? "[FEE481]" + name : name;
        Bg[0].color = isNowChapter ? Color.white : new Color(0.74509805f, 0.50980395f, 0.39215687f);
        Bg[1].color = isNowChapter ? Color.white : new Color(0.74509805f, 0.50980395f, 0.39215687f);
	}
}
