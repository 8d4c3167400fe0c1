/*
 * Drives the guild-versus-guild combat screen on top of a view component fetched in OpenUI. That
 * view must exist before any other public method runs, since they all read mView. Callers push
 * state in through the Refresh methods: guild banners, names and scores, fort counts with
 * Roman-numeral levels, and altar buff icons. They also open prompts by forwarding to the view's
 * AttackTips and BottomTips panels. A fort action button is placed by SetFortBtn, and Update then
 * keeps it pinned over a map block as the camera moves.
 */
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Guilds;
using WelbeDex.Classes.DataDesc.Serialize;
using ElvaZoEngine.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UI_GuildGVGCombat_Logic : BaseUIView
{
	/// <summary>
	/// Values follow the same order as AltarEffIconName, so each member's numeric value is the
	/// index of its icon name.
	/// </summary>
	public enum GuildAltar
	{
		PhyAtk,
		PhyDef,
		MagAtk,
		MagDef,
		Hp
	}

	private UI_GuildGVGCombat_View mView;

	private List<UI_GuildGVGCombat_Logic.FortData> mFortDataList;

	private List<UI_GuildGVGCombat_Logic.MonsterData> mMonsterDataList;

	private Dictionary<Transform, Transform> mBlockList;

	private List<UI_GuildGVGCombat_FortState_View> mFortList;

	private List<UI_GuildGVGCombat_Monster_View> mMonsterTime;

	private UIEventListener.VoidDelegate mMapDelegate;

	private Camera mMainCamera;

	private Camera mUICamera;

	/// <summary>
	/// Sprite names indexed 0 to 4 in the order physical attack, physical defence, magic attack,
	/// magic defence, HP; RefreshAltars picks one by halo type.
	/// </summary>
	private string[] AltarEffIconName = new string[]
	{
		"physicAtk1",
		"physicDef1",
		"magicAtk1",
		"magicDef1",
		"hp1"
	};

	private string blueName;

	private string redName;

	private Transform mBlockTrans;

	private Vector3 mBlockTemp;

	private GameObject mTween;

	/// <summary>
	/// While the fort button is visible, it follows mBlockTrans on screen. The block's world
	/// position is projected to a viewport point by the main camera and then back into the UI
	/// camera's world space. mBlockTemp caches the last viewport point so the button is moved only
	/// when that point changes.
	/// </summary>
	protected override void Update()
	{
		if (this.mView.FortBtn.activeInHierarchy && this.mBlockTrans != null)
		{
			Vector3 viewportPos = Camera.main.WorldToViewportPoint(this.mBlockTrans.position);
			if (this.mBlockTemp != viewportPos)
			{
				this.mBlockTemp = viewportPos;
				Vector3 position = GUIBridge.Instance.UICamera.ViewportToWorldPoint(viewportPos);
				this.mView.FortBtn.transform.position = position;
				// Local z is zeroed after the move so the button stays on the UI plane, whatever
				// depth the projection gave.
				position = this.mView.FortBtn.transform.localPosition;
				position.z = 0f;
				this.mView.FortBtn.transform.localPosition = position;
			}
		}
	}

	public void OpenUI(Camera main, Camera uiCamera, UIEventListener.VoidDelegate closeDelegate, UIEventListener.VoidDelegate chatDelegate, UIEventListener.VoidDelegate mapDelegate)
	{
		base.OpenUI();
		this.mView = base.GetComponent<UI_GuildGVGCombat_View>();
		// If the prefab lacks the view component, the screen asks its owner to close through
		// closeDelegate and returns with no handlers bound.
		if (this.mView == null)
		{
			closeDelegate(null);
			LogListener.LogError(" GetComponent<UI_GuildGVGCombat_View>()失败，检查prefab!");
			return;
		}
		UIEventListener.Get(this.mView.Quit).onClick = closeDelegate;
		UIEventListener.Get(this.mView.ChatBtn).onClick = chatDelegate;
		UIEventListener.Get(this.mView.GVGMapBtn).onClick = mapDelegate;
		this.mMapDelegate = mapDelegate;
		this.mMainCamera = main;
		this.mUICamera = uiCamera;
	}

	public void CloseUI()
	{
		UIEventListener.Get(this.mView.Quit).onClick = null;
		UIEventListener.Get(this.mView.ChatBtn).onClick = null;
		UIEventListener.Get(this.mView.GVGMapBtn).onClick = null;
		base.ClosedUI(0f);
	}

	/// <summary>
	/// Index 0 of each view array is the blue side and every other index is the red side. Banners
	/// and names are set only when both guilds are given, but scores are always written.
	/// </summary>
	public void RefeshGVGCombat(Guild blueGuild, Guild redGuild, int bluePoint, int redPoint)
	{
		if (blueGuild != null && redGuild != null)
		{
			for (int i = 0; i < this.mView.GuildIcon.Length; i++)
			{
				int idx = (i != 0) ? redGuild.BannerIdx : blueGuild.BannerIdx;
				GuildFlag guildFlagCopy = GuildFlag.GuildFlagFetcher.GetGuildFlagCopy(idx);
				// ui is declared inside the loop, so each async callback captures its own label.
				// The callback re-checks ui because the texture may arrive after the widget is
				// destroyed.
				UITexture ui = this.mView.GuildIcon[i];
				if (guildFlagCopy != null)
				{
					AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GuildFlag, guildFlagCopy.ResName, delegate(Texture tex)
					{
						if (tex != null && ui != null)
						{
							ui.mainTexture = tex;
						}
					});
				}
				else
				{
					TLog.Trace("公会旗帜不存在", new object[0]);
				}
			}
			for (int j = 0; j < this.mView.GuildName.Length; j++)
			{
				string guildName = (j != 0) ? redGuild.Name : blueGuild.Name;
				this.mView.GuildName[j].text = guildName;
			}
		}
		for (int k = 0; k < this.mView.GuildScore.Length; k++)
		{
			int score = (k != 0) ? redPoint : bluePoint;
			this.mView.GuildScore[k].text = score + string.Empty;
		}
		// Flags the buff icon grid to lay out its children again on its next update.
		this.mView.GuildEffParent.repositionNow = true;
	}

	/// <summary>
	/// A counts array shorter than the labels shows "x0" for the missing slots; null leaves the
	/// labels untouched.
	/// </summary>
	public void RefreshFortCount(bool isBlue, int[] counts)
	{
		if (counts == null)
		{
			return;
		}
		UILabel[] fortLabels = (!isBlue) ? this.mView.RedGuildFort : this.mView.BlueGuildFort;
		UILabel[] levelLabels = (!isBlue) ? this.mView.RedGuildLevel : this.mView.BlueGuildLevel;
		for (int i = 0; i < this.mView.BlueGuildFort.Length; i++)
		{
			if (i < counts.Length)
			{
				fortLabels[i].text = "x" + counts[i];
			}
			else
			{
				fortLabels[i].text = "x" + 0;
			}
			if (i < levelLabels.Length)
			{
				// Level labels show the slot's 1-based position as a Roman numeral, so slot 2
				// shows "III".
				levelLabels[i].text = UI_GuildGVGCombat_Logic.Function(i + 1);
			}
		}
	}

	/// <summary>
	/// Moves the shared buff icon grid under the parent of the chosen side's guild icon, at a fixed
	/// offset, and fills it with one icon per known skill id. Existing children are reused in order
	/// before new ones are cloned from GuildEffTemp.
	/// </summary>
	public void RefreshAltars(bool isBlue, Dictionary<int, bool> buffDic)
	{
		Vector3 localPosition = (!isBlue) ? new Vector3(30f, 560f, 0f) : new Vector3(-255f, 560f, 0f);
		int sideIndex = (!isBlue) ? 1 : 0;
		this.mView.GuildEffParent.transform.parent = this.mView.GuildIcon[sideIndex].transform.parent;
		this.mView.GuildEffParent.transform.localScale = Vector3.one * 0.8f;
		this.mView.GuildEffParent.transform.localPosition = localPosition;
		SpecialHaloSkill specialHaloSkill = null;
		Dictionary<int, bool>.Enumerator buffEnum = buffDic.GetEnumerator();
		int effIndex = 0;
		while (buffEnum.MoveNext())
		{
			specialHaloSkill = SpecialHaloSkill.SpecialHaloSkillFetcher.GetSpecialHaloSkillCopy(buffEnum.Current.Key);
			if (specialHaloSkill != null)
			{
				UISprite effIcon;
				// effIndex counts only skills that were found, so an unknown id consumes no icon
				// slot.
				if (effIndex < this.mView.GuildEffParent.transform.childCount)
				{
					effIcon = this.mView.GuildEffParent.transform.GetChild(effIndex).GetComponent<UISprite>();
				}
				else
				{
					effIcon = UnityEngine.Object.Instantiate<UISprite>(this.mView.GuildEffTemp);
					effIcon.transform.parent = this.mView.GuildEffParent.transform;
					effIcon.transform.localPosition = Vector3.zero;
					effIcon.transform.localScale = Vector3.one;
				}
				effIcon.gameObject.name = string.Empty + effIndex;
				effIcon.gameObject.SetActive(true);
				// Only the first entry of the skill's halo list sets the sprite; a skill with an
				// empty list keeps whatever sprite the reused icon had.
				Dictionary<SpecialHaloSkill.SpecialHalo, float>.Enumerator haloEnum = specialHaloSkill.SpecialHaloList.GetEnumerator();
				if (haloEnum.MoveNext())
				{
					float value = haloEnum.Current.Value;
					switch (haloEnum.Current.Key)
					{
					case SpecialHaloSkill.SpecialHalo.PhyAttack:
						effIcon.spriteName = this.AltarEffIconName[0];
						break;
					case SpecialHaloSkill.SpecialHalo.PhyDef:
						effIcon.spriteName = this.AltarEffIconName[1];
						break;
					case SpecialHaloSkill.SpecialHalo.MagAttack:
						effIcon.spriteName = this.AltarEffIconName[2];
						break;
					case SpecialHaloSkill.SpecialHalo.MagDef:
						effIcon.spriteName = this.AltarEffIconName[3];
						break;
					case SpecialHaloSkill.SpecialHalo.ISHP:
						effIcon.spriteName = this.AltarEffIconName[4];
						break;
					default:
						effIcon.spriteName = string.Empty;
						TLog.Trace("配置祭坛类型错误：{0}", new object[]
						{
							haloEnum.Current.Key
						});
						break;
					}
				}
				haloEnum.Dispose();
				// A false flag marks the buff as inactive, so its icon is tinted black; a true
				// flag shows it in white.
				effIcon.color = ((!buffEnum.Current.Value) ? Color.black : Color.white);
				effIndex++;
			}
			else
			{
				TLog.Trace("未找到技能ID：{0}", new object[]
				{
					buffEnum.Current.Key
				});
			}
		}
		buffEnum.Dispose();
	}

	/// <summary>
	/// An empty string clears the label as is. Otherwise the localized chat template is formatted
	/// with an empty argument to get its fixed text. Text that already contains that fixed text is
	/// treated as formatted and shown unchanged, which avoids wrapping it twice.
	/// </summary>
	public void UpdateLastChatTips(string curChat)
	{
		if (curChat == string.Empty)
		{
			this.mView.ChatLabel.text = curChat;
		}
		else
		{
			string fixedText = string.Empty;
			fixedText = LTLocalization.Get(920560009, new object[]
			{
				fixedText
			});
			string chatText;
			if (curChat.Contains(fixedText))
			{
				chatText = curChat;
			}
			else
			{
				chatText = LTLocalization.Get(920560009, new object[]
				{
					GUIBridge.SimplifyChatContent(curChat)
				});
			}
			this.mView.ChatLabel.text = chatText;
		}
	}

	/// <summary>
	/// Binds both fort buttons and picks the attack or the other localized caption. Storing
	/// btnBlock is what lets Update start tracking that block.
	/// </summary>
	public void SetFortBtn(bool isAttack, Transform btnBlock, UIEventListener.VoidDelegate btnDelegate, UIEventListener.VoidDelegate cancleDelegate)
	{
		UIEventListener.Get(this.mView.FortBtn).onClick = btnDelegate;
		UIEventListener.Get(this.mView.FortCancleBtn).onClick = cancleDelegate;
		string btnName = (!isAttack) ? LTLocalization.Get(920980042, new object[0]) : LTLocalization.Get(920980041, new object[0]);
		this.mView.FortBtnName.text = btnName;
		this.mBlockTrans = btnBlock;
		this.mView.FortBtn.gameObject.SetActive(true);
	}

	/// <summary>
	/// mBlockTrans is left as set; Update stops moving the button anyway because it checks that the
	/// button is active in the hierarchy.
	/// </summary>
	public void CloseFortBtn()
	{
		if (this.mView.FortBtn.activeSelf)
		{
			UIEventListener.Get(this.mView.FortBtn).onClick = null;
			this.mView.FortBtn.SetActive(false);
		}
	}

	/// <summary>
	/// Keeps one tween object at a time. A second call before the first finishes replaces mTween,
	/// so the first tween's callback would hide the second object.
	/// </summary>
	private void TweenFinished(UITweener tween)
	{
		if (tween != null)
		{
			this.mTween = tween.gameObject;
			tween.AddOnFinished(new EventDelegate.Callback(this.AniCallBack));
		}
	}

	private void AniCallBack()
	{
		if (this.mTween != null)
		{
			this.mTween.SetActive(false);
			this.mTween = null;
		}
	}

	/// <summary>
	/// The dictionary is created before the null check, so it exists even when nothing is added.
	/// Dictionary.Add throws on a transform already present as a key.
	/// </summary>
	private void AddBlockList(Transform temp1, Transform temp2)
	{
		if (this.mBlockList == null)
		{
			this.mBlockList = new Dictionary<Transform, Transform>();
		}
		if (temp1 == null || temp2 == null)
		{
			return;
		}
		this.mBlockList.Add(temp1, temp2);
	}

	/// <summary>
	/// Buff ids are reduced to their halo types by GetGuildBuffLis. Ids that are not found, or that
	/// have no halo, are dropped, so effs may be shorter than guildBuffId.
	/// </summary>
	public void OpenEnemyFort(bool isBlue, int level, string playerName, int[] guildBuffId, Hero[] heros, long time, long changeTime, int point, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate quitDelegate)
	{
		List<SpecialHaloSkill.SpecialHalo> guildBuffLis = this.GetGuildBuffLis(guildBuffId);
		SpecialHaloSkill.SpecialHalo[] effs = null;
		if (guildBuffLis != null)
		{
			effs = guildBuffLis.ToArray();
		}
		if (this.mView.AttackTips != null)
		{
			this.mView.AttackTips.OpenEnemyFort(isBlue, level, playerName, effs, heros, time, changeTime, point, consentDelegate, quitDelegate);
		}
		this.mView.AttackTips.gameObject.SetActive(true);
	}

	public void OpenMonsterFort(int point, int fighting, Hero[] heros, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate quitDelegate)
	{
		if (this.mView.AttackTips != null)
		{
			this.mView.AttackTips.OpenMonsterFort(point, fighting, heros, consentDelegate, quitDelegate);
		}
		this.mView.AttackTips.gameObject.SetActive(true);
	}

	public void OpenEnemyAltar(bool isEnemy, bool isBlue, string playerName, int[] guildBuffId, int altarBuffID, int fighting, Hero[] heros, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate quitDelegate)
	{
		List<SpecialHaloSkill.SpecialHalo> guildBuffLis = this.GetGuildBuffLis(guildBuffId);
		float buffValue;
		// The altar's own buff keeps its strength: a value of 0.15 becomes percent 15 after
		// scaling and rounding.
		SpecialHaloSkill.SpecialHalo buffState = this.GetBuffState(altarBuffID, out buffValue);
		int percent = Mathf.RoundToInt(buffValue * 100f);
		// A name matching neither stored guild name counts as another player; the tips panel
		// receives the inverse of that flag.
		bool isOtherPlayer = playerName != this.blueName && playerName != this.redName;
		if (this.mView.AttackTips != null)
		{
			this.mView.AttackTips.OpenEnemyAltar(!isOtherPlayer, isBlue, playerName, guildBuffLis.ToArray(), buffState, percent, fighting, heros, consentDelegate, quitDelegate);
		}
		this.mView.AttackTips.gameObject.SetActive(true);
	}

	public void CloseAttackTips(GameObject btn)
	{
		if (this.mView.AttackTips != null)
		{
			this.mView.AttackTips.HideTips(btn);
		}
	}

	public void SetOneBtn(UI_GuildGVGCombat_BottomTips_View.State state, UIEventListener.VoidDelegate openMapDelegate, UIEventListener.VoidDelegate goHomeDelegate)
	{
		if (this.mView.BottomTips != null)
		{
			this.mView.BottomTips.SetOneBtn(state, openMapDelegate, goHomeDelegate);
		}
		this.mView.BottomTips.gameObject.SetActive(true);
	}

	public void SetTwoBtn(bool isFort, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate closeDelegate)
	{
		if (this.mView.BottomTips != null)
		{
			this.mView.BottomTips.SetTwoBtn(isFort, consentDelegate, closeDelegate);
		}
		this.mView.BottomTips.gameObject.SetActive(true);
	}

	public void SetChangeDef(string oldFort, string nowFort, UIEventListener.VoidDelegate openMapDelegate, UIEventListener.VoidDelegate consentDelegate, UIEventListener.VoidDelegate closeDelegate)
	{
		if (this.mView.BottomTips != null)
		{
			this.mView.BottomTips.SetChangeDef(oldFort, nowFort, openMapDelegate, consentDelegate, closeDelegate);
		}
		this.mView.BottomTips.gameObject.SetActive(true);
	}

	public void OnHideBottomTips(GameObject btn)
	{
		if (this.mView.BottomTips != null)
		{
			this.mView.BottomTips.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Always returns a list, empty when guildBuffs is null or no id yields a halo type.
	/// </summary>
	private List<SpecialHaloSkill.SpecialHalo> GetGuildBuffLis(int[] guildBuffs)
	{
		List<SpecialHaloSkill.SpecialHalo> list = new List<SpecialHaloSkill.SpecialHalo>();
		if (guildBuffs != null)
		{
			for (int i = 0; i < guildBuffs.Length; i++)
			{
				float buffValue;
				SpecialHaloSkill.SpecialHalo buffState = this.GetBuffState(guildBuffs[i], out buffValue);
				if (buffState != SpecialHaloSkill.SpecialHalo.None)
				{
					list.Add(buffState);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Looks the buff id up and reports the first halo entry's type, with its value through the out
	/// parameter. When the id is not found or the halo list is empty, it returns None with value 0.
	/// </summary>
	private SpecialHaloSkill.SpecialHalo GetBuffState(int buffID, out float value)
	{
		SpecialHaloSkill specialHaloSkillCopy = SpecialHaloSkill.SpecialHaloSkillFetcher.GetSpecialHaloSkillCopy(buffID);
		value = 0f;
		if (specialHaloSkillCopy != null)
		{
			Dictionary<SpecialHaloSkill.SpecialHalo, float>.Enumerator haloEnum = specialHaloSkillCopy.SpecialHaloList.GetEnumerator();
			if (haloEnum.MoveNext())
			{
				SpecialHaloSkill.SpecialHalo key = haloEnum.Current.Key;
				value = haloEnum.Current.Value;
				haloEnum.Dispose();
				return key;
			}
			haloEnum.Dispose();
			return SpecialHaloSkill.SpecialHalo.None;
		}
		else
		{
			TLog.Trace("未找到对应的技能BUFF!", "SpecialHaloSkill:{0}", new object[]
			{
				buffID
			});
		}
		return SpecialHaloSkill.SpecialHalo.None;
	}

	/// <summary>
	/// Turns a level into a Roman numeral using only X, IX, V, IV and I, which covers 1 to 39.
	/// Levels above 39 give an empty string, and zero or negative levels also give an empty string
	/// because the loop never runs.
	/// </summary>
	public static string Function(int level)
	{
		if (level > 39)
		{
			return string.Empty;
		}
		string[] numerals = new string[]
		{
			"X",
			"IX",
			"V",
			"IV",
			"I"
		};
		int[] numeralValues = new int[]
		{
			10,
			9,
			5,
			4,
			1
		};
		string roman = string.Empty;
		int index = 0;
		// Greedy subtraction over descending values; 14 becomes X then IV, giving "XIV", and 39
		// becomes XXX then IX, giving "XXXIX". The outer loop ends before index passes the last
		// entry because 1 always drains what is left.
		while (level > 0)
		{
			while (level >= numeralValues[index])
			{
				level -= numeralValues[index];
				roman += numerals[index];
			}
			index++;
		}
		return roman;
	}

	/// <summary>
	/// Holds the state of one map block: fort or altar, owning side, fort level, altar type and
	/// strength, and occupant name. The constructor leaves mBlock and mIsPlayer at their defaults.
	/// </summary>
	public class FortData
	{
		public Transform mBlock;

		public bool mIsFort;

		public bool mIsBlue;

		public int mFortLevel;

		public UI_GuildGVGCombat_Logic.GuildAltar mAltarState;

		public float mAltar;

		public string mPlayerName;

		public bool mIsPlayer;

		public FortData(Transform block, bool isFort, bool isBlue, int fortLevel, UI_GuildGVGCombat_Logic.GuildAltar altarState, float altar, string playerName)
		{
			this.mIsFort = isFort;
			this.mIsBlue = isBlue;
			this.mFortLevel = fortLevel;
			this.mAltarState = altarState;
			this.mAltar = altar;
			this.mPlayerName = playerName;
		}
	}

	/// <summary>
	/// Holds a monster block's time and icon name. Each refresh also sets IsPlayer back to true.
	/// </summary>
	public class MonsterData
	{
		public long mTime;

		public string mMonsterIcon;

		public Transform mBlock;

		public bool IsPlayer;

		public MonsterData(long time, string monsterIcon)
		{
			this.RefeshData(time, monsterIcon);
		}

		public void RefeshData(long time, string monsterIcon)
		{
			this.mTime = time;
			this.mMonsterIcon = monsterIcon;
			this.IsPlayer = true;
		}
	}
}
