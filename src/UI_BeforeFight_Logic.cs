using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// Pre-battle screen. It places the level labels of both teams over their units, colours enemy
/// power against the player's power, and runs the ready banner, then waits before showing the flee
/// and fight buttons.
/// </summary>
public class UI_BeforeFight_Logic: BaseUIView
{
	private UI_BeforeFight_View mView;
	private int mChapterFixLevel;
	private Controller[,] mFightTeams;
	private int mPlayerTeam;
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

	public void OpenUI(float delay, Controller[,] battleTeam, Controller.HTeam playerTeam, UIEventListener.VoidDelegate fleeDelegate, UIEventListener.VoidDelegate fightDelegate, UIEventListener.VoidDelegate detailDelegate, UIEventListener.VoidDelegate changePosDelegate, UIEventListener.BoolDelegate skillDelegate, UIEventListener.VoidDelegate onClickDetailBackDelegate)
	{
		this.mView = base.gameObject.GetComponent<UI_BeforeFight_View>();
		GUIBridge.Instance.SetCloseQuit(this.mView.FleeBtnListener, fleeDelegate);
		UIEventListener.Get(this.mView.FightBtnListener).onClick = fightDelegate;
		this.quitHeroDetailDelegate = onClickDetailBackDelegate;
		// Each button is renamed to its index so the shared delegate can tell which slot was
		// clicked from the object name.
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
		// mPlayerTeam is used as a row index of battleTeam; the other side is always 1 ^
		// mPlayerTeam, so only team values 0 and 1 fit.
		this.mPlayerTeam = (int)playerTeam;
		this.mFightTeams = battleTeam;
		this.mTimer = 0f;
		this.mDelayShowReadyTime = delay;
		this.mIfDelayShowReady = true;
		this.mIfDelayActiveFightBtn = false;
		// A value of -1 means there is no chapter level override; CheckFightPoint uses
		// ChapterFixLevel only when it is greater than zero.
		this.mChapterFixLevel = -1;
		// The swap tip stays hidden until the ready sequence ends; OnShowReadyOver then shows it
		// only if more than one hero slot is active.
		this.mView.ChangeposTips.SetActive(false);
		this.CheckFightPoint(battleTeam, playerTeam);
		this.UpdateExchangePosTipsState(battleTeam, playerTeam);
		this.UpdateChangePosInfo(battleTeam);
		base.OpenUI();
	}

