/*
 * Shows a hero's skill cards in three rows (normal, unique, super) and lets the player move filled
 * slots between rows. SetHeroCard builds the rows. It reuses child objects or clones a template,
 * gives each slot a Locked, Empty or Free state from the hero's level limits and pool counts, and
 * picks which cards are visible. StartDrag enters allocation mode: Update makes the picked Free
 * card follow the pointer, and OnDropOut moves one count from the card's row into an Empty slot of
 * the row it lands on. AutoExchangCard makes the same move along an iTween arc, queueing work that
 * AutoAniEnd consumes. SetHeroCard must run before any drag method, because it sets up mView, the
 * card lists and mHero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;
using static WelbeDex.Classes.DataDesc.Serialize.Skill;
/// <summary>
/// Ui Action Logic
/// </summary>
public class UI_SkillCardGroupManager_Logic:MonoBehaviour
{
	
	#region Fields and Properties

	/// <summary>
	/// Set by Init on the first SetHeroCard call. Until then it is null, and the drag, blur and
	/// reposition methods would fail.
	/// </summary>
	private UI_SkillCardGroupManager_View mView = null;
    /// <summary>
    /// 普通技能卡牌
    /// </summary>
    private List<UI_SkillCard_Logic> NormalCardList = null;
    /// <summary>
    /// 特色技能卡牌
    /// </summary>
    private List<UI_SkillCard_Logic> UniqueCardList = null;
    /// <summary>
    /// 必杀技能卡牌
    /// </summary>
    private List<UI_SkillCard_Logic> SuperCardList = null;
    /// <summary>
    /// 卡牌起始深度
    /// </summary>
    private int OrignDepth = 0;//=UI_Root的深度 +  技能分配按钮深度 + 即将排序层次 + 滚动条深度
    /// <summary>
    /// Depth step between neighbouring cards. GetCardByIndex gives a clone at slot index the base
    /// depth index * DifferenceDepth + OrignDepth. For example, with OrignDepth 10 and a step of 3,
    /// slot 2 starts at depth 16.
    /// </summary>
    private int DifferenceDepth = 1;//卡牌上面层次差

    /// <summary>
    /// Number of filled (Free) slots per row. They are seeded from hero.SkillCardPool indices 0, 1
    /// and 2, and OnDropOut shifts them by one per successful move.
    /// </summary>
    private int mNormalCard = 0;
    private int mUniqueCard = 0;
    private int mSuperCard = 0;

    /// <summary>
    /// Builds a new array on each read, in the order normal, unique, super, which matches the
    /// SkillCardPool indices these counts were read from.
    /// </summary>
    public int[] SkillPool
    {
        get
        {
            return new int[] { mNormalCard, mUniqueCard, mSuperCard };
        }
    }

    /// <summary>
    /// Kept from SetHeroCard because SetCardColliderState and RestCardSort read its
    /// SkillCardPoolLimit lengths and skill lists.
    /// </summary>
    private WelbeDex.Classes.DataDesc.Serialize.Hero mHero = null;

    /// <summary>
    /// Created lazily by ShowCardFX and reused after that. Every OnDropOut hides it first, so it
    /// only stays visible until the next drop.
    /// </summary>
    private GameObject cardFX = null;
    /// <summary>
    /// 卡片克隆
    /// </summary>
    private GameObject mSkillCardTemp = null;

    /// <summary>
    /// 正在拖拽的卡牌
    /// </summary>
    private UI_SkillCard_Logic mDragObj = null;

    /// <summary>
    /// 拖拽结束回调，主要用于拖拽结束后，UI_HeroAttr_Logic 控件的刷新
    /// </summary>
    private UIEventListener.VoidDelegate mOnDragEnd = null;

    /// <summary>
    /// True between StartDrag and StopDrag. It gates OnDragStart and Update, and it decides whether
    /// SetListAniState plays the card tweens or stops them.
    /// </summary>
    private bool mIsStartDrag = false;

    /// <summary>
    /// mTaretParent and mMoveCard are parallel FIFO queues. AutoExchangCard appends a drop target
    /// and a moving card together, and AutoAniEnd consumes index 0 of both. mMoveCard also keeps a
    /// card that is already moving from being chosen again.
    /// </summary>
    private List<GameObject> mTaretParent = null;
    private List<GameObject> mMoveCard = null;
	#endregion
	
	#region Function
    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        mView = GetComponent<UI_SkillCardGroupManager_View>();
        NormalCardList = new List<UI_SkillCard_Logic>();
        UniqueCardList = new List<UI_SkillCard_Logic>();
        SuperCardList = new List<UI_SkillCard_Logic>();
        // Cards start one depth above the cancel button, so the button never draws over them.
        OrignDepth = mView.CancelAllocBtn.GetComponent<UIWidget>().depth + 1;

    }
    /// <summary>
    /// 设置英雄技能卡牌
    /// </summary>
    /// <param name="hero">英雄</param>
    /// <param name="onClick">单击的相应事件</param>
    public void SetHeroCard(WelbeDex.Classes.DataDesc.Serialize.Hero hero, UIEventListener.VoidDelegate onClick)
    {
        // Lazy initialisation on the first call. The second check returns early if this GameObject
        // has no view component.
        if (mView == null)
        {
            Init();
        }
        if (mView == null)
        {
            return;
        }

        mHero = hero;
        // Hides every card left from the previous hero. GetCardByIndex reactivates only the slots
        // this hero needs.
        CloseCardShow();
      
        mNormalCard = hero.SkillCardPool[0];
        mUniqueCard = hero.SkillCardPool[1];
        mSuperCard = hero.SkillCardPool[2];

        // The template is created once and parented under NormalSkillParent, so it can itself be
        // returned as a normal-row card. The onClick handler is attached only when a card object
        // is first created; cards reused on later calls keep their original handler.
        if (mSkillCardTemp == null)
        {
            mSkillCardTemp = GUIBridge.Instance.OpenUISync(GUIBridge.UI_SkillCard, mView.NormalSkillParent);
            if (mSkillCardTemp != null)
            {
                mSkillCardTemp.transform.SetParent(mView.NormalSkillParent);
                mSkillCardTemp.transform.localPosition = Vector3.zero;
                mSkillCardTemp.transform.localScale = Vector3.one;
                UIEventListener.Get(mSkillCardTemp).onClick = onClick;
                mSkillCardTemp.AddComponent<UI_SkillCard_Logic>();
                //生成一个卡牌预制体，计算里根的差值
                DifferenceDepth=mSkillCardTemp.transform.GetRootDifferenceDepth() - 2;//卡牌深度计算的时候，本身有两个根，自己根和UI_Root根
                // Lays out the template's widget depths starting at OrignDepth, the depth a card
                // at slot 0 would get.
                mSkillCardTemp.transform.NormalizeChildrenDepth(OrignDepth);

            }
        }
        // Holds the unlock level of slot 0 only when slot 0 is still locked, and stays 0
        // otherwise. The later check cardLimitLeve <= hero.Level is therefore true whenever the
        // first slot is open.
        int cardLimitLeve=0;
        UI_SkillCard_Logic skillCard = null;
        List<UI_SkillCard_Logic.CardState> NormalCardStateList = new List<UI_SkillCard_Logic.CardState> ();
        int OpenNormalCount = 0;
        #region 设置普通技能卡牌
        // A slot whose limit is above the hero's level is Locked. Otherwise the slot is Free if
        // its index is below the pool count, and Empty if not. For example, limits [1,1,10], level
        // 5 and mNormalCard 1 give Free, Empty, Locked.
        for (int i = 0; i < hero.SkillCardPoolLimit[0].Length; i++)
        {
            skillCard = GetCardByIndex(mView.NormalSkillParent, i, onClick);
            if (skillCard != null)
            {
                if (hero.SkillCardPoolLimit[0][i] > hero.Level)//等级不够
                {
                    if (i == 0)//开卡牌的等级，都是按顺序添加的
                    {
                        cardLimitLeve = hero.SkillCardPoolLimit[0][i];
                    }
                    NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Locked);
                }
                else
                {
                    if (mNormalCard <= i)
                    {
                        NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Empty);
                    }
                    else
                    {
                        NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Free);
                        OpenNormalCount++;
                    }
                }
                // The list only ever grows, so objects made for an earlier hero are reused by slot
                // index.
                if (i >= NormalCardList.Count)
                {
                    NormalCardList.Add(skillCard);
                }
            }
        }
        // Sorting to Locked, Empty, Free and then applying states by position means the card at
        // position i takes the i-th sorted state, not its own slot's state. The example above
        // becomes Locked, Empty, Free from left to right.
        CardStateSort(NormalCardStateList);
        for (int i = 0; i < NormalCardStateList.Count; i++)
        {
            NormalCardList[i].SetValue(hero.SkillList[(int)SkillType.Normal], NormalCardStateList[i], hero.Icon);
        }
        if (cardLimitLeve <= hero.Level)
        {
            mView.NormalSkillLabel.text = LTLocalization.Get(920410012);
            ShowLockType(false, mView.NormalSkillLabel);
            bool active=false;
		    // If any slot is Free, only the Free cards stay visible. With none Free, only the last
		    // position stays visible. That position then holds an Empty card, because this branch
		    // means slot 0 is unlocked.
		    if(OpenNormalCount>0){
				for (int i = 0; i < hero.SkillCardPoolLimit[0].Length; i++)
				{//判断开卡池数和空卡池
					active=NormalCardList[i].State==UI_SkillCard_Logic.CardState.Free;
					NormalCardList[i].gameObject.SetActive(active);
				}
			}else{
				for (int i = 0; i < hero.SkillCardPoolLimit[0].Length; i++)
				{//所有都没有开启
					active=i==hero.SkillCardPoolLimit[0].Length-1;
					NormalCardList[i].gameObject.SetActive(active);
				}
			}
        }
        else
        {
            // Slot 0 is locked here, so the sorted list has Locked at position 0. Only that card
            // stays visible, and the label shows the unlock level.
            mView.NormalSkillLabel.text = LTLocalization.Get(920600021,cardLimitLeve);
            ShowLockType(true, mView.NormalSkillLabel);
            for (int i = 0; i < hero.SkillCardPoolLimit[0].Length; i++)
            {//只激活第一张
                NormalCardList[i].gameObject.SetActive(i == 0);
            }
        }
        #endregion
		// Resets the shared locals for the next row. NormalCardStateList is reused for the unique
		// and super rows despite its name.
		cardLimitLeve=0;
		skillCard=null;
		NormalCardStateList.Clear();
        OpenNormalCount = 0;
		#region 设置特色技能卡牌
        // Same algorithm as the normal row, using limit set 1, mUniqueCard and UniqueSkillParent.
        for (int i = 0; i < hero.SkillCardPoolLimit[1].Length; i++)
        {
            skillCard = GetCardByIndex(mView.UniqueSkillParent, i, onClick);
            if (skillCard != null)
            {
                if (hero.SkillCardPoolLimit[1][i] > hero.Level)
                {
                    if (i == 0)//开卡牌的等级，都是按顺序添加的
                    {
                        cardLimitLeve = hero.SkillCardPoolLimit[1][i];
                    }
                    NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Locked);
                }
                else
                {
                    if (mUniqueCard <= i)
                    {
                        NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Empty);
                    }
                    else
                    {
                        NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Free);
                        OpenNormalCount++;
                    }
                }
                if (i >= UniqueCardList.Count)
                {
                    UniqueCardList.Add(skillCard);
                }
            }
        }
        CardStateSort(NormalCardStateList);
        for (int i = 0; i < NormalCardStateList.Count; i++)
        {
            UniqueCardList[i].SetValue(hero.SkillList[(int)SkillType.Unique], NormalCardStateList[i], hero.Icon);
        }
        if (cardLimitLeve <= hero.Level)
        {
            mView.UniqueSkillLabel.text = LTLocalization.Get(920410013);
            ShowLockType(false, mView.UniqueSkillLabel);
            bool active=false;
		    if(OpenNormalCount>0){
				for (int i = 0; i < hero.SkillCardPoolLimit[1].Length; i++)
				{//判断开卡池数和空卡池
					active=UniqueCardList[i].State==UI_SkillCard_Logic.CardState.Free;
					UniqueCardList[i].gameObject.SetActive(active);
				}
			}else{
				for (int i = 0; i < hero.SkillCardPoolLimit[1].Length; i++)
				{//所有都没有开启
					active=i==hero.SkillCardPoolLimit[1].Length-1;
					UniqueCardList[i].gameObject.SetActive(active);
				}
			}
            
        }
        else
        {
            mView.UniqueSkillLabel.text = LTLocalization.Get(920600021, cardLimitLeve);
            ShowLockType(true, mView.UniqueSkillLabel);
            for (int i = 0; i < hero.SkillCardPoolLimit[1].Length; i++)
            {
                UniqueCardList[i].gameObject.SetActive(i == 0);
            }

        }
        #endregion

        cardLimitLeve = 0;
        skillCard = null;
        NormalCardStateList.Clear();
        OpenNormalCount = 0;
        #region 设置绝技卡牌
        // Same algorithm again, using limit set 2, mSuperCard and SuperSkillParent.
        for (int i = 0; i < hero.SkillCardPoolLimit[2].Length; i++)
        {
            skillCard = GetCardByIndex(mView.SuperSkillParent, i, onClick);
            if (skillCard != null)
            {
                if (hero.SkillCardPoolLimit[2][i] > hero.Level)
                {
                    if (i == 0)//开卡牌的等级，都是按顺序添加的
                    {
                        cardLimitLeve = hero.SkillCardPoolLimit[2][i];
                    }
                    NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Locked);
                }
                else
                {
                    if (mSuperCard <= i)
                    {
                        NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Empty);
                    }
                    else
                    {
                        NormalCardStateList.Add(UI_SkillCard_Logic.CardState.Free);
                        OpenNormalCount++;
                    }

                }
                if (i >= SuperCardList.Count)
                {
                    SuperCardList.Add(skillCard);
                }
            }
        }
        CardStateSort(NormalCardStateList);
        for (int i = 0; i < NormalCardStateList.Count; i++)
        {
            SuperCardList[i].SetValue(hero.SkillList[(int)SkillType.Super], NormalCardStateList[i], hero.Icon);
        }
        if (cardLimitLeve <= hero.Level)
        {
            mView.SuperSkillLabel.text = LTLocalization.Get(920410014);
            ShowLockType(false, mView.SuperSkillLabel);
            bool active=false;
		    if(OpenNormalCount>0){
				for (int i = 0; i < hero.SkillCardPoolLimit[2].Length; i++)
				{//判断开卡池数和空卡池
					active=SuperCardList[i].State==UI_SkillCard_Logic.CardState.Free;
					SuperCardList[i].gameObject.SetActive(active);
				}
			}else{
				for (int i = 0; i < hero.SkillCardPoolLimit[2].Length; i++)
				{//所有都没有开启
					active=i==hero.SkillCardPoolLimit[2].Length-1;
					SuperCardList[i].gameObject.SetActive(active);
				}
			}
        }
        else
        {
            mView.SuperSkillLabel.text = LTLocalization.Get(920600021, cardLimitLeve);
            ShowLockType(true, mView.SuperSkillLabel);
            for (int i = 0; i < hero.SkillCardPoolLimit[2].Length; i++)
            {
                SuperCardList[i].gameObject.SetActive(i == 0);
            }
            
        }
        #endregion Start Animation
        // Outside drag mode this stops every card tween, and then the grids lay the visible cards
        // out again.
        SetAnimation(false);
        RestPosition();

    }
    /// <summary>
    /// 关闭所有卡牌的显示
    /// </summary>
    private void CloseCardShow()
    {
        // Only deactivates cards. The lists and their objects are kept for reuse.
        for (int i = 0; i < NormalCardList.Count; i++)
        {
            NormalCardList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < UniqueCardList.Count; i++)
        {
            UniqueCardList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < SuperCardList.Count; i++)
        {
            SuperCardList[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 根据卡牌索引获取 技能卡牌物体 脚本
    /// </summary>
    /// <param name="parent">父类</param>
    /// <param name="index">卡牌索引</param>
    /// <returns></returns>
    private UI_SkillCard_Logic GetCardByIndex(Transform parent, int index, UIEventListener.VoidDelegate onClick)
    {
        UI_SkillCard_Logic skill_Logic = null;
        // A child that already exists at this index is reused even if it is inactive. A clone of
        // the template is made only when the parent has too few children.
        if (parent.childCount > index)
        {
            skill_Logic = parent.GetChild(index).GetComponent<UI_SkillCard_Logic>();
        }
        else
        {
            GameObject item = GameObject.Instantiate(mSkillCardTemp) as GameObject;
            if (item != null)
            {
                item.transform.SetParent(parent);
                item.transform.localPosition = Vector3.zero;
                item.transform.localScale = Vector3.one;
                UIEventListener.Get(item).onClick = onClick;
				
                // Each clone gets its own depth band, so overlapping cards in one row draw in slot
                // order.
                item.transform.NormalizeChildrenDepth(index * DifferenceDepth + OrignDepth);
                //克隆的时候 生成脚本
                skill_Logic = item.GetComponent<UI_SkillCard_Logic>();
                // A clone normally carries the UI_SkillCard_Logic copied from the template. The
                // component is added here only if it is missing.
                if (skill_Logic == null)
                {
                    skill_Logic = item.AddComponent<UI_SkillCard_Logic>();
                }
            }
        }
        if (skill_Logic != null)
        {
            // Every card this method returns is active, so callers must hide cards that should not
            // show.
            skill_Logic.gameObject.SetActive(true);
        }
        return skill_Logic;
    }

   
    #region Drag
    /// <summary>
    /// 进入拖拽状态
    /// </summary>
    /// <param name="onDragEnd">拖拽结束回调，主要用于拖拽结束后，UI_HeroAttr_Logic 控件的刷新</param>
    public void StartDrag(UIEventListener.VoidDelegate onDragEnd)
    {
        // The order matters. mIsStartDrag must be true before SetAnimation, or the tweens are only
        // disabled. CloseCardShow hides all cards, then SetCardColliderState reactivates every
        // slot within the limits and leaves colliders on only for Free cards.
        mOnDragEnd = onDragEnd;
        mIsStartDrag = true;
        mView.CancelAllocBtn.SetActive(true);//打开取消按钮
        CloseCardShow();
        mView.NormalSkillDropBg.enabled = true;
        mView.UniqueSkillDropBg.enabled = true;
        mView.SuperSkillDropBg.enabled = true;
        SetDelegate();
        SetCardColliderState(true, false);
        SetAnimation(true);
    }
    /// <summary>
    /// 跟卡牌设置拖拽事件
    /// </summary>
    private void SetDelegate()
    {
        // Handlers are assigned rather than added, so calling StartDrag again does not stack
        // duplicate callbacks.
        for (int i = 0; i < NormalCardList.Count; i++)
        {
            UIEventListener.Get(NormalCardList[i].gameObject).onDragStart = OnDragStart;
            UIEventListener.Get(NormalCardList[i].gameObject).onDragEnd = OnCardDragEnd;
        }
        for (int i = 0; i < UniqueCardList.Count; i++)
        {
            UIEventListener.Get(UniqueCardList[i].gameObject).onDragStart = OnDragStart;
            UIEventListener.Get(UniqueCardList[i].gameObject).onDragEnd = OnCardDragEnd;
        }
        for (int i = 0; i < SuperCardList.Count; i++)
        {
            UIEventListener.Get(SuperCardList[i].gameObject).onDragStart = OnDragStart;
            UIEventListener.Get(SuperCardList[i].gameObject).onDragEnd = OnCardDragEnd;
        }
        UIEventListener.Get(mView.NormalSkillDropBg.gameObject).onDrop = OnDropOut;
        UIEventListener.Get(mView.UniqueSkillDropBg.gameObject).onDrop = OnDropOut;
        UIEventListener.Get(mView.SuperSkillDropBg.gameObject).onDrop = OnDropOut;
        // The cancel button is both a drop target, where no row matches so the card snaps back,
        // and a click target that ends drag mode.
        UIEventListener.Get(mView.CancelAllocBtn).onDrop = OnDropOut;
        UIEventListener.Get(mView.CancelAllocBtn).onClick = StopDrag;
    }
    /// <summary>
    /// 拖拽开始
    /// </summary>
    /// <param name="obj"></param>
    private void OnDragStart(GameObject obj)
    {
        // Only one card can be dragged at a time. Its tweener is disabled so it does not fight
        // Update over the card's position.
        if (mIsStartDrag && mDragObj == null)
        {
            UITweener tinwner = obj.GetComponent<UITweener>();
            if (tinwner != null)
            {
                tinwner.enabled = false;
            }
            mDragObj = obj.GetComponent<UI_SkillCard_Logic>();
            if (mDragObj != null && mDragObj.State == UI_SkillCard_Logic.CardState.Free)
            {
                // Turns off every card collider, including the dragged one, so cards no longer
                // catch the pointer while the drag is in progress.
                SetCardColliderState(false, false);
            }
            else
            {
                // Clearing mDragObj stops Update from moving a Locked or Empty card.
                mDragObj = null;//不是Free状态，避免错误信息
            }
        }
    }

    /// <summary>
    /// 卡牌拖拽松开，未落在有效区域时复位
    /// </summary>
    /// <param name="obj"></param>
    private void OnCardDragEnd(GameObject obj)
    {
        // Acts only if mDragObj still holds this card. If OnDropOut already handled the drop and
        // cleared mDragObj, this does nothing.
        if (mDragObj != null && mDragObj.gameObject == obj)
        {
            SetAnimation(false);
            RestPosition();
            SetCardColliderState(true, false);
            SetAnimation(true);
            mDragObj = null;
        }
    }

    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="go"></param>
    /// <param name="obj"></param>
    private void OnDropOut(GameObject go, GameObject obj)
    {
        // go is the drop target and obj is the dropped object. A drop onto the card's own row or
        // onto the cancel button leaves resultType as None, so only the reset steps below run.
        SkillType resultType = SkillType.None;
        if(cardFX!=null)
        {
            cardFX.SetActive(false);
        }
        UI_SkillCard_Logic skillCard = null;
        if (obj == mDragObj)
        {
            skillCard = mDragObj;
        }
        else
        {
            skillCard = obj.GetComponent<UI_SkillCard_Logic>();
        }
        if (skillCard == null)
        {
            return;
        }

        // For example, dropping a Free normal card on the unique background while the unique row
        // has an Empty slot: GetAllocSkillType turns that slot Free and returns Unique,
        // mNormalCard drops by 1 and mUniqueCard rises by 1. If the unique row has no Empty slot,
        // nothing changes.
        if (go == mView.NormalSkillDropBg.gameObject)
        {
            if (skillCard.SkillType != SkillType.Normal)
            {
                resultType = GetAllocSkillType(NormalCardList);
            }
        }
        else if (go == mView.UniqueSkillDropBg.gameObject)
        {
            if (skillCard.SkillType != SkillType.Unique)
            {
                resultType = GetAllocSkillType(UniqueCardList);
            }
        }
        else if (go == mView.SuperSkillDropBg.gameObject)
        {
            if (skillCard.SkillType != SkillType.Super)
            {
                resultType = GetAllocSkillType(SuperCardList);
            }           
        }
        if (resultType != SkillType.None)
        {
            if (skillCard.SkillType == SkillType.Normal)
            {
                mNormalCard--;
            }
            else if (skillCard.SkillType == SkillType.Unique)
            {
                mUniqueCard--;
            }
            else if (skillCard.SkillType == SkillType.Super)
            {
                mSuperCard--;
            }
            if (resultType == SkillType.Normal)
            {
                mNormalCard++;
            }
            else if (resultType == SkillType.Unique)
            {
                mUniqueCard++;
            }
            else if (resultType == SkillType.Super)
            {
                mSuperCard++;
            }
            // The slot the card came from becomes Empty, so the pool total stays the same.
            skillCard.SetCardState(UI_SkillCard_Logic.CardState.Empty);

            ShowCardFX(go.transform);
        }
        SetAnimation(false);
        RestPosition();

        // SetCardColliderState below sets this collider again based on the card's new state.
        if (mDragObj != null)
        {
            Collider collider = mDragObj.GetComponent<Collider>();
            collider.enabled = true;
        }
        // Re-sorts every row so Empty slots move ahead of Free ones after a move.
        RestCardSort();
        SetCardColliderState(true, false);
        SetAnimation(true);
        mDragObj = null;
    }
    /// <summary>
    /// 设置卡牌的触发器
    /// </summary>
    /// <param name="active">模式</param>
    /// <param name="restState">为True时，非Free状态的卡牌也按模式设置</param>
    private void SetCardColliderState(bool active, bool restState)
    {
        // Activates every slot up to the limit count, including ones SetHeroCard hid. Free cards
        // get the collider state active; other cards are disabled unless restState is true.
        // StopDrag passes true, true so every card becomes clickable again.
        Collider tempColl = null;
        //设置普通卡牌
        for (int i = 0; i < mHero.SkillCardPoolLimit[0].Length; i++)
        {
            NormalCardList[i].gameObject.SetActive(true);
            tempColl = NormalCardList[i].GetComponent<Collider>();
            if (NormalCardList[i].State != UI_SkillCard_Logic.CardState.Free && !restState)
            {
                tempColl.enabled = false;
            }
            else
            {
                tempColl.enabled = active;
            }
        }
        //设置特色卡牌
        for (int i = 0; i < mHero.SkillCardPoolLimit[1].Length; i++)
        {
            UniqueCardList[i].gameObject.SetActive(true);
            tempColl = UniqueCardList[i].GetComponent<Collider>();
            if (UniqueCardList[i].State != UI_SkillCard_Logic.CardState.Free && !restState)
            {
                tempColl.enabled = false;
            }
            else
            {
                tempColl.enabled = active;
            }

        }
        //设置绝技卡牌
        for (int i = 0; i < mHero.SkillCardPoolLimit[2].Length; i++)
        {
            SuperCardList[i].gameObject.SetActive(true);
            tempColl = SuperCardList[i].GetComponent<Collider>();
            if (SuperCardList[i].State != UI_SkillCard_Logic.CardState.Free && !restState)
            {
                tempColl.enabled = false;
            }
            else
            {
                tempColl.enabled = active;
            }
        }
        // Cards were just reactivated, so the grids lay them out again.
        RestPosition();

    }
    /// <summary>
    /// 查询类型为Empty的卡牌 返回他的类型
    /// 注意，返回值为None，有可能是无法分配卡牌
    /// </summary>
    /// <param name="list">需要查找的list</param>
    /// <returns></returns>
    private SkillType GetAllocSkillType(List<UI_SkillCard_Logic> list)
    {
        // Has a side effect: the first Empty card in the list is made Free before this returns its
        // SkillType. None means the row has no Empty slot.
        SkillType result = SkillType.None;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].State == UI_SkillCard_Logic.CardState.Empty)
            {
                list[i].SetCardState(UI_SkillCard_Logic.CardState.Free);
                result = list[i].SkillType;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// 停止拖拽
    /// </summary>
    public void StopDrag(GameObject btn)
    {
        // mIsStartDrag is cleared first so SetAnimation stops the tweens instead of replaying
        // them. The callback runs once with null and is then dropped.
        mIsStartDrag = false;
        SetAnimation(false);
        RestPosition();
        mView.CancelAllocBtn.SetActive(false);
        mView.NormalSkillDropBg.enabled = false;
        mView.UniqueSkillDropBg.enabled = false;
        mView.SuperSkillDropBg.enabled = false;
        SetCardColliderState(true, true);
        if (mOnDragEnd != null)
        {
            mOnDragEnd.Invoke(null);
            mOnDragEnd = null;
        }
    }

    /// <summary>
    /// 自动换卡
    /// </summary>
    /// <param name="orignType">移除类型</param>
    /// <param name="targetType"> 添加类型</param>
    public void AutoExchangCard(SkillType orignType, SkillType targetType, UIEventListener.VoidDelegate callBack = null)
    {
        // Picks the first Free card in the source row that is not already moving, and the first
        // Empty slot in the target row. On a failure it logs an error and returns without queueing
        // anything.
        if (mMoveCard == null)
        {
            mMoveCard = new List<GameObject>();
        }
        List<UI_SkillCard_Logic> skillCardindex = null;
        if (orignType == SkillType.Normal)
        {
            skillCardindex = NormalCardList;
        }
        else if (orignType == SkillType.Unique)
        {
            skillCardindex = UniqueCardList;
        }
        else if (orignType == SkillType.Super)
        {
            skillCardindex = SuperCardList;
        }
        if (skillCardindex == null)
        {
            LogListener.LogError("自动调卡失败 orignType = " + orignType);
            return;
        }
        GameObject move = null;
        for (int i = 0; i < skillCardindex.Count; i++)
        {
            if (skillCardindex[i].State == UI_SkillCard_Logic.CardState.Free && !mMoveCard.Contains(skillCardindex[i].gameObject))
            {
                move = skillCardindex[i].gameObject;
                break;
            }
        }
        if (move == null)
        {
            LogListener.LogError("无可以移动的卡牌 orignType = " + orignType);
            return;
        }
        skillCardindex = null;
        GameObject target = null;
        GameObject targetParent = null;//过渡
        if (targetType == SkillType.Normal)
        {
            skillCardindex = NormalCardList;
            targetParent = mView.NormalSkillDropBg.gameObject;
        }
        else if (targetType == SkillType.Unique)
        {
            skillCardindex = UniqueCardList;
            targetParent = mView.UniqueSkillDropBg.gameObject;
        }
        else if (targetType == SkillType.Super)
        {
            skillCardindex = SuperCardList;
            targetParent = mView.SuperSkillDropBg.gameObject;
        }

        for (int i = 0; i < skillCardindex.Count; i++)
        {
            if (skillCardindex[i].State == UI_SkillCard_Logic.CardState.Empty)
            {
                target = skillCardindex[i].gameObject;
                break;
            }
        }
        if (target == null || targetParent == null)
        {
            LogListener.LogError("无法移动卡牌 targetType = " + targetType);
            return;
        }
        // Replaces any earlier callback. StopDrag is where it is invoked.
        mOnDragEnd = callBack;
        if (mTaretParent == null)
        {
            mTaretParent = new List<GameObject>();
        }
        mTaretParent.Add(targetParent); 
        mMoveCard.Add(move);
        // The path arcs through a point 100 UI units above the midpoint. That height is scaled by
        // the UI root's y scale to turn it into world units. For example, with a scale of 0.0025,
        // world start (0,0) and end (2,0), the apex is (1,0.25). The card ends at the Empty slot's
        // position.
        Vector3[] path = new Vector3[2];
        Vector3 start = move.transform.position;
        Vector3 end = target.transform.position;
        Vector3 center = (start + end) / 2;
        //偏离中心点y轴
        path[0] = center + Vector3.up * 100 * GUIBridge.UI_Root.localScale.y;
        path[1] = end;
        Hashtable ht = new Hashtable();
        ht.Add("path", path);
        ht.Add("time", 1f);
        // iTween calls AutoAniEnd by name on this GameObject after the 1-second move.
        ht.Add("oncomplete", "AutoAniEnd");
        ht.Add("oncompletetarget", gameObject);
        iTween.MoveTo(move, ht);
    }
    /// <summary>
    /// 自动移除动画完成回调
    /// </summary>
    private void AutoAniEnd()
    {
        // Every move lasts 1 second and the moves are queued in start order, so index 0 belongs to
        // the animation that just finished. The move then runs through the same path as a manual
        // drop onto the target background.
        OnDropOut(mTaretParent[0], mMoveCard[0]);
        mTaretParent.RemoveAt(0);
        mMoveCard.RemoveAt(0);
    }
    #endregion
    /// <summary>
    /// 设置卡牌的动画
    /// </summary>
    private void SetAnimation(bool isAction)
    {
        SetListAniState(NormalCardList, isAction);
        SetListAniState(UniqueCardList, isAction);
        SetListAniState(SuperCardList, isAction);
    }
    /// <summary>
    /// 设置列表对象的动画状态
    /// </summary>
    /// <param name="list">卡牌表</param>
    /// <param name="isAction">当值为True的时候，便开始放出动画</param>
    private void SetListAniState(List<UI_SkillCard_Logic> list, bool isAction)
    {
        // The isAction flag does not drive this body; mIsStartDrag does. Outside drag mode every
        // tween is disabled. In drag mode, each non-Locked card bobs 18 units upward, and card i
        // starts after 0.2 * i seconds, so the card at index 3 waits 0.6 s.
        TweenPosition tween = null;
        for (int i = 0; i < list.Count; i++)
        {
            tween = null;
            if (list[i] != null)
            {
                tween = list[i].transform.GetComponent<TweenPosition>();
            }

            if (tween != null)
            {
                if (!mIsStartDrag)
                {
                    tween.enabled = false;
                }
                else if (list[i].State != UI_SkillCard_Logic.CardState.Locked)
                {
                    // The tween starts from the card's current position, which is why callers
                    // reposition the grids before calling SetAnimation(true).
                    tween.from = tween.transform.localPosition;
                    tween.to = tween.transform.localPosition + Vector3.up * 18;
                    tween.delay = 0.2f * i;
                    tween.PlayForward();
                    tween.ResetToBeginning();
                }
            }
        }
    }
    /// <summary>
    /// 重排位置
    /// </summary>
    private void RestPosition()
    {
        // Enables each row's grid and lays its children out again.
        UIGrid grid = null;
        grid = mView.NormalSkillParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
            grid.Reposition();
        }
        grid = mView.UniqueSkillParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
            grid.Reposition();
        }
        grid = mView.SuperSkillParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.enabled = true;
            grid.Reposition();
        }
    }

    #region 拖拽
    private void Update()
    {
        // Runs only while a valid Free card is being dragged.
        if (mIsStartDrag && mDragObj != null) {
			Vector3 pos = Input.mousePosition;
            Camera cam = GUIBridge.Instance.UICamera;
            if (cam != null)
            {
                // The pointer is turned into clamped 0..1 viewport coordinates, so the card cannot
                // leave the screen. For example, (960,540) on a 1920x1080 screen becomes
                // (0.5,0.5), the screen centre.
                pos.x = Mathf.Clamp01(pos.x / Screen.width);
                pos.y = Mathf.Clamp01(pos.y / Screen.height);
                mDragObj.transform.position = cam.ViewportToWorldPoint(pos);

                // With an orthographic camera, local x and y are rounded and z is zeroed, so the
                // card sits on whole units in its parent's plane.
                if (cam.orthographic)
                {
                    Vector3 temp = mDragObj.transform.localPosition;
                    temp.x = Mathf.Round(temp.x);
                    temp.y = Mathf.Round(temp.y);
                    temp.z = 0f;
                    mDragObj.transform.localPosition = temp;
                }
            }
            else
            {
                // With no UI camera, the pointer's offset from the screen centre is used directly
                // as the local position. For example, (1000,600) on 1920x1080 gives (40,60).
                pos.x -= Screen.width * 0.5f;
                pos.y -= Screen.height * 0.5f;
                pos.x = Mathf.Round(pos.x);
                pos.y = Mathf.Round(pos.y);
                pos.z = 0f;
                mDragObj.transform.localPosition = pos;
            }
        }
    }
    #endregion

    /// <summary>
    /// 设置模糊背景
    /// </summary>
    /// <param name="active">是否显示</param>
    /// <param name="onClick">点击背景的回调</param>
    public void SetBlur(bool active, UIEventListener.VoidDelegate onClick)
    {
        // The click handler is replaced on every call, not added to. Hiding the blur also lays the
        // card rows out again.
        mView.Blur.SetActive(active);
        UIEventListener.Get(mView.Blur).onClick = onClick;
        if (!active)
        {
            RestPosition();
        }
    }

    #endregion
    /// <summary>
    /// 卡牌状态排序
    /// </summary>
    /// <param name="skillCards">卡牌列表</param>
    private void CardStateSort(List<UI_SkillCard_Logic.CardState> skillCards)
    {
        // Stable partition into Locked, then Empty, then Free, rewriting the list in place. For
        // example, [Free, Locked, Empty, Free] becomes [Locked, Empty, Free, Free].
        List<UI_SkillCard_Logic.CardState> freeList = new List<UI_SkillCard_Logic.CardState>();
        List<UI_SkillCard_Logic.CardState> emptyList = new List<UI_SkillCard_Logic.CardState>();
        List<UI_SkillCard_Logic.CardState> lockedList = new List<UI_SkillCard_Logic.CardState>();
        for (int i = 0; i < skillCards.Count; i++)
        {
            if (skillCards[i] == UI_SkillCard_Logic.CardState.Free)
            {
                freeList.Add(skillCards[i]);
            }
            else if (skillCards[i] == UI_SkillCard_Logic.CardState.Empty)
            {
                emptyList.Add(skillCards[i]);
            }
            else if (skillCards[i] == UI_SkillCard_Logic.CardState.Locked)
            {
                lockedList.Add(skillCards[i]);
            }
        }
        skillCards.Clear();
        if (lockedList != null && lockedList.Count > 0)
        {
            for (int i = 0; i < lockedList.Count; i++)
            {
                skillCards.Add(lockedList[i]);
            }
        }
        if (emptyList != null && emptyList.Count > 0)
        {
            for (int i = 0; i < emptyList.Count; i++)
            {
                skillCards.Add(emptyList[i]);
            }
        }
        if (freeList != null && freeList.Count > 0)
        {
            for (int i = 0; i < freeList.Count; i++)
            {
                skillCards.Add(freeList[i]);
            }
        }
    }
    /// <summary>
    /// 重新排序分配的卡牌
    /// </summary>
    private void RestCardSort()
    {
        // Reads each card's current state, sorts the states, and writes them back by position,
        // resending the skill list and icon. For example, a row of Locked, Empty, Free, Free that
        // loses its last Free card reads Locked, Empty, Free, Empty and is rewritten as Locked,
        // Empty, Empty, Free.
        List<UI_SkillCard_Logic.CardState> normalCard = new List<UI_SkillCard_Logic.CardState>();
        if (NormalCardList != null)
        {
            for (int i = 0; i < mHero.SkillCardPoolLimit[0].Length; i++)
            {
                normalCard.Add(NormalCardList[i].State);
            }
            CardStateSort(normalCard);
            for (int i = 0; i < mHero.SkillCardPoolLimit[0].Length; i++)
            {
                NormalCardList[i].SetValue(mHero.SkillList[(int)SkillType.Normal], normalCard[i], mHero.Icon);
            }
        }
        normalCard.Clear();
        if (UniqueCardList != null)
        {
            for (int i = 0; i < mHero.SkillCardPoolLimit[1].Length; i++)
            {
                normalCard.Add(UniqueCardList[i].State);
            }
            CardStateSort(normalCard);
            for (int i = 0; i < mHero.SkillCardPoolLimit[1].Length; i++)
            {
                UniqueCardList[i].SetValue(mHero.SkillList[(int)SkillType.Unique], normalCard[i], mHero.Icon);
            }
        }
        normalCard.Clear();
        if (SuperCardList != null)
        {
            for (int i = 0; i < mHero.SkillCardPoolLimit[2].Length; i++)
            {
                normalCard.Add(SuperCardList[i].State);
            }
            CardStateSort(normalCard);
            for (int i = 0; i < mHero.SkillCardPoolLimit[2].Length; i++)
            {
                SuperCardList[i].SetValue(mHero.SkillList[(int)SkillType.Super], normalCard[i], mHero.Icon);
            }
        }
    }
    /// <summary>
    /// 显示卡牌分配动画效果
    /// </summary>
    /// <param name="parent"></param>
    private void ShowCardFX(Transform parent)
    {
        // A single effect instance is created on first use and moved under each drop target that
        // receives a card. If creation returns null, no effect is shown.
        if (cardFX == null)
        {
            cardFX = GUIBridge.Instance.CreatEffect("Fx_ui_recruit_ordinary");
        }
        if (cardFX != null)
        {
            cardFX.transform.SetParent(parent);
            cardFX.transform.localPosition = Vector3.zero;
            cardFX.transform.localScale = Vector3.one;
            cardFX.SetActive(true);
        }
    }
    /// <summary>
    /// 锁
    /// </summary>
    /// <param name="isLock">true则是锁上</param>
    /// <param name="type">父类</param>
    private void ShowLockType(bool isLock, UILabel type)
    {
        // A locked row shows a red label with a black icon. Otherwise both are white.
        // GetComponentInChildren also checks the label's own GameObject before its children.
        type.color = isLock ? Color.red:Color.white;
        UISprite typeIcon = type.GetComponentInChildren<UISprite>();
        if (typeIcon != null)
        {
            typeIcon.color = isLock ? Color.black : Color.white;
        }
    }
}
