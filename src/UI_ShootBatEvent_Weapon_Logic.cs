/*
 * Drives the weapon in the bat-shooting event. OpenUI wires the shoot button, shows the shot count
 * and readies a bolt. Each Shoot fires that bolt, either as a linear iTween flight for the
 * crossbow or as an animation-and-explosion coroutine for the cannon, then readies the next bolt
 * or switches weapon. Switching swaps the crossbow for a spawned cannon effect or back after a
 * delay, and reports through a stored one-shot callback. OpenUI must run first, because every
 * other method reads mView.
 */
using System.Collections;

using System.Collections.Generic;

using UnityEngine;



public class UI_ShootBatEvent_Weapon_Logic : MonoBehaviour

{

	public enum WeaponType

	{

		Crossbow,

		Cannon,

	}

	

	private UI_ShootBatEvent_Weapon_View mView;

	

	private WeaponType mCurWeapon = WeaponType.Crossbow;

	/// <summary>
	/// Bolt waiting to be fired; it stays null while the cannon is current, because CreateBolt
	/// builds none for it.
	/// </summary>
	private GameObject mCurReadyBolt = null;

	

	private Vector3 mBoltTargetPos;

	

	private Animation mSuperWeaponAnim;

	/// <summary>
	/// Clip name looked up on mSuperWeaponAnim both when firing and when timing the switch back.
	/// </summary>
	private string mSuperWeaponShootAnimation;

	

	/// <summary>
	/// Both callbacks are one-shot: each is set to null right after it is invoked.
	/// </summary>
	private UIEventListener.VoidDelegate mCompleteShootCb;

	private UIEventListener.VoidDelegate mCompleteSwitchWeaponCb;

	

	private GameObject mSuperWeapon;

	

	public void OpenUI(UIEventListener.VoidDelegate shootDelegate, int shootTimes, WeaponType weaponType)

	{

		mView = gameObject.GetComponent<UI_ShootBatEvent_Weapon_View>();

		UIEventListener.Get(mView.ShootBtnListener).onClick = shootDelegate;

		mView.ShootTimes.text = shootTimes.ToString();

		// Both labels get the same count; CreateBolt decides which one is visible.
		mView.SuperShootTimes.text = shootTimes.ToString();

		mCurWeapon = weaponType;

		// 创建子弹

		CreateBolt();

		

		mSuperWeaponShootAnimation = "Fx_ui_canon_fire_a";

	}

	

	public void UpdateRemainTimes(int shootTimes)

	{

		mView.ShootTimes.text = shootTimes.ToString();

		mView.SuperShootTimes.text = shootTimes.ToString();

	}

	

	// 射击，然后返回子弹，以便零件飞过去

	public GameObject Shoot(int remainShootTimes, WeaponType nextWeaponType, UIEventListener.VoidDelegate shootAnimCb)

	{

		// Returns the bolt that was ready before this call, which is null when the cannon fires.
		mView.ShootTimes.text = remainShootTimes.ToString();

		mView.SuperShootTimes.text = remainShootTimes.ToString();

		mCompleteShootCb = shootAnimCb;

		

		// Captured before CreateBolt or SwitchWeaponState replace mCurReadyBolt.
		GameObject bolt = mCurReadyBolt;

		if(mCurWeapon == WeaponType.Cannon)

		{

			// Only this coroutine invokes mCompleteShootCb; the crossbow path stores it without
			// calling it.
			StartCoroutine(_SuperWeaponShoot());

		}

		else

		{

			// 子弹移动

			mBoltTargetPos = bolt.transform.localPosition + bolt.transform.rotation * Vector3.up * 1500f;

			

			Hashtable movehash = new Hashtable();	//设置运动参数

			// Target is the start plus 1500 units along the bolt's up direction. For example,
			// local (0,-400,0) with no rotation gives (0,1100,0), reached in one second.
			movehash.Add("position", mBoltTargetPos);

			movehash.Add("islocal", true);

			movehash.Add("time", 1f);

			movehash.Add("easetype", iTween.EaseType.linear);

			iTween.MoveTo(bolt, movehash);	//参数设置完毕，启动动画

		}

		

		// With no shots left nothing new is readied, and mCurReadyBolt still points at the fired
		// bolt.
		if(remainShootTimes != 0)

		{

			if(nextWeaponType != mCurWeapon)

			{

				// Cleared first so SwitchWeaponState does not deactivate and destroy the bolt that
				// is still in flight.
				mCurReadyBolt = null;

				SwitchWeaponState(nextWeaponType, null);

			}

			else

			{

				CreateBolt();

			}

		}

		return bolt;

	}

	

