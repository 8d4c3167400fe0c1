/*
 * Drives a hero's world-space HP bar and its row of buff icons. UpdateValues sets a target ratio
 * and starts a first stage that moves one bar to it: the slider on a loss, the AnimationSprite
 * fill on a gain. Once that stage ends and 0.2 s pass, a slower second stage pulls the other bar
 * to match, so a trailing band shows the change. Update spreads its work by frameCount modulo 3,
 * so animation, danger colouring and turning the buff labels toward the camera each run on one
 * frame in three. InitHP must run first, since it fetches the view that Update and the HP methods
 * use.
 */
using UnityEngine;
using System.Collections.Generic;

public class HPSlider_Logic : MonoBehaviour 
{
	/// <summary>
	/// One entry in the buff display queue. Its effect type is the key for duplicates and also the
	/// icon sprite name, and round is the remaining round count shown beside the icon.
	/// </summary>
	public class BuffInfo
	{
		public WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect sType;

		public int round;

		public BuffInfo(WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect bType, int bRound)
		{
			sType = bType;
			round = bRound;
		}
	}

	private enum FirstAnimationType
	{
		None = 0,
		AddHp = 1,
		DecreaseHp = 2,
	}

	private enum SecondAnimationType
	{
		None = 0,
		AddHp = 1,
		DecreaseHp = 2,
	}

	/// <summary>
	/// Fetched in InitHP, not Awake. Until InitHP runs, Update returns early and UpdateBuff skips
	/// the icons.
	/// </summary>
	private HPSlider_View mView;
	
	/// <summary>
	/// Slider ratio below which the bar turns red and the low-HP tip is shown.
	/// </summary>
	public const float DangerHpRatio = 0.3f;

	private FirstAnimationType mFirstAnimType;
	private SecondAnimationType mSecondAnimType;

	/// <summary>
	/// mCurHp is the last HP clamped to [0, MaxHp], and mCurrentValue is that HP as a 0 to 1 ratio,
	/// which is the first stage's target.
	/// </summary>
	private int mCurHp;
	private float mCurrentValue;

	/// <summary>
	/// Set when a first stage ends. Once mTimer reaches mSwitchStateTime, the matching second stage
	/// starts and the flag is cleared.
	/// </summary>
	bool mSwitchReduceHpState;
	bool mSwitchAddHpState;

	private float mTimer = 0.0f;            //计时器
	private float mSwitchStateTime = 0.0f;    //状态切换时间

	private List<BuffInfo> mBuffQueue = new List<BuffInfo>();

	void Awake()
	{
	    // Pause of 0.2 s between the end of the first stage and the start of the second.
	    mSwitchStateTime = 0.2f;
	    mTimer = 0.0f;
	    mSwitchReduceHpState = false;
		mSwitchAddHpState = false;
    }

    void Update() 
	{
		if(mView == null)
		{
			return;
		}
		// The timer advances on every frame, although the animation branch runs on only one frame
		// in three, so the delay is measured in real time.
		mTimer = mTimer + Time.deltaTime;

		// Each branch steps by one frame's deltaTime. At 60 fps that is about 0.0167 over 20 ticks
		// a second, so the first stage moves roughly 0.33 of the bar per second.
		if(Time.frameCount % 3 == 2)
		{
			if(mFirstAnimType == FirstAnimationType.AddHp)
            {
				mView.AnimationSprite.fillAmount += Time.deltaTime;
				if(mView.AnimationSprite.fillAmount >= mCurrentValue)
				{
					mFirstAnimType = FirstAnimationType.None;
					// Snaps to exactly the target, because the last step can overshoot it.
					mView.AnimationSprite.fillAmount = mCurrentValue;
					// Restarts the delay and arms the gain second stage, which then raises the
					// slider up to the fill.
					mTimer = 0.0f;
					mSwitchReduceHpState = false;
					mSwitchAddHpState = true;
				}
            }
			else if(mFirstAnimType == FirstAnimationType.DecreaseHp)
			{
				mView.HPSliders.value -= Time.deltaTime;
				if(mView.HPSliders.value <= mCurrentValue)
				{
					mFirstAnimType = FirstAnimationType.None;
					mView.HPSliders.value = mCurrentValue;
					mTimer = 0.0f;
					mSwitchReduceHpState = true;
					mSwitchAddHpState = false;
				}
			}

			if(mSwitchAddHpState && mTimer >= mSwitchStateTime)
			{
				mSecondAnimType = SecondAnimationType.AddHp;
				mSwitchAddHpState = false;
			}
			else if(mSwitchReduceHpState && mTimer >= mSwitchStateTime)
			{
				mSecondAnimType = SecondAnimationType.DecreaseHp;
				mSwitchReduceHpState = false;
			}

			if(mSecondAnimType != SecondAnimationType.None)
			{
				PlayHpSliderAnim();
			}
		}
		else if(Time.frameCount % 3 == 1)
		{
		    // The danger colour is refreshed only while a stage is moving the bar. When the bar is
		    // idle at zero HP, only the tip is hidden.
		    if(mFirstAnimType != FirstAnimationType.None || mSecondAnimType != SecondAnimationType.None)
			{
			    CheckDangerousState();
			}
			else if(mCurHp <= 0)
			{
				mView.LackHpTips.gameObject.SetActive(false);
			}
		}
		else 
		{
			UpdateBuffPosition();
		}
    }

