/*
 * Shows one endless-tower level as a challenge panel: which controls are visible for its lock,
 * pass or challenge state, the opposing monsters and their combined fighting power, up to three
 * chest rewards, and an optional special-rule row. Callers go through SetValue, which stores the
 * state first, because SetChallengeValue and InitHeros branch on it. Reward icons and the reward
 * row's base position are cached on the first call and reused on later calls. Monster slots are
 * reused child objects of the boss or hero parent, and any slots left over are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_EndlessTower_FightPanel : MonoBehaviour
{
	public UISprite VaildInfoParent;

	public UILabel Level;

	public Transform LockObj ;

	public UIGrid SpecialParent;//条件队列父节点

	public UIGrid DieHeroParent;//挑战者列表英雄死亡队列父节点

	public GameObject BossParent;//boss挑战者列表父节点

	public GameObject HerosParent;//挑战者列表父节点

	public UISprite MatchBg;//对手阵容

	public UILabel MatchLable;//对手阵容

	public UILabel FightPoint;//战斗力值

	public Transform RewardsParent; // 奖励列表父节点

	public GameObject HeirloomObj; // 传家宝obj

	public GameObject Btn;//开始挑战按钮

	public UILabel FreeDsc;//免费描述文本

	public Transform FreeObj;

	public GameObject LevelComplet;//已完成obj

	public UIGrid playerParent;

	public UILabel playerFight;

	public GameObject ChangePlayerBtn;
	public UIGrid heirloomParent;
	public GameObject ChangeHeirloomBtn;

	private List<UI_Goods_Element> mRewards = null; 

	private UI_EndlessTower_Logic.LevelState mState;

	private Vector3? mRewardsBasePos = null;

	public List<UI_Goods_Element> Rewards
	{
		get { return mRewards; }
	}

	public int EnemyFightPoint
	{
		// Reads back the total that InitHeros wrote into FightPoint; if the text does not parse,
		// TryParse leaves the result at 0.
		get { int result; int.TryParse(FightPoint.text, out result); return result; }
	}

	public void SetValue(UI_EndlessTower_Logic.LevelState state,EndlessTowerActivity towerInfo, int[,] monsterinfo, int[] specialRuleData)
	{
		// The state must be set before the challenge data, since the special-rule row, the HP bars
		// and the death markers all read mState.
		SetLevelState (state);
		SetChallengeValue (towerInfo,towerInfo.IsBoss,monsterinfo, specialRuleData);
	}

	private void SetLevelState(UI_EndlessTower_Logic.LevelState state)
	{
		// The state is stored even when LockObj is absent, so a panel without lock widgets still
		// lays out its monsters by state.
		mState = state;
		if(LockObj == null)
			return;
		switch(state)
		{
		case UI_EndlessTower_Logic.LevelState.Lock:
			LockObj.gameObject.SetActive(true);
			FreeObj.gameObject.SetActive(false);
			Btn.gameObject.SetActive(false);
			LevelComplet.gameObject.SetActive(false);
			break;
		case UI_EndlessTower_Logic.LevelState.Pass:				
			LockObj.gameObject.SetActive(false);
			FreeObj.gameObject.SetActive(true);
			Btn.gameObject.SetActive(false);
			LevelComplet.gameObject.SetActive(true);
			break;
		case UI_EndlessTower_Logic.LevelState.OnChallenge:				
			LockObj.gameObject.SetActive(false);
			FreeObj.gameObject.SetActive(true);
			Btn.gameObject.SetActive(true);
			LevelComplet.gameObject.SetActive(false);
			break;
		default:
			LogListener.LogError (state + LTLocalization.Get (920050044));
			break;
		}
	}

	private void SetChallengeValue(EndlessTowerActivity towerInfo,bool isBoss,int[,] monsterinfo,int[] specialRuleData)
	{
		if(towerInfo == null)
			return;
		// The free description uses Level - 1; for example, level 5 passes 4.
		Level.text = LTLocalization.Get(920050022,new object[]{ towerInfo.Level.ToString()});
		if(FreeDsc != null)
			FreeDsc.text = LTLocalization.Get(920050023,new object[]{ (towerInfo.Level - 1).ToString()});

		if(SpecialParent != null)
		{
			// The special-rule row appears only while the level is being challenged, so it is
			// hidden for locked and passed levels.
			SpecialParent.gameObject.SetActive (mState == UI_EndlessTower_Logic.LevelState.OnChallenge);
		}
		if(mState == UI_EndlessTower_Logic.LevelState.OnChallenge && SpecialParent != null)
		{
			//生成特殊规则
			GUIBridge.Instance.CreateSpecialBuff(specialRuleData,SpecialParent.transform, 1);
		}
		if(HerosParent != null)
		{
			//设置挑战者列表
			InitHeros (towerInfo,monsterinfo);
		}

		// The chest's AppearanceIdx lists the goods to show, and AppearanceAmount gives the count
		// for the entry at the same index.
		Chest chestData = Goods.GoodsFetcher.GetGoodsCopy(towerInfo.ChestIdx) as Chest;//战斗通关奖励礼包

		int rewardCount = Mathf.Min(chestData.AppearanceIdx.Length, 3); // 最多显示3个
		Goods goodsData = null;

		bool hasHeirloom = false; // 传家宝标记
		// Icons are created only once, sized to the first chest's entry count. A later chest with
		// more entries still shows only that many icons, because the loop below runs over
		// mRewards.Count.
		if(mRewards == null)
		{
			//生成奖励图标
			mRewards = GUIBridge.Instance.CreateGoodsElementList(RewardsParent, rewardCount, 1f); // max 3

			//调整奖励图标布局和字体颜色
			ProcessRewards();
		}
		//设置奖励图标的数据
		for(int i = 0; i < mRewards.Count; i++)
		{
			// Icons beyond this chest's entries are hidden; AppearanceAmount must have at least as
			// many entries as AppearanceIdx.
			mRewards[i].gameObject.SetActive(i < rewardCount);
			if(i >= rewardCount)
				continue;
			goodsData = Goods.GoodsFetcher.GetGoodsCopy(chestData.AppearanceIdx[i]);
			if(goodsData != null)
			{
				if(goodsData.GType == Goods.GoodsType.HEIRLOOM)
					hasHeirloom = true; // 传家宝
				// GetGoodsCopy returns a copy here, so setting Count only changes this icon's
				// data.
				goodsData.Count = chestData.AppearanceAmount[i];
				mRewards[i].SetValue(goodsData, false);
				mRewards[i].name = goodsData.Idx.ToString();
			}
			else
			{
				LogListener.LogError("千层塔战斗通关奖励id有误 idx = " + chestData.AppearanceIdx[i]);
			}
		}

		UIGrid rewardGrid = RewardsParent.GetComponent<UIGrid>();
		if(rewardGrid != null)
		{
			rewardGrid.Reposition();
		}
		if(monsterinfo != null)
		{
			// The boss flag decides the backdrop sprite and the title text; for example, a boss
			// level gets the boss sprite and string 920950036.
			MatchBg.spriteName = isBoss ? "shilianduishou2-boss" : "shilianduishou1";
			MatchLable.text = isBoss ? LTLocalization.Get(920950036) : LTLocalization.Get(920050024);
			HeirloomObj.SetActive(hasHeirloom);
			RewardsParent.gameObject.SetActive(true);
			// 传家宝的偏移
			if(mRewardsBasePos == null)
				mRewardsBasePos = RewardsParent.transform.localPosition;
			Vector3 v = mRewardsBasePos.Value;
			RewardsParent.transform.localPosition = hasHeirloom ? new Vector3(v.x + 90f, v.y, v.z) : v;
		}
	}

	private void InitHeros(EndlessTowerActivity towerInfo,int[,] monsterinfo)
	{
		if(DieHeroParent != null)
		{
			// A monster array with zero rows shows every death marker, so the whole lineup is
			// drawn as defeated.
			bool visible = monsterinfo.GetLength(0) == 0;
			for(int i = 0; i < DieHeroParent.transform.childCount; i++)
			{
				((Transform)DieHeroParent.transform.GetChild(i)).gameObject.SetActive(visible);
			}
		}

		// Exactly one row counts as a boss fight and uses the separate boss container; two or more
		// rows use the normal hero container.
		bool isBoss = monsterinfo.GetLength(0) == 1;
		Transform parent = isBoss ? BossParent.transform : HerosParent.transform;
		BossParent.SetActive(isBoss);
		HerosParent.SetActive(!isBoss);
		Hero hero = null;
		UI_Hero_Element_Logic element;
		int totalFightPoint = 0;
		// Each row holds the monster idx in column 0 and its current HP in column 1.
		for (int i = 0; i < monsterinfo.GetLength(0); i++)
		{
			// 怪物idx
			hero = Hero.HeroFetcher.GetHeroCopy(monsterinfo[i,0]);
			if(hero != null)
			{
				// The level defaults to 1 when MonsterLevel has no entry for this row; otherwise
				// the level at the same index is used. It is applied before CalculatedProperties,
				// so FightingPoint reflects it.
				hero.Level = 1;
				if(i < towerInfo.MonsterLevel.Length)
				{
					hero.Level = towerInfo.MonsterLevel[i];
				}
				hero.CalculatedProperties(null);
				totalFightPoint+=hero.FightingPoint;
				// An existing child in slot i is reused, and a new element is created only when
				// the container has too few children.
				if(parent.childCount > i)
				{
					element = ((Transform)parent.GetChild(i)).GetComponent<UI_Hero_Element_Logic>();
				}
				else
				{
					element = GUIBridge.Instance.CreateHeroElement(parent);
				}
				if(element != null)
				{
					element.SetValue(hero,false,false,null);
					element.gameObject.SetActive(true);
					switch(mState)
					{
					case UI_EndlessTower_Logic.LevelState.Pass:
						// For a passed level, the death marker for slot i replaces the monster
						// icon, but only when that many markers exist.
						if(DieHeroParent != null && i < DieHeroParent.transform.childCount)
						{
							((Transform)DieHeroParent.transform.GetChild(i)).gameObject.SetActive(true);
							element.gameObject.SetActive(false);
						}
						break;
					case UI_EndlessTower_Logic.LevelState.OnChallenge:
						int hp = monsterinfo[i,1];
						// An HP of 0 is read as full health, so untouched monsters show MaxHp.
						if(hp == 0)
						{
							hp = element.hero.MaxHp;
						}
						element.SetHeroHP(true, hp, 0, false, null);
						element.gameObject.SetActive(true);
						break;
					default:
						break;
					}
				}
			}
			else
			{
				((Transform)DieHeroParent.transform.GetChild(i)).gameObject.SetActive(true);
			}
		}
		// Slots beyond the current monster count keep their objects from an earlier, larger
		// lineup, so they are hidden here.
		for (int i = monsterinfo.GetLength(0); i < parent.childCount; i++)
		{
			parent.GetChild(i).gameObject.SetActive(false);
		}
		FightPoint.text = "" + totalFightPoint;
		// Only the hero grid is repositioned, even when the boss container is the one in use.
		UIGrid grid = HerosParent.GetComponent<UIGrid>();
		if(grid != null)
		{
			grid.Reposition();	
		}
		if(DieHeroParent != null)
		{
			DieHeroParent.enabled = true;
		}
	}

	private void ProcessRewards()
	{
		if(mRewards == null || mRewards.Count == 0)
			return;
		for(int i = 0; i < mRewards.Count; i++)
		{
			// This runs once, right after the icons are created. It resets each icon's transform,
			// puts its name label 70 units below it at 1.3x scale, gives the name white text with
			// a brown outline, and enlarges the count label.
			mRewards[i].transform.localPosition = Vector3.zero;
			mRewards[i].transform.localScale = Vector3.one;
			mRewards[i].Name.transform.localPosition = Vector3.down * 70;
			mRewards[i].Name.transform.localScale = Vector3.one * 1.3f;
			mRewards[i].Name.color = Color.white;
			mRewards[i].Name.effectStyle = UILabel.Effect.Outline8;
			mRewards[i].Name.effectColor = new Color(75/255f, 24/255f, 0f);
			mRewards[i].CountLabel.transform.localScale = Vector3.one * 1.6f;
		}
	}
}
