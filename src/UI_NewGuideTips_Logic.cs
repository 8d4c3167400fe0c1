/*
 * Shows one new-player guide tip chosen by type and lets the player dismiss it by tapping the
 * background only after two seconds. OpenUI clears the background click and starts the timer,
 * Update counts up and then attaches the close delegate and shows the close label, and ClosedUI
 * detaches the delegate again.
 */
using UnityEngine;
using WelbeDex;
using WelbeDex.Utils;
using WelbeDex.Classes.Play;

public class UI_NewGuideTips_Logic : BaseUIView
{
	private UI_NewGuideTips_View mView;
	
	private UIEventListener.VoidDelegate CloseDelegate;

	private float timer = 0.0f;

	private bool StartTimer = false;
	
	/// <summary>
	/// A missing view, EnterDungeons or an unknown type calls closeDelegate(null) at once. In the
	/// last two cases the timer still starts and base.OpenUI still runs.
	/// </summary>
	public void OpenUI(NewGuideBridge.NewGuideTipsType type, UIEventListener.VoidDelegate closeDelegate)
	{
		mView = this.gameObject.GetComponent<UI_NewGuideTips_View>();
		if(mView == null)
		{
			LogListener.LogError(this.gameObject.name + "上没有找到UI_NewGuideTips_View脚本");
			closeDelegate(null);
			return;
		}

		CloseDelegate = closeDelegate;

		UIEventListener.Get(mView.BG).onClick = null;
		mView.CloseLabel.SetActive(false);
		timer = 0.0f;
		StartTimer = true;

		switch (type) 
		{
		case NewGuideBridge.NewGuideTipsType.CardEvent:mView.CardEventTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.ChooseEvent:mView.ChooseEventTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.EnterBattle:mView.EnterBattleTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.EnterDungeons:closeDelegate(null);break;
		case NewGuideBridge.NewGuideTipsType.FrozenTrapEvent:mView.FrozenTrapEventTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.GetTreasurePiece:mView.GetTreasurePieceTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.LurKerTrapEvent:mView.LurKerTrapEventTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.ShootBatEvent:mView.ShootBatEventTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.StartFight:mView.StartFightTips.SetActive(true);break;
		case NewGuideBridge.NewGuideTipsType.ToggleEvent:mView.ToggleEventTips.SetActive(true);break;
		default:closeDelegate(null);LogListener.LogError("无可提示新手类型，type = " + type);break;
		}

		base.OpenUI ();
	}

	void Update()
	{
		if (StartTimer)
		{
			if(timer >= 2f)
			{
				UIEventListener.Get(mView.BG).onClick = CloseDelegate;
				mView.CloseLabel.SetActive(true);
				StartTimer = false;
			}else
			{
				// Uses unscaled time, so the two-second wait also passes while Time.timeScale is
				// 0.
				timer += Time.unscaledDeltaTime;
			}
		}
	}

	public override void ClosedUI (float delay = 0f)
	{
		CloseDelegate = null;
		UIEventListener.Get(mView.BG.gameObject).onClick = null;
		base.ClosedUI (delay);
	}
}