	public void InitHP(Controller heroController)
	{
		mView = gameObject.GetComponent<HPSlider_View>();

		int maxHP = heroController.MaxHp;
		
		mCurHp = heroController.Hp;
		
		mFirstAnimType = FirstAnimationType.None;
		mSecondAnimType = SecondAnimationType.None;
		
		// Both bars start at the same ratio, so no trailing band shows at first.
		mView.HPSliders.value = mCurHp * 1f / maxHP;
		mView.AnimationSprite.fillAmount = mView.HPSliders.value;
		// maxHP / 200 is integer division, and the result is raised to at least 2. For example,
		// MaxHp 1000 gives 5 and HpFullNew5, MaxHp 300 gives 1 and then 2, and anything from 2000
		// up gives HpFullNew10.
		int level = Mathf.RoundToInt(maxHP / 200);
		switch (Mathf.Max(2, level)) 
		{
			case 0:
			case 1:
				mView.Dial.spriteName = "HpFullNew1.psd";
				break;
			case 2:
				mView.Dial.spriteName = "HpFullNew2.psd";
				break;
			case 3:
				mView.Dial.spriteName = "HpFullNew3.psd";
				break;
			case 4:
				mView.Dial.spriteName = "HpFullNew4.psd";
				break;
			case 5:
				mView.Dial.spriteName = "HpFullNew5.psd";
				break;
			case 6:
				mView.Dial.spriteName = "HpFullNew6.psd";
				break;
			case 7:
				mView.Dial.spriteName = "HpFullNew7.psd";
				break;
			case 8:
				mView.Dial.spriteName = "HpFullNew8.psd";
				break;
			case 9:
				mView.Dial.spriteName = "HpFullNew9.psd";
				break;
			case 10:
				mView.Dial.spriteName = "HpFullNew10.psd";
				break;
			default:
				mView.Dial.spriteName = "HpFullNew10.psd";
				break;
		}
	}

	private void PlayHpSliderAnim()
	{
		if(mSecondAnimType == SecondAnimationType.DecreaseHp)
		{
			// Second stage for a loss: the trailing fill drops at a third of the first stage's
			// speed until it reaches the slider.
			if(mView.AnimationSprite.fillAmount > mView.HPSliders.value)
			{
				mView.AnimationSprite.fillAmount -= Time.deltaTime / 3.0f;
			}
			else
			{
				mView.AnimationSprite.fillAmount = mView.HPSliders.value;
				mSecondAnimType = SecondAnimationType.None;
			}
		}
		else if(mSecondAnimType == SecondAnimationType.AddHp)
		{
			// Second stage for a gain: the slider climbs at a third of the first stage's speed
			// until it reaches the fill.
			if(mView.HPSliders.value < mView.AnimationSprite.fillAmount)
			{
				mView.HPSliders.value += Time.deltaTime / 3.0f;
			}
			else
			{
				mView.HPSliders.value = mView.AnimationSprite.fillAmount;
				mSecondAnimType = SecondAnimationType.None;
			}
		}
	}

	private void SetAnimationSprite(int newHpValue)
	{
		// The comparison uses the raw new HP against mCurHp before it is updated, so it shows
		// which way HP moved.
		string anime = string.Empty;
        if (mCurHp < newHpValue)
		{
			anime = "guodu1.psd";
		}
		else
		{
			anime = "guodu2.psd";
		}
		mView.AnimationSprite.spriteName = anime;
	}
	
	public void UpdateValues(Controller heroController)
	{
		int newHpValue = heroController.Hp;
		// Unchanged HP returns at once without restarting any animation.
		if (mCurHp == newHpValue)
		{
			return;
		}
		
		int maxValue = heroController.MaxHp;
		
		int changValue = mCurHp;
		
		SetAnimationSprite(newHpValue);
		// Clamps HP to [0, MaxHp]. With MaxHp 1000, an Hp of 1200 becomes 1000 and gives ratio
		// 1.0, and an Hp of -50 becomes 0 and gives ratio 0.
		mCurHp = Mathf.Min(maxValue, newHpValue);
		mCurHp = Mathf.Max(0, mCurHp);
		
		mCurrentValue = mCurHp * 1.0f / maxValue;
		
		// On a loss, the fill is snapped to the slider so it stays at the old level while the
		// slider falls. On a gain, the slider is snapped to the fill so the fill leads and the
		// slider follows later.
		if (changValue > newHpValue)
		{
			mFirstAnimType = FirstAnimationType.DecreaseHp;
			mView.AnimationSprite.fillAmount = mView.HPSliders.value;
		}
		else
		{
			mFirstAnimType = FirstAnimationType.AddHp;
			mView.HPSliders.value = mView.AnimationSprite.fillAmount;
		}
		
		// Cancels any second stage still running or pending so it cannot fight the new first stage.
		mSecondAnimType = SecondAnimationType.None;
		mSwitchReduceHpState = false;
		mSwitchAddHpState = false;
	}