	protected override void Update()
	{
		// Every frame, each level label is moved onto its unit's anchor. The position goes from
		// world space to the screen with the main camera, then back into world space with the UI
		// camera, and local z is flattened to 0 so the label stays on the UI plane.
		for (int i = 0; i < this.mFightTeams.GetLength(1); i++)
		{
			if (this.mFightTeams[this.mPlayerTeam, i] != null && !this.mFightTeams[this.mPlayerTeam, i].IsEmpty)
			{
				Transform anchorPoint = this.mFightTeams[this.mPlayerTeam, i].Sprite.AnchorTemplate[0].AnchorPoint;
				Vector3 position = anchorPoint.position;
				position = Camera.main.WorldToScreenPoint(position);
				position = GUIBridge.Instance.UICamera.ScreenToWorldPoint(position);
				this.mView.MyLvs[i].transform.parent.position = position;
				position = this.mView.MyLvs[i].transform.parent.localPosition;
				position.z = 0f;
				this.mView.MyLvs[i].transform.parent.localPosition = position;
			}
			if (this.mFightTeams[1 ^ this.mPlayerTeam, i] != null && !this.mFightTeams[1 ^ this.mPlayerTeam, i].IsEmpty)
			{
				Transform anchorPoint2 = this.mFightTeams[1 ^ this.mPlayerTeam, i].Sprite.AnchorTemplate[0].AnchorPoint;
				Vector3 position2 = anchorPoint2.position;
				position2 = Camera.main.WorldToScreenPoint(position2);
				position2 = GUIBridge.Instance.UICamera.ScreenToWorldPoint(position2);
				this.mView.EnenmyLvs[i].transform.parent.position = position2;
				position2 = this.mView.EnenmyLvs[i].transform.parent.localPosition;
				position2.z = 0f;
				this.mView.EnenmyLvs[i].transform.parent.localPosition = position2;
			}
		}
		// Both delayed stages share mTimer. ShowReady resets it and arms the fight button delay,
		// so the two stages run one after the other and never overlap.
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
	/// Parent objects are renamed "&lt;side&gt;_&lt;Pos&gt;". ShowChangeUI reads back the part
	/// after '_' as the slot id, so the name must contain exactly that one '_' before the number.
	/// </summary>
	private void UpdateChangePosInfo(Controller[,] battleTeam)
	{
		string str = "Player_";
		string str2 = "Eenemy_";
		// The Player_ and Eenemy_ prefixes trade places depending on which row belongs to the
		// player.
		bool flag = this.mPlayerTeam == 0;
		string text = flag ? str : str2;
		string text2 = flag ? str2 : str;
		for (int i = 0; i < battleTeam.GetLength(1); i++)
		{
			if (!battleTeam[this.mPlayerTeam, i].IsEmpty)
			{
				this.mView.ChangPosListener[i].transform.parent.name = text + battleTeam[this.mPlayerTeam, i].Pos;
			}
			else
			{
				this.mView.ChangPosListener[i].transform.parent.gameObject.SetActive(false);
			}
			if (!battleTeam[1 - this.mPlayerTeam, i].IsEmpty)
			{
				this.mView.EnenmyLvs[i].transform.parent.name = text2 + battleTeam[this.mPlayerTeam, i].Pos;
			}
			else
			{
				this.mView.EnenmyLvs[i].transform.parent.gameObject.SetActive(false);
			}
		}
	}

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
		TweenPosition component=null;
		// Every banner sprite is reset to its start position and start tween with a short
		// duration. Only the first tween is played.
		for (int i = 0; i < this.mView.ReadyTipsSprite.Length; i++)
		{
			this.mView.ReadyTipsSprite[i].transform.localPosition = Vector3.down*85f;
			this.mView.ReadyTipsSprite[i].spriteName = "ready" + (i + 1) + ".psd";
			this.mView.ReadyTipsSprite[i].MakePixelPerfect();
			component = this.mView.ReadyTipsSprite[i].GetComponent<TweenPosition>();
			if (component != null)
			{
				component.ResetToBeginning();
				component.duration = 0.1f;
			}
		}
		component = this.mView.ReadyTipsSprite[0].GetComponent<TweenPosition>();
		if (component != null)
		{
			component.enabled = true;
			component.PlayForward();
		}
		this.mTimer = 0f;
		// The fight and flee buttons appear one second after the ready banner starts.
		this.mDelayActiveFightBtnTime = 1f;
		this.mIfDelayActiveFightBtn = true;
	}

	private void OnShowReadyOver()
	{
		this.mView.ChangeposTips.SetActive(true);
		this.mView.ReadyTips.SetActive(false);
		if (this.mHeroDetailManager != null)
		{
			this.mHeroDetailManager.gameObject.SetActive(false);
		}
		int num = 0;
		// Counts the active slots among the first three detail buttons, which are the player's
		// side. The swap tip only makes sense with at least two heroes.
		for (int i = 0; i < 3; i++)
		{
			if (this.mView.DetailBtnListener[i].transform.parent.gameObject.activeSelf)
			{
				num++;
			}
		}
		this.mView.FightBtnListener.SetActive(true);
		this.mView.ChangeposTips.SetActive(num > 1);
		this.mView.HeroAttributes.SetActive(true);
		this.mView.FleeBtnListener.SetActive(true);
		if (this.ShowReadyOverCall != null)
		{
			this.ShowReadyOverCall(null);
		}
	}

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

	public void _OnClickBackDelegate(GameObject obj)
	{
		if (this.mHeroDetailManager != null)
		{
			this.mHeroDetailManager.gameObject.SetActive(false);
		}
		this.OnShowReadyOver();
	}

	/// <summary>
	/// Shows or hides the swap targets. When showing them, the slot whose parsed id equals
	/// choosedId is hidden so a hero cannot be swapped with itself.
	/// </summary>
	public void ShowChangeUI(bool ifShow, int choosedId = 0)
	{
		int num = 0;
		for (int i = 0; i < this.mView.ChangPosListener.Length; i++)
		{
			this.mView.ChangPosListener[i].gameObject.SetActive(ifShow);
			int.TryParse(this.mView.ChangPosListener[i].transform.parent.name.Split(new char[]
			{
				'_'
			})[1], out num);
			if (ifShow && choosedId == num)
			{
				this.mView.ChangPosListener[i].gameObject.SetActive(false);
			}
		}
	}

