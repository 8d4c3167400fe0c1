/*
 * Fills one member slot of a guild task team. Init resets the slot and either shows a hero with a
 * badge sprite for the player or a named partner, or leaves an empty slot that, until the player
 * has chosen, carries an inactive selectable effect from CreateEffect and calls selectHeroDelegate
 * on click. EnterBottingState later removes that effect and the slot's own UIPanel and lowers
 * widget depths, so the slot's widgets are drawn by the nearest parent panel.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using System;
using WelbeDex.Mode;
using static SceneBridge;
using UnityEngine;

public class UI_GuildTask_MemberLogic : MonoBehaviour
{
	public UI_GuildTask_MemberView View
	{
		get
		{
			return this.mView;
		}
	}

	public void Init(Hero hero, bool isPlayer, bool playerSelected, string parterName, Hero.Profession prof, int attriValue, UIEventListener.VoidDelegate selectHeroDelegate)
	{ 
		this.mView = base.gameObject.GetComponent<UI_GuildTask_MemberView>();
		if (this.mView == null)
		{
			return;
		}
		this.mView.TeammateType.gameObject.SetActive(false);
		this.mView.HeroInfo.mHeroName.gameObject.SetActive(true);
		this.mView.HeroInfo.mHeroIcon.name = ((int)prof).ToString();
		UIEventListener.Get(this.mView.HeroInfo.mHeroIcon.gameObject).onClick = null;
        // Any effect left from a previous Init is destroyed at once so the slot can be refilled.
        if (this.mView.SelectableEffect != null)
        {
            UnityEngine.Object.DestroyImmediate(this.mView.SelectableEffect);
        }
        // 填充英雄数据
        if (hero != null)
		{
			this.mView.HeroInfo.mHeroIcon.gameObject.AddComponent<UIDragScrollView>();
			this.mView.HeroInfo.SetValue(hero, false);
			this.mView.HeroInfo.mType.gameObject.SetActive(false);
			this.mView.HeroInfo.DisplayAttributeValue[0].gameObject.SetActive(false);
			this.mView.HeroInfo.DisplayAttributeIcon[0].gameObject.SetActive(false);
			this.mView.TeammateType.gameObject.SetActive(true);
			this.mView.HeroInfo.mHeroName.text = parterName;
			// The player's own hero is marked chosen and gets the PlayerSelfIcon sprite; other
			// heroes get the OtherPlayerIcon sprite only when parterName is non-empty, otherwise
			// the badge keeps whatever sprite it had.
			if (isPlayer)
			{
				this.mView.HeroInfo.SetChoose(true);
				this.mView.TeammateType.spriteName = "xuqiuyongshi2";
			}
			else if (parterName != string.Empty)
			{
				this.mView.TeammateType.spriteName = "xuqiuyongshi1";
			}
		}
		else
		{
            this.mView.HeroInfo.mHeroName.gameObject.SetActive(false);
            if (!playerSelected)
            {
                // Created only while the player has not chosen yet, then kept inactive.
                this.mView.SelectableEffect = CreateEffect("Fx_ui_expedition_task_hero", this.mView.HeroInfo.mHeroIcon.transform);
                this.mView.SelectableEffect.SetActive(false);
            }
			if (!playerSelected)
			{
				UIEventListener.Get(this.mView.HeroInfo.mHeroIcon.gameObject).onClick = selectHeroDelegate;
			}
			else
			{
				UIEventListener.Get(this.mView.HeroInfo.mHeroIcon.gameObject).onClick = null;
			}
		}
		// The star row is hidden for both filled and empty slots.
		this.mView.HeroInfo.mStar[0].transform.parent.gameObject.SetActive(false);
	}

    // 创建特效
    private GameObject CreateEffect(string effectResName, Transform parent)
    {
        GameObject snapShotEffect = GUIBridge.Instance.CreatEffect(effectResName);
        if (snapShotEffect != null)
        {
            snapShotEffect.SetActive(false);
            snapShotEffect.transform.parent = parent;
            snapShotEffect.transform.localScale = Vector3.one;
            snapShotEffect.transform.localPosition = Vector3.zero;
            snapShotEffect.SetActive(true);
        }
        else
        {
            LogListener.LogWarning("生成特效[" + effectResName + "]失败！");
        }
        return snapShotEffect;
    }

	public void Hide()
	{
		this.mView.HeroInfo.gameObject.SetActive(false);
	}

	public void EnterBottingState()
	{
        // 移除选中效果
        if (this.mView.SelectableEffect != null)
        {
            // Destroy is deferred to the end of the frame, unlike the immediate destroy in Init.
            UnityEngine.Object.Destroy(this.mView.SelectableEffect);
        }

		this.mView.HeroInfo.mHeroName.gameObject.SetActive(true);
		UIWidget[] componentsInChildren = this.mView.HeroInfo.GetComponentsInChildren<UIWidget>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i] != null)
			{
				// Every widget under HeroInfo drops by 10 in depth before the HeroInfo UIPanel
				// below is removed.
				componentsInChildren[i].depth -= 10;
			}
		}
		UIPanel component = this.mView.HeroInfo.GetComponent<UIPanel>();
		if (component != null)
		{
			UnityEngine.Object.Destroy(component);
		}
	}

	private string ActivedParterIcon = "anniu21";

	private string InactivedParterIcon = "anniu22";

	/// <summary>
	/// These sprite names are the same strings Init assigns as literals.
	/// </summary>
	public const string OtherPlayerIcon = "xuqiuyongshi1";

	public const string PlayerSelfIcon = "xuqiuyongshi2";

	private UI_GuildTask_MemberView mView;
}