	private IEnumerator _SuperWeaponShoot()

	{

		// Without the cannon animation the explosion appears at once; otherwise it waits half the
		// clip, e.g. 0.4 s for a 0.8 s clip.
		if(mSuperWeaponAnim != null && mSuperWeaponAnim[mSuperWeaponShootAnimation] != null)

		{

			mSuperWeaponAnim.Stop();

			mSuperWeaponAnim.Play(mSuperWeaponShootAnimation);

			yield return new WaitForSeconds(mSuperWeaponAnim[mSuperWeaponShootAnimation].length * 0.5f);

		}

		GameObject explosion = GUIBridge.Instance.CreatEffect("Fx_ui_shoot_ex");

		if(explosion != null)

		{

			explosion.transform.parent = this.transform;

			explosion.transform.localScale = Vector3.one;

			// Placed 300 units above this object; it is destroyed three seconds after the 0.1 s
			// wait.
			explosion.transform.localPosition = new Vector3(0, 300, 0);

			yield return new WaitForSeconds(0.1f);

			Destroy(explosion,3.0f);

			explosion = null;

		}

		if(mCompleteShootCb != null)

		{

			mCompleteShootCb(null);

			mCompleteShootCb = null;

		}

	}

	

	public GameObject CreateBolt()

	{

		GameObject bolt = null;

		// The crossbow clones the template under the same parent and position. The cannon only
		// swaps which count label shows and returns null.
		if(mCurWeapon == WeaponType.Crossbow)

		{

			mView.ShootTimes.gameObject.SetActive(true);

			mView.SuperShootTimes.gameObject.SetActive(false);

			bolt = Instantiate(mView.BoltTemplate.gameObject) as GameObject;

			bolt.transform.parent = mView.BoltTemplate.transform.parent;

			bolt.transform.localPosition = mView.BoltTemplate.transform.localPosition;

			bolt.transform.localScale = Vector3.one;

			bolt.SetActive(true);

		}

		else if(mCurWeapon == WeaponType.Cannon)

		{

			mView.ShootTimes.gameObject.SetActive(false);

			mView.SuperShootTimes.gameObject.SetActive(true);

		}

		

		mCurReadyBolt = bolt;

		return bolt;

	}

	

	public void SwitchWeaponState(WeaponType weaponType, UIEventListener.VoidDelegate completeSwitchCb)

	{

		mCompleteSwitchWeaponCb = completeSwitchCb;

		// The ready bolt is always discarded, but it is recreated only when the weapon type
		// actually changes.
		if(mCurReadyBolt != null)

		{

			mCurReadyBolt.SetActive(false);

			Destroy(mCurReadyBolt);

			mCurReadyBolt = null;

		}

		

		// The stored callback fires only from the switch coroutines, so it runs only on a real
		// change.
		if(weaponType != mCurWeapon)

		{

			mCurWeapon = weaponType;

			if(mCurWeapon == WeaponType.Cannon)

			{

				StartCoroutine(_BecomeSuperWeapon());

			}

			else

			{

				// Falls back to 0.5 s without a cannon animation; a 1.2 s fire clip gives 0.6 s.
				float delayTime = 0.5f;

				if(mSuperWeaponAnim != null && mSuperWeaponAnim[mSuperWeaponShootAnimation] != null)

				{

					delayTime = mSuperWeaponAnim[mSuperWeaponShootAnimation].length * 0.5f;

				}

				StartCoroutine(_BecomeNormalWeapon(delayTime));

			}

			// Runs immediately under the new type, so the labels and bolt change before the visual
			// swap finishes.
			CreateBolt();

		}

	}

	

