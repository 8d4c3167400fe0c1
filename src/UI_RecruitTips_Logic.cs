/*
 * Shows a popup for a newly obtained hero in one of two layouts: Fragment shows the head-portrait
 * icon with an "x1" count, and IllustratedHandbook shows the full character texture with the
 * hero's description and name. OpenUI fills the view, puts the caller's close delegate on the
 * close button, then starts the _Openning coroutine, which plays a particle effect and staggered
 * scale-in tweens. ClosedUI clears that button handler and hides the object. Textures load through
 * a callback, so they can arrive after the animation has started.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections;

public class UI_RecruitTips_Logic : BaseUIView {
	private UI_RecruitTips_View mView; 

	public enum RecruitType
	{
		Fragment = 0 , IllustratedHandbook ,
	}

	public UI_RecruitTips_Logic() : base(UI_Type.UI_Normal , UI_CacheType.UI_Cache ){}

	public void OpenUI( Hero hero, RecruitType recruitType, UIEventListener.VoidDelegate closeDelegaten ){
		// The view is fetched on every open, and ClosedUI relies on it having been set here.
		mView = gameObject.GetComponent<UI_RecruitTips_View>();
		UIEventListener.Get( mView.CloseBtn ).onClick = closeDelegaten;
		// Without a HeroIcon reference no layout is filled and no opening animation runs, but
		// base.OpenUI is still called.
		if( mView.HeroIcon != null ){
			if( recruitType == RecruitType.Fragment ){
				mView.HeroIcon.transform.parent.gameObject.SetActive( true );
				if( mView.HeroTexture != null ){
					mView.HeroTexture.transform.parent.gameObject.SetActive( false );
				}
				// The texture is applied in a callback that may run after this method returns; a
				// null result leaves the icon's current texture in place.
				AssetsBridge.Instance.AsyncSpawnBunlde<Texture>( GUIBridge.Tex_HeadPortrait, hero.Icon, (tex)=>{
					if( tex != null )
						mView.HeroIcon.mainTexture = tex;
				});
				mView.HeroIcon.color = Color.white;
				if( mView.Count != null ){
					mView.Count.text = "x1";
				}
			}else if(recruitType == RecruitType.IllustratedHandbook ){
				if( mView.HeroIcon != null ){
					mView.HeroIcon.transform.parent.gameObject.SetActive( false );
				}
				// Unlike the Fragment branch, HeroTexture is not null-checked here, so this layout
				// needs it set in the view.
				mView.HeroTexture.transform.parent.gameObject.SetActive( true );

				AssetsBridge.Instance.AsyncSpawnBunlde<Texture>( GUIBridge.Tex_Characters, hero.Icon, (tex)=>{
					if(tex != null)
						mView.HeroTexture.mainTexture = tex;
				});
				mView.HeroTalk.text = hero.Describe;
				// The hero name is inserted into a localized format string.
				mView.Heroname.text = LTLocalization.Get( 920170002, hero.Name );
			}
			StartCoroutine( _Openning( recruitType ) );
		}
		base.OpenUI();
	}

	/// <summary>
	/// Closes at once: delayTime is ignored and 0 is passed to the base. The close handler is
	/// cleared first so it cannot fire after the popup is hidden.
	/// </summary>
	public override void ClosedUI (float delayTime = 1f){
		UIEventListener.Get( mView.CloseBtn ).onClick = null ;
		gameObject.SetActive(false);
		base.ClosedUI( 0f );
	}

	/// <summary>
	/// Timing: the root scales up from zero over 0.5 s, and at 0.6 s the tip pops in from 3x scale
	/// over 0.2 s. The handbook layout then shows the name 0.3 s later, about 0.9 s after the
	/// start.
	/// </summary>
	IEnumerator _Openning( RecruitType recruitType ) {

		if (recruitType == RecruitType.Fragment) {
			var eff = GUIBridge.Instance.CreatEffect ("Fx_ui_hero_fragment", Vector3.zero, Quaternion.identity, mView.HeroIcon.transform);
			if (eff != null) {
				eff.transform.localPosition = Vector3.zero;
				eff.transform.localScale = Vector3.one;
			}
				
			if (mView.Tips != null) {
				mView.Tips.SetActive (false);

				iTween.ScaleFrom (gameObject, iTween.Hash ("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

				yield return new WaitForSeconds (0.6f);
				mView.Tips.SetActive (true);
				iTween.ScaleFrom (mView.Tips, iTween.Hash ("scale", Vector3.one * 3f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
			}
		} else {
			// Clears the atlas of the root sprite, if there is one, only in the handbook layout.
			if (transform.GetComponent<UISprite> ()) {
				transform.GetComponent<UISprite> ().atlas = null;
			}

			var eff = GUIBridge.Instance.CreatEffect ("Fx_ui_shine_glow_out", Vector3.zero, Quaternion.identity, mView.HeroTexture.transform.parent );
			if (eff != null) {
				eff.transform.localPosition = Vector3.zero;
				eff.transform.localScale = Vector3.one;
			}

			// If GetTips is missing, only the glow effect plays and the name label keeps its
			// current visibility.
			if (mView.GetTips != null) {
				mView.GetTips.SetActive (false);
				mView.Heroname.gameObject.SetActive (false);

				iTween.ScaleFrom (gameObject, iTween.Hash ("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));

				yield return new WaitForSeconds (0.6f);
				mView.GetTips.SetActive (true);
				iTween.ScaleFrom (mView.GetTips, iTween.Hash ("scale", Vector3.one * 3f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));

				yield return new WaitForSeconds (0.3f);
				mView.Heroname.gameObject.SetActive (true);
				iTween.ScaleFrom (mView.Heroname.gameObject, iTween.Hash ("scale", Vector3.one * 3f, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
			}

		}
	}
}
