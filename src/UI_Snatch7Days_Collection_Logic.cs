/*
 * Shows one mushroom icon in a collection slot: Init caches the view, maps the mushroom colour to
 * a sprite name and applies the active state, and UpdateIconState later shows or hides the icon by
 * itself.
 */
using UnityEngine;

public class UI_Snatch7Days_Collection_Logic : MonoBehaviour {
	
	private UI_Snatch7Days_Collection_View mView;
	
	private MushroomType mType;
	
	private ActiveState mActiveState;
	
	private string mPurpleMushroomIcon = "duobao-mogu5";
	
	private string mGreenMushroomIcon = "duobao-mogu4";
	
	private string mRedMushroomIcon = "duobao-mogu3";
	
	private string mYellowMushroomIcon = "duobao-mogu2";
	
	private string mBlueMushroomIcon = "duobao-mogu1";
	
	public enum MushroomType
	{
		None,
		Purple,
		Green,
		Red,
		Yellow,
		Blue
	}
	
	public enum ActiveState
	{
		Unactived,
		Actived
	}
	
	/// <summary>
	/// Must run before UpdateIconState and Type are relied on, since the view is cached only here.
	/// </summary>
	public void Init(MushroomType mushroomType, ActiveState activeState)
	{
		mView = gameObject.GetComponent<UI_Snatch7Days_Collection_View>();
		
		mType = mushroomType;
		
		mActiveState = activeState;
		
		switch(mType)
		{
		// None and any undefined value both clear the sprite name.
		case MushroomType.None:
			mView.MushroomIcon.spriteName = null;
			break;
		case MushroomType.Purple:
			mView.MushroomIcon.spriteName = mPurpleMushroomIcon;
			break;
		case MushroomType.Green:
			mView.MushroomIcon.spriteName = mGreenMushroomIcon;
			break;
		case MushroomType.Red:
			mView.MushroomIcon.spriteName = mRedMushroomIcon;
			break;
		case MushroomType.Yellow:
			mView.MushroomIcon.spriteName = mYellowMushroomIcon;
			break;
		case MushroomType.Blue:
			mView.MushroomIcon.spriteName = mBlueMushroomIcon;
			break;
		default:
			mView.MushroomIcon.spriteName = null;
			break;
		}
		
		UpdateIconState(mActiveState);
	}
	
	/// <summary>
	/// Only shows or hides the icon; mActiveState keeps the value given to Init.
	/// </summary>
	public void UpdateIconState(ActiveState activeState)
	{
		if(activeState == ActiveState.Actived)
			mView.MushroomIcon.gameObject.SetActive(true);	

		else
			mView.MushroomIcon.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The type passed to the last Init call, or None before any call.
	/// </summary>
	public MushroomType Type
	{
		get
		{
			return mType;
		}
	}
}
