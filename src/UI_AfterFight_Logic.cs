/*
 * Drives the post-battle result panel: OpenUI binds the quit click, shows the win or failure
 * branch with its sound, stops background music and hides the battle app's skill marks. Update
 * then re-enables the quit button's collider once the timer reaches one second. mView is fetched
 * only in OpenUI, so every other method except the null-guarded wait-tip ones needs OpenUI to have
 * run first.
 */
using UnityEngine;

public class UI_AfterFight_Logic : BaseUIView
{

	UI_AfterFight_View mView;
	float mTimer;
	float mActiveColliderTime;

	public UI_AfterFight_Logic()
	{
	}

	public void OpenUI(bool isWin, BattleApp battleApp, UIEventListener.VoidDelegate quitDelegate)
	{
		mView = base.gameObject.GetComponent<UI_AfterFight_View>();
		UIEventListener.Get(mView.QuitBtnListener).onClick = quitDelegate;
		base.OpenUI();
		mTimer = 0.0f;
		// Together with the collider disabled below, this one-second threshold means the quit
		// button ignores clicks until Update has accumulated a second of frame time.
		mActiveColliderTime = 1.0f;
		Collider collider = mView.QuitBtnListener.GetComponent<Collider>();
		collider.enabled = false;
		mView.BattleTween.enabled = true;
		ShowBattleResult(isWin);
		LocalAppSetting.Instance.StopBGM();

		for (int i = 0; i < battleApp.SkillMark.Length; ++i)
		{
			if (battleApp.SkillMark[i] != null)
			{
				battleApp.SkillMark[i].SetActive(false);
			}
		}
	}

	public void ResetQuitDelegate(UIEventListener.VoidDelegate quitDelegate)
	{
		UIEventListener.Get(mView.QuitBtnListener).onClick = quitDelegate;
	}

	protected override void Update()
	{
		mTimer += Time.deltaTime;
		if (mTimer >= mActiveColliderTime)
		{
			Collider collider = mView.QuitBtnListener.GetComponent<Collider>();
			collider.enabled = true;
		}
		base.Update();
	}

	public void HideBattleTips()
	{
		mView.BattleTween.gameObject.SetActive(false);
	}

	public void ShowWaitTips(string tips)
	{
		if (mView != null && mView.WaitTips != null)
		{
			mView.WaitTips.text = tips;
			mView.WaitTips.MakePixelPerfect();
			mView.WaitTips.gameObject.SetActive(true);
		}
	}

	public void HideWaitTips()
	{
		if (mView != null && mView.WaitTips != null)
		{
			mView.WaitTips.gameObject.SetActive(false);
		}
	}

	public override void ClosedUI(float delay = 1f)
	{

        // Hides the panel, calls the base with a fixed 1, then unbinds the quit click so no
        // handler remains until OpenUI or ResetQuitDelegate binds one again.
        base.gameObject.SetActive(false);
		base.ClosedUI(1f);
		UIEventListener.Get(mView.QuitBtnListener).onClick = null;
	}

	public void ShowBattleResult(bool isWin)
	{
		if (isWin)
		{
			mView.WinUI.SetActive(true);
			mView.FailedUI.SetActive(false);
			UtilPlaySound await = mView.WinUI.GetComponent<UtilPlaySound>();
			if (await != null)
			{
				await.Play();
			}
		}
		else
		{
			mView.WinUI.SetActive(false);
			mView.FailedUI.SetActive(true);
			UtilPlaySound await2 = mView.FailedUI.GetComponent<UtilPlaySound>();
			if (await2 != null)
			{
				await2.Play();
			}
		}
	}
}