	public void OnDebuff()
	{
		mView.DebuffTips.gameObject.SetActive(true);
	}

	public void OnClearDebuff()
	{
		mView.DebuffTips.gameObject.SetActive(false);
	}

	private void CheckDangerousState()
	{
		if (mView.HPSliders.value < DangerHpRatio)
		{
			mView.HPSliders.foregroundWidget.color = Color.red;
			mView.LackHpTips.gameObject.SetActive(true);
			// At zero HP the tip is hidden again, even though the bar stays red.
			if (mCurrentValue <= 0)
			{
				mView.LackHpTips.gameObject.SetActive(false);
			}
		}
		else
		{
			// At or above the threshold the bar is green with some extra red added.
			mView.HPSliders.foregroundWidget.color = Color.green + new Color(0.1f, 0, 0, 0);
			mView.LackHpTips.gameObject.SetActive(false);
		}
	}

	public void AddBuff(WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect buffType, int round)
	{
		// Filtered effects are dropped before any lookup.
		if(!CheckAddState(buffType))
		{
			return;
		}

		BuffInfo bInfo = GetBuffInfo(buffType);
		// An effect already in the queue only gets its round count refreshed and keeps its slot.
		if(bInfo != null)
		{
			bInfo.round = round;
		}
		else
		{
			bInfo = new BuffInfo(buffType, round);
			// When the queue already fills every icon slot, the oldest entry is dropped first.
			// With 4 icons and 4 entries, index 0 is removed and the new entry goes at the end.
			// Without a view or icons, no cap applies.
			if(mView != null && mView.BuffIcon != null 
				&& mView.BuffIcon.Length > 0 && mBuffQueue.Count >= mView.BuffIcon.Length)
			{
				mBuffQueue.RemoveAt(0);
			}
			mBuffQueue.Add(bInfo);
		}
		UpdateBuff();
	}

	/// <summary>
	/// Linear search that returns the first entry with that type, or null.
	/// </summary>
	private BuffInfo GetBuffInfo(WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect buffType)
	{
		for(int i = 0; i < mBuffQueue.Count; ++i)
		{
			if(mBuffQueue[i].sType == buffType)
			{
				return mBuffQueue[i];
			}
		}
		return null;
	}

	public void RemoveBuff(WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect buffType)
	{
		BuffInfo rBuff = GetBuffInfo(buffType);
		if(rBuff != null)
		{
			mBuffQueue.Remove(rBuff);
			UpdateBuff();
		}
	}

	public void ClearAllBuff()
	{
		mBuffQueue.Clear();
		UpdateBuff();
	}

	/// <summary>
	/// Slot i shows queue entry i, and slots past the queue length are hidden. BuffRound is indexed
	/// alongside BuffIcon, so it needs at least as many entries.
	/// </summary>
	private void UpdateBuff()
	{
		if(mView != null && mView.BuffIcon != null)
		{
			for(int i = 0; i < mView.BuffIcon.Length; ++i)
			{
				if(i < mBuffQueue.Count)
				{
					mView.BuffIcon[i].spriteName = mBuffQueue[i].sType.ToString();
					// Rounds of 10 or more show no number.
					if(mBuffQueue[i].round >= 10)
					{
						mView.BuffRound[i].text = string.Empty;
					}
					else
					{
						mView.BuffRound[i].text = mBuffQueue[i].round.ToString();
					}
					mView.BuffIcon[i].gameObject.SetActive(true);
				}
				else
				{
					mView.BuffIcon[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 将不需要显示在BUFF列表的buff过滤掉
	/// </summary>
	/// <returns><c>true</c>, if need show, <c>false</c> otherwise.</returns>
	/// <param name="buffType">Buff type.</param>
	private bool CheckAddState(WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect buffType)
	{
		bool flag = false;
		// The five listed effects return false, so they never appear in the list. Every other
		// effect returns true.
		switch(buffType)
		{
			case WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect.Aggro:
			case WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect.Sheep:
			case WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect.Ghost:
			case WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect.Lock:
			case WelbeDex.Classes.DataDesc.Serialize.SkillState.SpecialEffect.Taunt:
				flag = false;
				break;
			default:
				flag = true;
				break;
		}
		return flag;
	}

	private void UpdateBuffPosition()
	{
		if(mView != null && mView.BuffRound != null)
		{
			// Camera.main is looked up again on each pass.
			Transform main = Camera.main.transform;
			for(int i = 0; i < mView.BuffRound.Length; ++i)
			{
				if(mView.BuffRound[i] != null && mView.BuffRound[i].gameObject.activeSelf)
				{
					Transform trans = mView.BuffRound[i].transform;
					// LookAt points the label's forward axis at the camera. Negating X and Z and
					// adding 180 to Y then turns the label around so its visible side faces the
					// camera.
					trans.LookAt(main.position);
					Vector3 old = trans.localEulerAngles;
					trans.localEulerAngles = new Vector3(-old.x, 180 + old.y, -old.z);
				}
			}
		}
	}
}
