/*
 * Drives one slot of a skill-card group, switching its display between normal, empty and locked.
 * Init caches the view component and must run before any other method, since the rest dereference
 * it. The three state setters record CurState, toggle the two tip widgets, reset the card's alpha
 * or raise a tip's depth, and call GUIBridge on the card's GameObject.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_SkillCardGroup_SingleCard_Logic : MonoBehaviour
{
	public enum SkillCardState : int
	{
		Normal = 0,
		Empty = 1,
		Lock = 2
	}

	/// <summary>
	/// Reads Normal until a setter runs, because the backing field starts at zero.
	/// </summary>
	public UI_SkillCardGroup_SingleCard_Logic.SkillCardState CurState { get { return this.mCurState; } }

	private UI_SkillCardGroup_SingleCard_View mView;
	private UI_SkillCard_Logic mSkillCard;
	private UI_SkillCardGroup_SingleCard_Logic.SkillCardState mCurState;

	/// <summary>
	/// Init single card
	/// </summary>
	/// <param name="heroPortrait">hero portrait</param>
	/// <param name="skill">skill desc</param>
	public void Init(string heroPortrait, Skill skill)
	{
		this.mView = this.gameObject.GetComponent<UI_SkillCardGroup_SingleCard_View>();

		// Repeated Init calls reuse the same card component instead of adding another one.
		if (this.mSkillCard == null)
		{
			this.mSkillCard = this.mView.SkillCard.gameObject.AddComponent<UI_SkillCard_Logic>();
		}

		this.mSkillCard.SetValue(skill, UI_SkillCard_Logic.CardState.Free, heroPortrait);
	}

	/// <summary>
	/// Set skill card state to lock. This will close the card click event
	/// </summary>
	public void SetLockState()
	{
		this.mCurState = UI_SkillCardGroup_SingleCard_Logic.SkillCardState.Lock;
		
		this.mView.EmptyTips.gameObject.SetActive(false);

		this.mView.LockTips.gameObject.SetActive(true);
		
		UIWidget[] widgeList = this.mView.SkillCard.GetComponentsInChildren<UIWidget>();
		// Depth trace: child depths 3, 5 and 4 give a max of 5, so LockTips gets 6 and its
		// background sprite gets 7, drawing both above the card. Starting from 0 means
		// all-negative depths still give LockTips a depth of 1.
		int nowMaxDepth = 0; 
		
		for (int i = 0; i < widgeList.Length; i++)
		{
			nowMaxDepth = Mathf.Max(nowMaxDepth, widgeList[i].depth);
		}
		
		nowMaxDepth ++; 
		
		this.mView.LockTips.depth = nowMaxDepth; 
		this.mView.LockTips.alpha = 1f; 
		this.mView.LockTips.color = Color.black;
		
		// Requires LockTips to have at least one child, since GetChild(0) throws otherwise. The
		// null check only covers a first child that has no UISprite.
		UISprite bgSprite = this.mView.LockTips.transform.GetChild(0).GetComponent<UISprite>();
		
		if (bgSprite != null)
		{
			nowMaxDepth ++;
			bgSprite.depth = nowMaxDepth;
			bgSprite.color = Color.white;
			bgSprite.alpha = 1f;
		}
		
		this.mView.SkillCard.gameObject.SetActive(true);

		GUIBridge.DeactiveCollider(this.mView.SkillCard.gameObject);
	}

	/// <summary>
	/// set equip skill card to empty state.
	/// </summary>
	public void SetEmptyState()
	{
		this.mCurState = UI_SkillCardGroup_SingleCard_Logic.SkillCardState.Empty; 

		this.mView.LockTips.gameObject.SetActive(false);
		
		this.mView.EmptyTips.gameObject.SetActive(true);

		GUIBridge.ActiveBtn(this.mView.SkillCard.gameObject, true, Color.white);
		
		UIWidget[] widgeList = this.mView.SkillCard.GetComponentsInChildren<UIWidget>();
		int nowMaxDepth = 0;
		
		for (int i = 0; i < widgeList.Length; i++)
		{
			// If EmptyTips sits under SkillCard, skipping it by name keeps its own earlier depth
			// from raising the new depth on every call. Any widget sharing that name is also
			// skipped.
			if (this.mView.EmptyTips.name == widgeList[i].name)
			{
				continue;
			}
			
			nowMaxDepth = Mathf.Max(nowMaxDepth, widgeList[i].depth);
		}
		
		nowMaxDepth ++;

		this.mView.EmptyTips.depth = nowMaxDepth;
		this.mView.EmptyTips.alpha = 1f;
		
		this.mView.SkillCard.gameObject.SetActive(true);

		GUIBridge.DeactiveCollider(this.mView.SkillCard.gameObject);
	}

	/// <summary>
	/// Set skill card state to normal.
	/// </summary>
	public void SetNormalState()
	{
		this.mCurState = UI_SkillCardGroup_SingleCard_Logic.SkillCardState.Normal; 

		this.mView.EmptyTips.gameObject.SetActive(false);
		
		this.mView.LockTips.gameObject.SetActive(false);
		
		GUIBridge.ActiveBtn(this.mView.SkillCard.gameObject, false, Color.white);

		UIWidget widget = this.mView.SkillCard.GetComponent<UIWidget>();

		// Adds a UIWidget if none exists so the card's alpha can be reset to 1.
		if (widget == null)
		{
			widget = this.mView.SkillCard.gameObject.AddComponent<UIWidget>();
		}

		widget.alpha = 1f;

		this.mView.SkillCard.gameObject.SetActive(true);
	}

	public void ShowSkillCard()
	{
		this.mView.SkillCard.gameObject.SetActive(true);
	}

	public void HideSkillCard()
	{
		this.mView.SkillCard.gameObject.SetActive(false);
	}

	public void OnDestroy()
	{
		if (this.mView != null)
		{
			this.mView = null;
		}
		
		if (this.mSkillCard != null)
		{
			this.mSkillCard = null;
		}
	}

    /// <summary>
    /// A card set here is kept by Init, which then only calls SetValue on it.
    /// </summary>
    public UI_SkillCard_Logic SkillCard
    {
        get { return this.mSkillCard; }
        set { this.mSkillCard = value; }
    }
}