	private IEnumerator _BecomeSuperWeapon(float delay = 0f)

	{

		yield return new WaitForSeconds(delay);

		GameObject changeEffect = GUIBridge.Instance.CreatEffect("Fx_ui_shoot_flash");

		if(changeEffect != null)

		{

			changeEffect.transform.parent = mView.Crossbow.transform;

			changeEffect.transform.localScale = Vector3.one;

			changeEffect.transform.localPosition = Vector3.zero;

			// Parented to the crossbow to take its position, then moved to the crossbow's parent
			// so that hiding the crossbow leaves the flash visible.
			changeEffect.transform.parent = mView.Crossbow.transform.parent;

			yield return new WaitForSeconds(0.15f);

			Destroy(changeEffect,3.0f);

			changeEffect = null;

		}

		mView.Crossbow.SetActive(false);

		mSuperWeapon = GUIBridge.Instance.CreatEffect("Fx_ui_canon_fire");

		if(mSuperWeapon != null)

		{

			mSuperWeapon.transform.parent = mView.Crossbow.transform.parent;

			mSuperWeapon.transform.localScale = Vector3.one;

			mSuperWeapon.transform.localPosition = mView.Crossbow.transform.localPosition;

			mSuperWeapon.transform.parent = mView.Crossbow.transform.parent;

			

			mSuperWeaponAnim = mSuperWeapon.GetComponent<Animation>();

			if(mSuperWeaponAnim != null)

			{

				// The clip then plays only when _SuperWeaponShoot calls Play.
				mSuperWeaponAnim.playAutomatically = false;

			}

		}

		

		yield return new WaitForSeconds(0.5f);

		// The callback fires 0.5 s after the cannon appears.
		if(mCompleteSwitchWeaponCb != null)

		{

			mCompleteSwitchWeaponCb(null);

			mCompleteSwitchWeaponCb = null;

		}

	}

	

	private IEnumerator _BecomeNormalWeapon(float delay = 0f)

	{

		yield return new WaitForSeconds(delay);

		if(mSuperWeapon != null)

		{

			mSuperWeapon.SetActive(false);

			Destroy(mSuperWeapon);

			mSuperWeapon = null;

			// Dropping the Animation makes firing and switch timing fall back to their
			// no-animation paths.
			mSuperWeaponAnim = null;

		}

		mView.Crossbow.SetActive(true);

		yield return new WaitForSeconds(0.5f);

		if(mCompleteSwitchWeaponCb != null)

		{

			mCompleteSwitchWeaponCb(null);

			mCompleteSwitchWeaponCb = null;

		}

	}

	

	public void ActiveShootBtn()

	{

		Collider btnCollider = mView.ShootBtnListener.GetComponent<Collider>();

		// Nothing in this class disables the collider; this only turns it back on.
		btnCollider.enabled = true;

	}

	

	public void ClearBolt()

	{

		if(mCurReadyBolt != null)

		{

			mCurReadyBolt.SetActive(false);

			Destroy(mCurReadyBolt);

		}

		mCurReadyBolt = null;

	}

	

	public void OnDestroy()

	{

		if(mView != null)

		{

			mView = null;

		}

		if(mCurReadyBolt != null)

		{

			Destroy(mCurReadyBolt);

			mCurReadyBolt = null;

		}

		if(mSuperWeaponAnim != null)

		{

			// Destroys the Animation component before the cannon object itself.
			Destroy(mSuperWeaponAnim);

			mSuperWeaponAnim = null;

		}

		if(mSuperWeapon != null)

		{

			Destroy(mSuperWeapon);

			mSuperWeapon = null;

		}

		if(mCompleteShootCb != null)

		{

			mCompleteShootCb = null;

		}

		if(mCompleteSwitchWeaponCb != null)

		{

			mCompleteSwitchWeaponCb = null;

		}

	}

}