	public void OnClickFight(BattleApp app)
	{
		base.StartCoroutine(this._OnClickFight(app));
	}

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
		// The buttons are hidden first, and the "fight" banner plays after half a second. The view
		// then closes one second after that.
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
			// This pair of ids selects the tutorial step. The game is paused at speed 0 while the
			// start-fight guide tip is shown.
			if (pve_event == 142400001)
			{
				if (PlayerPrefsBridge.Instance.MainChapterIdx == 151000001)
				{
					AppBridge.Instance.SetGameSpeed(0f);
					AppBridge.Instance.GuideBridge.OpenNewGuideTips(NewGuideBridge.NewGuideTipsType.StartFight);
				}
			}
		}
		app.mBeforeFightView = null;
		this.ClosedUI(0f);
		yield break;
	}

	/// <summary>
	/// Fills in power, level and class icon for each slot, keyed by controller Pos. It then colours
	/// enemy power with SuppressionRatio, using red when the enemy is at or above the threshold and
	/// green when below the low threshold.
	/// </summary>
	public void CheckFightPoint(Controller[,] team, Controller.HTeam playerteam = Controller.HTeam.Player)
	{
		int num = 0;
		int num2 = 1;
		int num3 = 1;
		Controller controller;
		Controller controller2;
		ArrayList<Controller> arrayList = new ArrayList<Controller>();
		ArrayList<Controller> arrayList2 = new ArrayList<Controller>();
		for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
		{
			controller = team[this.mPlayerTeam, i];
			controller2 = team[1 ^ this.mPlayerTeam, i];
			num2 = controller.Pos;
			num3 = controller2.Pos;
			arrayList2.Add(controller2);
			arrayList.Add(controller);
			if (controller2.IsEmpty)
			{
				this.mView.EnenmyLvs[num3].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				this.mView.EnenmyPonits[num3].text = controller2.Sprite.OrignFightPoint.ToString();
				// For enemies, a positive chapter level override replaces the unit's own level.
				num = ((this.ChapterFixLevel > 0) ? this.ChapterFixLevel : controller2.Sprite.Level);
				this.mView.EnenmyLvs[num3].text = LTLocalization.Get(920410002, new object[]
				{
					num
				});
				this.mView.EnenmyHeroType[num3].spriteName = GUIBridge.GetHeroProfIcon(controller2.Sprite.Profession);
			}
			if (controller.IsEmpty)
			{
				this.mView.MyLvs[num2].transform.parent.gameObject.SetActive(false);
			}
			else
			{
				this.mView.MyPonits[num2].text = controller.Sprite.OrignFightPoint.ToString();
				this.mView.MyLvs[num2].text = LTLocalization.Get(920410002, new object[]
				{
					controller.Sprite.Level
				});
				this.mView.MyHeroType[num2].spriteName = GUIBridge.GetHeroProfIcon(controller.Sprite.Profession);
			}
		}
		int num4 = 0;
		for (int j = 0; j < arrayList2.Count; j++)
		{
			if (!arrayList2[j].IsEmpty)
			{
				num4++;
			}
		}
		// Against a single enemy, it is compared with the player's whole team power. For example,
		// with power 1000 and a ratio of 1.2, the enemy shows red from 1200 and green below 800.
		if (num4 == 1)
		{
			for (int k = 0; k < arrayList2.Count; k++)
			{
				if (!arrayList2[k].IsEmpty)
				{
					int realNum = 0;
					for (int l = 0; l < arrayList.Count; l++)
					{
						if (!arrayList[l].IsEmpty)
						{
							realNum += arrayList[l].Sprite.OrignFightPoint;
							this.mView.MyPonits[arrayList[l].Pos].color = Color.white;
						}
					}
					float num5 = realNum * GameSetting.Instance.SuppressionRatio;
					float num6 = realNum * (2f - GameSetting.Instance.SuppressionRatio);
					int orignFightPoint = arrayList2[k].Sprite.OrignFightPoint;
					if ((float)orignFightPoint >= num5)
					{
						this.mView.EnenmyPonits[arrayList2[k].Pos].color = Color.red;
					}
					else if ((float)orignFightPoint < num6)
					{
						this.mView.EnenmyPonits[arrayList2[k].Pos].color = Color.green;
					}
					else
					{
						this.mView.EnenmyPonits[arrayList2[k].Pos].color = Color.white;
					}
				}
			}
		}
		else
		{
			// Otherwise, enemies are compared one to one with the player slot at the same index.
			// An empty player slot leaves the enemy white.
			int num7 = Mathf.Max(arrayList.Count, arrayList2.Count);
			for (int m = 0; m < num7; m++)
			{
				if (m < arrayList.Count && !arrayList[m].IsEmpty)
				{
					controller = arrayList[m];
				}
				else
				{
					controller = null;
				}
				if (m < arrayList2.Count && !arrayList2[m].IsEmpty)
				{
					controller2 = arrayList2[m];
				}
				else
				{
					controller2 = null;
				}
				if (controller != null)
				{
					num2 = controller.Pos;
				}
				if (controller2 != null)
				{
					num3 = controller2.Pos;
				}
				if (controller != null)
				{
					this.mView.MyPonits[num2].color = Color.white;
					if (controller2 != null)
					{
						GameObject gameObject = null;
						// Enemy detail buttons start at index 3. The warning effect is reused if
						// it already exists and created only the first time it is needed.
						if (this.mView.DetailBtnListener[3 + num3].transform.Find("WorningEffect"))
						{
							gameObject = this.mView.DetailBtnListener[3 + num3].transform.Find("WorningEffect").gameObject;
							gameObject.SetActive(false);
						}
						// For example, with player power 500 and a ratio of 1.2, the enemy turns
						// red from 600 and green below 400.
						float num5 = controller.Sprite.OrignFightPoint * GameSetting.Instance.SuppressionRatio;
						float num6 = controller.Sprite.OrignFightPoint * (2f - GameSetting.Instance.SuppressionRatio);
						int orignFightPoint2 = controller2.Sprite.OrignFightPoint;
						if ((float)orignFightPoint2 >= num5)
						{
							this.mView.EnenmyPonits[num3].color = Color.red;
							if (gameObject == null)
							{
								gameObject = GUIBridge.Instance.CreatEffect("Fx_ui_fight_warn");
								if (gameObject != null)
								{
									gameObject.transform.SetParent(this.mView.DetailBtnListener[3 + num3].transform);
									gameObject.transform.localScale = Vector3.one;
									gameObject.transform.localPosition = Vector3.down * 44.5f;
									gameObject.name = "WorningEffect";
								}
							}
							else
							{
								gameObject.SetActive(true);
							}
						}
						else if ((float)orignFightPoint2 < num6)
						{
							this.mView.EnenmyPonits[num3].color = Color.green;
						}
						else
						{
							this.mView.EnenmyPonits[num3].color = Color.white;
						}
					}
				}
				else if (controller2 != null)
				{
					this.mView.EnenmyPonits[num3].color = Color.white;
				}
			}
		}
		this.ShowChangeUI(false, 0);
	}

	public void UpdateExchangePosTipsState(Controller[,] battlePlayer, Controller.HTeam playerTeam)
	{
		int num = 0;
		int num2 = (int)playerTeam;
		for (int i = 0; i < BattleData.MAX_QUEUE_NUMBER; i++)
		{
			// Slots are counted by a non-null Sprite rather than IsEmpty. With one hero or none,
			// the swap tip is forced off.
			if (battlePlayer[num2, i].Sprite != null)
			{
				num++;
			}
		}
		if (num <= 1)
		{
			this.mView.ChangeposTips.SetActive(false);
		}
	}

	public void ShowExchangePosTips()
	{
		this.mView.ChangeposTips.SetActive(true);
	}

	/// <summary>
	/// Skips the ready delay and jumps to the end state, then hides flee and fight anyway, so only
	/// the swap tip and attributes remain visible.
	/// </summary>
	public void HideInteractionBtn()
	{
		this.mIfDelayShowReady = false;
		this.OnShowReadyOver();
		this.mView.FleeBtnListener.SetActive(false);
		this.mView.FightBtnListener.SetActive(false);
	}

	public void HideFightBtn()
	{
		this.mView.FightBtnListener.SetActive(false);
		this.mView.FleeBtnListener.SetActive(false);
		for (int i = 0; i < this.mView.DetailBtnListener.Length; i++)
		{
			this.mView.DetailBtnListener[i].transform.parent.gameObject.SetActive(false);
		}
	}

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
