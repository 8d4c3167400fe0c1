/*
 * Controls one bat target in a shooting event. InitBat records the bat type, finds the body node
 * and the animated sprite, starts the fly or run loop and plays the flap sound. Die stops the
 * bat's tweens, pops it up and enlarges it, and iTween's completion callback then runs AfterHit. A
 * GoldBat shrinks and flies along a random curved path to the weapon, then fires the stored
 * super-weapon delegate once. Every other type plays its die animation and falls before destroying
 * itself.
 */
using UnityEngine;
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_ShootBatEvent_Bat : MonoBehaviour {
	public enum BatFlyDirection :int{
		Left = 0,
		Right,
	}

	/// <summary>
	/// Only FlyMushroom and GoldBat are handled specially: FlyMushroom changes the loop animation,
	/// and GoldBat changes the death path.
	/// </summary>
	public enum BatType {
		NormalBat = 0,
		RedBat,
		GoldBat,
		BlueBat,
		FlyMushroom,
	}

	public GameObject Bat;
	public GameObject CenterBody;
	public TSprite tSprite;

	private BatType mBatType;
	private GameObject mBecomeLightEffec;
	private UIEventListener.VoidDelegate mActiveSuperWeaponDelegate;

	public BatType CurBatType{
		get{ return mBatType; }
	}

	public void InitBat( BatType batType ){
		mBatType = batType;

		Bat = gameObject;
		// Assumes a fixed hierarchy: the first child's second child's first child is the body that
		// hit effects attach to. A prefab with fewer children throws here.
		CenterBody = Bat.transform.GetChild(0).GetChild(1).GetChild(0).gameObject;

		tSprite = Bat.transform.GetComponentInChildren< TSprite >();
		if( tSprite != null ){
			if( batType == BatType.FlyMushroom ){
				tSprite.AnimationPlay("run_fly", true );
			}else{
				tSprite.AnimationPlay(Hero.AnimationName.running, true );
			}

			// Layer 5 is Unity's default UI layer.
			tSprite.SetLayer(5);
		}
		SoundBridge.Instance.PlayAudioClip( SoundBridge.Sound_Dungeons , "D_batfly" , false , 1 );
	}

	/// <summary>
	/// InitBat must run first: Bat, CenterBody and tSprite are set there and used here without
	/// checks.
	/// </summary>
	public void Die( Transform weapon ,UIEventListener.VoidDelegate activeSuperWeaponDelegate){
		mActiveSuperWeaponDelegate = activeSuperWeaponDelegate;

		UtilPlaySound sound = Bat.GetComponent<UtilPlaySound>();
		if( sound != null ){
			sound.Play();
		}

		var eff = GUIBridge.Instance.CreatEffect("Fx_ui_hit_ring02");
		if( eff != null ){
			eff.transform.parent = CenterBody.transform;
			eff.transform.localScale = Vector3.one;
			eff.transform.localPosition = Vector3.zero;
			// The hit ring is destroyed after 2 seconds, whatever happens to the bat.
			Destroy( eff , 2 );
		}

		// Stopping the current tweens first keeps any earlier tween from running against the death
		// scale and move.
		iTween.Stop( Bat );

		Hashtable args = new Hashtable();
		// iTween calls AfterHit by name on this object after 0.3 s, passing weapon as its
		// argument.
		args.Add("scale" , Vector3.one * 120f );
		args.Add("time" , 0.3f );
		args.Add("easetype" , iTween.EaseType.easeOutQuad );
		args.Add("oncomplete" , "AfterHit" );
		args.Add("oncompletetarget" , gameObject );
		args.Add("oncompleteparams" , weapon );
		iTween.ScaleTo( gameObject , args );

		Hashtable args2 = new Hashtable();
		// Rises 50 local units over the same 0.3 s as the scale-up.
		args2.Add("position" , Bat.transform.localPosition + Vector3.up * 50 );
		args2.Add("time" , 0.3f );
		args2.Add("islocal" , true );
		args2.Add("easetype" , iTween.EaseType.easeOutQuad );
		iTween.MoveTo( Bat , args2 );

		tSprite.AnimationPlay(Hero.AnimationName.dizzy, true );
	}

	/// <summary>
	/// The path mixes the weapon's and the bat's localPosition, which only line up when both share
	/// a parent space.
	/// </summary>
	private void AfterHit( Transform weapon ){
		if( mBatType == BatType.GoldBat ){
			mBecomeLightEffec = GUIBridge.Instance.CreatEffect("Fx_ui_shoot_trail" );
			if( mBecomeLightEffec != null ){
				mBecomeLightEffec.SetActive(false);
				mBecomeLightEffec.transform.parent = transform;
				mBecomeLightEffec.transform.localPosition = Vector3.zero;
				mBecomeLightEffec.transform.localScale = Vector3.one;
				mBecomeLightEffec.SetActive(true);

				Hashtable args3 = new Hashtable();
				args3.Add("scale" , Vector3.one * 0.1f );
				args3.Add("time" , 0.2f );
				args3.Add("easetype" , iTween.EaseType.easeOutQuad );
				iTween.ScaleTo( gameObject , args3 );

				Vector3[] point = new Vector3[4];

				Vector3 midPoint = ( weapon.localPosition + transform.localPosition ) / 2;

				// randomDir is one sixth of the vertical gap. The two control points sit at y =
				// +randomDir and -randomDir, with x jittered up to 200 either side of the
				// midpoint. Example: bat y 300 and weapon y -300 give randomDir 100, so the
				// control points are at y 100 and -100.
				float randomDir = ( transform.localPosition.y - weapon.localPosition.y ) / 6;

				point[0] = transform.localPosition;
				point[3] = weapon.localPosition;

				point[1] = ( midPoint.x + UnityEngine.Random.Range( -200f , 200f ) ) * Vector3.right + randomDir * Vector3.up;
				point[2] = ( midPoint.x + UnityEngine.Random.Range( -200f , 200f ) ) * Vector3.right - randomDir * Vector3.up;

				Hashtable ht = new Hashtable(); 
				ht.Add("path" , point ); 
				ht.Add("time" , 0.5f ); 
				ht.Add("movetopath" , false );
				ht.Add("islocal" , true );
				ht.Add( "easetype" , iTween.EaseType.easeOutQuad );
				ht.Add("oncomplete" , "ActiveSuperWeapon" );
				ht.Add("oncompletetarget" , gameObject );
				iTween.MoveTo(gameObject , ht );
			}
		}else{
			// Non-gold bats shrink back to scale 1 after a 0.6 s delay while falling 1500 units
			// over 1.2 s, then SelfDestroy runs.
			Animator anim = gameObject.GetComponentInChildren<Animator>();
			if( anim != null ){
				anim.Play( "die" );
			}

			Hashtable args4 = new Hashtable();
			args4.Add("scale" , Vector3.one );
			args4.Add("delay" , 0.6f );
			args4.Add("time" , 0.3f );
			args4.Add("easetype" , iTween.EaseType.easeOutQuad );
			iTween.ScaleTo( gameObject , args4 );

			Hashtable ht = new Hashtable(); 
			ht.Add("position" , Bat.transform.localPosition + Vector3.down * 1500 ); 
			ht.Add("time" , 1.2f ); 
			ht.Add("movetopath" , false );
			ht.Add("islocal" , true );
			ht.Add( "easetype" , iTween.EaseType.easeOutQuad );
			ht.Add("oncomplete" , "SelfDestroy" );
			ht.Add("oncompletetarget" , gameObject );
			iTween.MoveTo(Bat , ht );
		}
	}

	private void ActiveSuperWeapon() {
		// The delegate is cleared after the call so it fires at most once; it is called with a
		// null GameObject.
		if (mActiveSuperWeaponDelegate != null) {
			mActiveSuperWeaponDelegate(null);
			mActiveSuperWeaponDelegate = null;
		}

		SelfDestroy();
	}

	private void SelfDestroy(){
		gameObject.SetActive( false );
		Destroy( gameObject );
	}
}
