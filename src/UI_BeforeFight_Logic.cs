/*
 * Runs the pre-battle lineup panel over a two-row Controller grid, where the row is the team and
 * the column is a queue slot. OpenUI binds the flee, fight, detail and position-swap buttons and
 * fills levels and fight points. Update keeps level labels pinned to each unit and drives two
 * chained delays: ShowReady plays the "ready" sprites, and one second later OnShowReadyOver
 * restores the controls and fires ShowReadyOverCall. Both delays share mTimer, which each stage
 * resets. Clicking fight runs a coroutine that plays the "fight" sprites and then closes the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class UI_BeforeFight_Logic: BaseUIView
{
	private UI_BeforeFight_View mView;
	private int mChapterFixLevel;
	/// <summary>
	/// Indexed [team, slot]; the player's row is mPlayerTeam and the opposing row is 1 ^
	/// mPlayerTeam, which only works for team values 0 and 1.
	/// </summary>
	private Controller[,] mFightTeams;
	private int mPlayerTeam;
	/// <summary>
	/// Shared by both delayed stages; each stage zeroes it when it completes, so the second stage
	/// counts from the end of the first.
	/// </summary>
	private float mTimer;
	private float mDelayActiveFightBtnTime;
	private bool mIfDelayActiveFightBtn;
	private float mDelayShowReadyTime;
	private bool mIfDelayShowReady;
	private UI_FightHeroDetail_Logic mHeroDetailManager;
	private UIEventListener.VoidDelegate quitHeroDetailDelegate;
	public UIEventListener.VoidDelegate ShowReadyOverCall;

	public UI_BeforeFight_Logic()
	{
	}

	/// <summary>
	/// Order matters: mView is fetched first, and mPlayerTeam and mFightTeams are stored before
	/// CheckFightPoint, which reads mPlayerTeam, and before the first Update. Detail and swap
	/// buttons are renamed to their array index, giving the single shared handler a way to identify
	/// the clicked button by its GameObject name.
	/// </summary>
	public void OpenUI(float delay, Controller[,] battleTeam, Controller.HTeam playerTeam, UIEventListener.VoidDelegate fleeDelegate, UIEventListener.VoidDelegate fightDelegate, UIEventListener.VoidDelegate detailDelegate, UIEventListener.VoidDelegate changePosDelegate, UIEventListener.BoolDelegate skillDelegate, UIEventListener.VoidDelegate onClickDetailBackDelegate)
	{
		this.mView = base.gameObject.GetComponent<UI_BeforeFight_View>();
		GUIBridge.Instance.SetCloseQuit(this.mView.FleeBtnListener, fleeDelegate);
		UIEventListener.Get(this.mView.FightBtnListener).onClick = fightDelegate;
		this.quitHeroDetailDelegate = onClickDetailBackDelegate;
		for (int i = 0; i < this.mView.DetailBtnListener.Length; i++)
		{
			UIEventListener.Get(this.mView.DetailBtnListener[i]).onClick = detailDelegate;
			this.mView.DetailBtnListener[i].name = i.ToString();
		}
		for (int j = 0; j < this.mView.ChangPosListener.Length; j++)
		{
			UIEventListener.Get(this.mView.ChangPosListener[j]).onClick = changePosDelegate;
			this.mView.ChangPosListener[j].name = j.ToString();
		}
		this.mPlayerTeam = (int)playerTeam;
		this.mFightTeams = battleTeam;
		this.mTimer = 0f;
		this.mDelayShowReadyTime = delay;
		this.mIfDelayShowReady = true;
		this.mIfDelayActiveFightBtn = false;
		// -1 means no chapter level override; CheckFightPoint only uses the override when it is
		// positive, and resetting it here drops any value set before OpenUI.
		this.mChapterFixLevel = -1;
		this.mView.ChangeposTips.SetActive(false);
		this.CheckFightPoint(battleTeam, playerTeam);
		this.UpdateExchangePosTipsState(battleTeam, playerTeam);
		this.UpdateChangePosInfo(battleTeam);
		base.OpenUI();
	}

	/// <summary>
	/// Each frame, every occupied unit's first anchor is projected from the main camera to screen
	/// space and back through the UI camera, so the parent of its level label follows the unit on
	/// screen.
	/// </summary>
	protected override void Update()
	{
		for (int i = 0; i < this.mFightTeams.GetLength(1); i++)
		{
			if (this.mFightTeams[this.mPlayerTeam, i] != null && !this.mFightTeams[this.mPlayerTeam, i].IsEmpty)
			{
				Transform ownAnchor = this.mFightTeams[this.mPlayerTeam, i].Sprite.AnchorTemplate[0].AnchorPoint;
				Vector3 ownLabelPos = ownAnchor.position;
				ownLabelPos = Camera.main.WorldToScreenPoint(ownLabelPos);
				ownLabelPos = GUIBridge.Instance.UICamera.ScreenToWorldPoint(ownLabelPos);
				this.mView.MyLvs[i].transform.parent.position = ownLabelPos;
				// Z is cleared in local space after the world assignment because the
				// screen-to-world conversion keeps the screen point's depth, which would push the
				// label off the UI plane.
				ownLabelPos = this.mView.MyLvs[i].transform.parent.localPosition;
				ownLabelPos.z = 0f;
				this.mView.MyLvs[i].transform.parent.localPosition = ownLabelPos;
			}
			if (this.mFightTeams[1 ^ this.mPlayerTeam, i] != null && !this.mFightTeams[1 ^ this.mPlayerTeam, i].IsEmpty)
			{
				Transform enemyAnchor = this.mFightTeams[1 ^ this.mPlayerTeam, i].Sprite.AnchorTemplate[0].AnchorPoint;
				Vector3 enemyLabelPos = enemyAnchor.position;
				enemyLabelPos = Camera.main.WorldToScreenPoint(enemyLabelPos);
				enemyLabelPos = GUIBridge.Instance.UICamera.ScreenToWorldPoint(enemyLabelPos);
				this.mView.EnenmyLvs[i].transform.parent.position = enemyLabelPos;
				enemyLabelPos = this.mView.EnenmyLvs[i].transform.parent.localPosition;
				enemyLabelPos.z = 0f;
				this.mView.EnenmyLvs[i].transform.parent.localPosition = enemyLabelPos;
			}
		}
		// Stage one: after mDelayShowReadyTime seconds ShowReady runs once, and it arms stage two.
		if (this.mIfDelayShowReady)
		{
			this.mTimer += Time.deltaTime;
			if (this.mTimer >= this.mDelayShowReadyTime)
			{
				this.mIfDelayShowReady = false;
				this.mTimer = 0f;
				this.ShowReady();
			}
		}
		// Stage two: ShowReady sets a one-second delay here; when it ends, OnShowReadyOver
		// restores the controls.
		if (this.mIfDelayActiveFightBtn)
		{
			this.mTimer += Time.deltaTime;
			if (this.mTimer >= this.mDelayActiveFightBtnTime)
			{
				this.mIfDelayActiveFightBtn = false;
				this.mTimer = 0f;
				this.OnShowReadyOver();
			}
		}
		base.Update();
	}

	/// <summary>
	/// Unbinds every handler set in OpenUI, closes any open hero detail and drops ShowReadyOverCall
	/// before hiding, so a reopened panel starts without stale callbacks.
	/// </summary>
	public override void ClosedUI(float delay = 0f)
	{
		UIEventListener.Get(this.mView.FleeBtnListener).onClick = null;
		UIEventListener.Get(this.mView.FightBtnListener).onClick = null;
		for (int i = 0; i < this.mView.DetailBtnListener.Length; i++)
		{
			UIEventListener.Get(this.mView.DetailBtnListener[i]).onClick = null;
		}
		for (int j = 0; j < this.mView.ChangPosListener.Length; j++)
		{
			UIEventListener.Get(this.mView.ChangPosListener[j]).onClick = null;
		}
		if (this.mHeroDetailManager != null)
		{
			this.mHeroDetailManager.CloseUI();
		}
		this.ShowReadyOverCall = null;
		base.gameObject.SetActive(false);
		base.ClosedUI(delay);
	}

	/// <summary>
	/// Names each swap slot's parent as prefix plus the unit's Pos, such as "Player_2" for Pos 2
	/// when the player owns row 0; the prefixes swap when the player owns row 1. ShowChangeUI later
	/// splits these names on '_' and parses the second part as the slot id. Empty slots are hidden
	/// instead of named.
	/// </summary>
	private void UpdateChangePosInfo(Controller[,] battleTeam)
	{
		string playerPrefix = "Player_";
		string enemyPrefix = "Eenemy_";
		bool playerIsRowZero = this.mPlayerTeam == 0;
		string ownSidePrefix = playerIsRowZero ? playerPrefix : enemyPrefix;
		string enemySidePrefix = playerIsRowZero ? enemyPrefix : playerPrefix;
		for (int i = 0; i < battleTeam.GetLength(1); i++)
		{
			if (!battleTeam[this.mPlayerTeam, i].IsEmpty)
			{
				this.mView.ChangPosListener[i].transform.parent.name = ownSidePrefix + battleTeam[this.mPlayerTeam, i].Pos;
			}
			else
			{
				this.mView.ChangPosListener[i].transform.parent.gameObject.SetActive(false);
			}
			if (!battleTeam[1 - this.mPlayerTeam, i].IsEmpty)
			{
				this.mView.EnenmyLvs[i].transform.parent.name = enemySidePrefix + battleTeam[this.mPlayerTeam, i].Pos;
			}
			else
			{
				this.mView.EnenmyLvs[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Hides the interactive controls, resets every tip sprite to 85 units below its origin with
	/// frames "ready1.psd", "ready2.psd" and so on, and rewinds each tween at 0.1 s. Only the first
	/// sprite's tween is started here. Finally it arms the one-second stage that ends in
	/// OnShowReadyOver.
	/// </summary>
	private void ShowReady()
	{
		this.mView.ReadyTips.SetActive(true);
		if (this.mHeroDetailManager != null)
		{
			this.mHeroDetailManager.gameObject.SetActive(false);
		}
		this.mView.ChangeposTips.SetActive(false);
		this.mView.HeroAttributes.SetActive(false);
		this.mView.FleeBtnListener.SetActive(false);
		this.mView.FightBtnListener.SetActive(false);
		TweenPosition tween=null;
		for (int i = 0; i < this.mView.ReadyTipsSprite.Length; i++)
		{
			this.mView.ReadyTipsSprite[i].transform.localPosition = Vector3.down*85f;
			this.mView.ReadyTipsSprite[i].spriteName = "ready" + (i + 1) + ".psd";
			this.mView.ReadyTipsSprite[i].MakePixelPerfect();
			tween = this.mView.ReadyTipsSprite[i].GetComponent<TweenPosition>();
			if (tween != null)
			{
				tween.ResetToBeginning();
				tween.duration = 0.1f;
			}
		}
		tween = this.mView.ReadyTipsSprite[0].GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.enabled = true;
			tween.PlayForward();
		}
		this.mTimer = 0f;
		this.mDelayActiveFightBtnTime = 1f;
		this.mIfDelayActiveFightBtn = true;
	}

	/// <summary>
	/// Counts the first three detail buttons whose parent is active; the swap tip shows only when
	/// that count is above one, so two active parents give heroCount 2 and leave ChangeposTips on.
	/// It then restores the fight, flee and attribute views and calls ShowReadyOverCall with null.
	/// </summary>
	private void OnShowReadyOver()
	{
		this.mView.ChangeposTips.SetActive(true);
		this.mView.ReadyTips.SetActive(false);
		if (this.mHeroDetailManager != null)
		{
			this.mHeroDetailManager.gameObject.SetActive(false);
		}
		int heroCount = 0;
		for (int i = 0; i < 3; i++)
		{
			if (this.mView.DetailBtnListener[i].transform.parent.gameObject.activeSelf)
			{
				heroCount++;
			}
		}
		this.mView.FightBtnListener.SetActive(true);
		this.mView.ChangeposTips.SetActive(heroCount > 1);
		this.mView.HeroAttributes.SetActive(true);
		this.mView.FleeBtnListener.SetActive(true);
		if (this.ShowReadyOverCall != null)
		{
			this.ShowReadyOverCall(null);
		}
	}

	/// <summary>
	/// Opens the detail panel through GUIBridge with the back delegate stored by OpenUI, keeps the
	/// returned logic so later stages and ClosedUI can hide it, and hides the tips, attributes, and
	/// flee and fight buttons.
	/// </summary>
	public void ShowHeroDetail(Controller hero)
	{
		this.mHeroDetailManager = GUIBridge.Instance.OpenFightHeroDetailUI(hero.Sprite, this.quitHeroDetailDelegate);
		this.mHeroDetailManager.gameObject.SetActive(true);
		this.mView.ReadyTips.SetActive(false);
		this.mView.ChangeposTips.SetActive(false);
		this.mView.HeroAttributes.SetActive(false);
		this.mView.FleeBtnListener.SetActive(false);
		this.mView.FightBtnListener.SetActive(false);
	}

	/// <summary>
	/// Returning from the detail view hides it and reruns OnShowReadyOver, which restores the
	/// controls and fires ShowReadyOverCall again.
	/// </summary>
	public void _OnClickBackDelegate(GameObject obj)
	{
		if (this.mHeroDetailManager != null)
		{
			this.mHeroDetailManager.gameObject.SetActive(false);
		}
		this.OnShowReadyOver();
	}

	/// <summary>
	/// Shows or hides every swap button; when showing, the button whose parent name parses to
	/// choosedId stays hidden. The id comes from the name set by UpdateChangePosInfo, and a failed
	/// parse leaves slotId at 0.
	/// </summary>
	public void ShowChangeUI(bool ifShow, int choosedId = 0)
	{
		int slotId = 0;
		for (int i = 0; i < this.mView.ChangPosListener.Length; i++)
		{
			this.mView.ChangPosListener[i].gameObject.SetActive(ifShow);
			int.TryParse(this.mView.ChangPosListener[i].transform.parent.name.Split(new char[]
			{
				'_'
			})[1], out slotId);
			if (ifShow && choosedId == slotId)
			{
				this.mView.ChangPosListener[i].gameObject.SetActive(false);
			}
		}
	}

	public void OnClickFight(BattleApp app)
	{
		base.StartCoroutine(this._OnClickFight(app));
	}

	/// <summary>
	/// Hides the controls, waits 0.5 s, replays the tip sprites with "fight" frames, waits 1 s, and
	/// for one specific PVE event and main chapter sets game speed to 0 and opens the start-fight
	/// guide tip. It then clears app.mBeforeFightView and closes. Unlike ShowReady, the tweens are
	/// used without null checks, so every tip sprite needs a TweenPosition here.
	/// </summary>
	private IEnumerator _OnClickFight(BattleApp app)
	{
		if (this.mHeroDetailManager != null)
		{
			this.mHeroDetailManager.gameObject.SetActive(false);
		}
		this.mView.ChangeposTips.SetActive(false);
		this.mView.HeroAttributes.SetActive(false);
		this.mView.FleeBtnListener.SetActive(false);
		this.mView.FightBtnListener.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		this.mView.ReadyTips.SetActive(true);
		for (int i = 0; i < this.mView.ReadyTipsSprite.Length; i++)
		{
			this.mView.ReadyTipsSprite[i].transform.localPosition = new Vector3(0f, -85f, 0f);
			this.mView.ReadyTipsSprite[i].spriteName = "fight" + (i + 1) + ".psd";
			this.mView.ReadyTipsSprite[i].MakePixelPerfect();
			var tp = this.mView.ReadyTipsSprite[i].GetComponent<TweenPosition>();
			tp.ResetToBeginning();
			tp.duration = 0.1f;
		}
		var tp2 = this.mView.ReadyTipsSprite[0].GetComponent<TweenPosition>();
		tp2.enabled = true;
		tp2.PlayForward();
		yield return new WaitForSeconds(1f);
		if (app is PVEApp)
		{
			int pve_event = (app as PVEApp).PVEEvent;
			if (pve_event == 142400001)
			{
				if (PlayerPrefsBridge.Instance.MainChapterIdx == 151000001)
				{
					AppBridge.Instance.SetGameSpeed(0f);
					AppBridge.Instance.GuideBridge.OpenNewGuideTips(NewGuideBridge.NewGuideTipsType.StartFight);
				}
			}
		}
		// Cleared before ClosedUI so the app no longer references this panel once it is hidden.
		app.mBeforeFightView = null;
		this.ClosedUI(0f);
		yield break;
	}

	/// <summary>
	/// The first pass over MAX_QUEUE_NUMBER slots fills fight point, level and profession icon for
	/// each side, indexed by each unit's Pos rather than the loop index, and hides empty slots.
	/// Enemy levels use ChapterFixLevel when it is positive. Every slot must hold a non-null
	/// Controller, since Pos and IsEmpty are read without checks.
	/// </summary>
	public void CheckFightPoint(Controller[,] team, Controller.HTeam playerteam = Controller.HTeam.Player)
	{
		int enemyLevel = 0;
		int ownPos = 1;
		int enemyPos = 1;
		Controller ownUnit;
		Controller enemyUnit;
		ArrayList<Controller> ownList = new ArrayList<Controller>();
		ArrayList<Controller> enemyList = new ArrayList<Controller>();
		for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
		{
			ownUnit = team[this.mPlayerTeam, i];
			enemyUnit = team[1 ^ this.mPlayerTeam, i];
			ownPos = ownUnit.Pos;
			enemyPos = enemyUnit.Pos;
			enemyList.Add(enemyUnit);
			ownList.Add(ownUnit);
			if (enemyUnit.IsEmpty)
			{
				this.mView.EnenmyLvs[enemyPos].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				this.mView.EnenmyPonits[enemyPos].text = enemyUnit.Sprite.OrignFightPoint.ToString();
				enemyLevel = ((this.ChapterFixLevel > 0) ? this.ChapterFixLevel : enemyUnit.Sprite.Level);
				this.mView.EnenmyLvs[enemyPos].text = LTLocalization.Get(920410002, new object[]
				{
					enemyLevel
				});
				this.mView.EnenmyHeroType[enemyPos].spriteName = GUIBridge.GetHeroProfIcon(enemyUnit.Sprite.Profession);
			}
			if (ownUnit.IsEmpty)
			{
				this.mView.MyLvs[ownPos].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				this.mView.MyPonits[ownPos].text = ownUnit.Sprite.OrignFightPoint.ToString();
				this.mView.MyLvs[ownPos].text = LTLocalization.Get(920410002, new object[]
				{
					ownUnit.Sprite.Level
				});
				this.mView.MyHeroType[ownPos].spriteName = GUIBridge.GetHeroProfIcon(ownUnit.Sprite.Profession);
			}
		}
		int enemyCount = 0;
		for (int j = 0; j < enemyList.Count; j++)
		{
			if (!enemyList[j].IsEmpty)
			{
				enemyCount++;
			}
		}
		// With exactly one enemy, it is compared against the summed fight points of all own units.
		// Example with SuppressionRatio 1.2 and an own total of 1000: the high threshold is 1200
		// and the low one is 800, so an enemy at 1300 is red, 700 is green and 1000 is white.
		if (enemyCount == 1)
		{
			for (int k = 0; k < enemyList.Count; k++)
			{
				if (!enemyList[k].IsEmpty)
				{
					int realNum = 0;
					for (int l = 0; l < ownList.Count; l++)
					{
						if (!ownList[l].IsEmpty)
						{
							realNum += ownList[l].Sprite.OrignFightPoint;
							this.mView.MyPonits[ownList[l].Pos].color = Color.white;
						}
					}
					float highThreshold = realNum * GameSetting.Instance.SuppressionRatio;
					float lowThreshold = realNum * (2f - GameSetting.Instance.SuppressionRatio);
					int enemyPower = enemyList[k].Sprite.OrignFightPoint;
					if ((float)enemyPower >= highThreshold)
					{
						this.mView.EnenmyPonits[enemyList[k].Pos].color = Color.red;
					}
					else if ((float)enemyPower < lowThreshold)
					{
						this.mView.EnenmyPonits[enemyList[k].Pos].color = Color.green;
					}
					else
					{
						this.mView.EnenmyPonits[enemyList[k].Pos].color = Color.white;
					}
				}
			}
		}
		else
		{
			int slotCount = Mathf.Max(ownList.Count, enemyList.Count);
			for (int m = 0; m < slotCount; m++)
			{
				if (m < ownList.Count && !ownList[m].IsEmpty)
				{
					ownUnit = ownList[m];
				}
				else
				{
					ownUnit = null;
				}
				if (m < enemyList.Count && !enemyList[m].IsEmpty)
				{
					enemyUnit = enemyList[m];
				}
				else
				{
					enemyUnit = null;
				}
				// ownPos and enemyPos keep their previous value when a side is empty, but each is
				// only used when its matching unit is non-null.
				if (ownUnit != null)
				{
					ownPos = ownUnit.Pos;
				}
				if (enemyUnit != null)
				{
					enemyPos = enemyUnit.Pos;
				}
				if (ownUnit != null)
				{
					this.mView.MyPonits[ownPos].color = Color.white;
					if (enemyUnit != null)
					{
						// The enemy's detail buttons sit three entries after the player's, hence 3
						// + enemyPos. An existing effect is found by name and hidden first, so it
						// shows only while this pair still rates red.
						GameObject warnEffect = null;
						if (this.mView.DetailBtnListener[3 + enemyPos].transform.Find("WorningEffect"))
						{
							warnEffect = this.mView.DetailBtnListener[3 + enemyPos].transform.Find("WorningEffect").gameObject;
							warnEffect.SetActive(false);
						}
						float highThreshold = ownUnit.Sprite.OrignFightPoint * GameSetting.Instance.SuppressionRatio;
						float lowThreshold = ownUnit.Sprite.OrignFightPoint * (2f - GameSetting.Instance.SuppressionRatio);
						int enemyPower = enemyUnit.Sprite.OrignFightPoint;
						if ((float)enemyPower >= highThreshold)
						{
							this.mView.EnenmyPonits[enemyPos].color = Color.red;
							if (warnEffect == null)
							{
								// Created only once per button and named "WorningEffect" so later
								// calls find it and toggle it instead of creating another.
								warnEffect = GUIBridge.Instance.CreatEffect("Fx_ui_fight_warn");
								if (warnEffect != null)
								{
									warnEffect.transform.SetParent(this.mView.DetailBtnListener[3 + enemyPos].transform);
									warnEffect.transform.localScale = Vector3.one;
									warnEffect.transform.localPosition = Vector3.down * 44.5f;
									warnEffect.name = "WorningEffect";
								}
							}
							else
							{
								warnEffect.SetActive(true);
							}
						}
						else if ((float)enemyPower < lowThreshold)
						{
							this.mView.EnenmyPonits[enemyPos].color = Color.green;
						}
						else
						{
							this.mView.EnenmyPonits[enemyPos].color = Color.white;
						}
					}
				}
				else if (enemyUnit != null)
				{
					this.mView.EnenmyPonits[enemyPos].color = Color.white;
				}
			}
		}
		// Ends with every swap button hidden.
		this.ShowChangeUI(false, 0);
	}

	/// <summary>
	/// Counts units with a Sprite in the player's row and hides the swap tip when there is at most
	/// one; it never turns the tip on.
	/// </summary>
	public void UpdateExchangePosTipsState(Controller[,] battlePlayer, Controller.HTeam playerTeam)
	{
		int heroCount = 0;
		int teamIndex = (int)playerTeam;
		for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
		{
			if (battlePlayer[teamIndex, i].Sprite != null)
			{
				heroCount++;
			}
		}
		if (heroCount <= 1)
		{
			this.mView.ChangeposTips.SetActive(false);
		}
	}

	public void ShowExchangePosTips()
	{
		this.mView.ChangeposTips.SetActive(true);
	}

	/// <summary>
	/// Cancels the pending ready stage and jumps straight to the restored state, which still fires
	/// ShowReadyOverCall, then hides flee and fight again.
	/// </summary>
	public void HideInteractionBtn()
	{
		this.mIfDelayShowReady = false;
		this.OnShowReadyOver();
		this.mView.FleeBtnListener.SetActive(false);
		this.mView.FightBtnListener.SetActive(false);
	}

	/// <summary>
	/// Hides flee and fight, and also hides the parent of every detail button.
	/// </summary>
	public void HideFightBtn()
	{
		this.mView.FightBtnListener.SetActive(false);
		this.mView.FleeBtnListener.SetActive(false);
		for (int i = 0; i < this.mView.DetailBtnListener.Length; i++)
		{
			this.mView.DetailBtnListener[i].transform.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Builds the buff display under SpecialParent only for a non-empty array; if SpecialParent is
	/// missing, an error is logged instead.
	/// </summary>
	public void ActiveEndlessBattleRule(int[] buffs)
	{
		if (buffs != null && buffs.Length > 0)
		{
			if (this.mView.SpecialParent != null)
			{
				GUIBridge.Instance.CreateSpecialBuff(buffs, this.mView.SpecialParent.transform, 1);
			}
			else
			{
				LogListener.LogError("UI " + base.gameObject.name + " 引用丢失 mView.BattleRule");
			}
		}
	}

	public int ChapterFixLevel
	{
		get
		{
			return this.mChapterFixLevel;
		}
		set
		{
			this.mChapterFixLevel = value;
		}
	}

	/// <summary>
	/// Returns the detail logic most recently opened by ShowHeroDetail, or null before any has been
	/// opened.
	/// </summary>
	public UI_FightHeroDetail_Logic HeroDetailInfo
	{
		get
		{
			if (this.mHeroDetailManager != null)
			{
				return this.mHeroDetailManager;
			}
			return null;
		}
	}
}
