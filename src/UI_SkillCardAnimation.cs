/*
 * Plays the life of one skill card in battle: a flying card that lands in its grid slot, then,
 * when the card is used or its hero dies, a spreading or burning exit before the slot is cleared
 * and the grid re-laid out. Steps run through two paired queues, one of delays and one of
 * callbacks, drained by Update. OnCreatAnimation queues the entry steps and OnDestroyAnimation
 * appends the exit steps, so an early exit request still runs after the entry. After the last exit
 * step the component destroys itself or its object. Update also keeps the burning card's clip
 * window following the fire effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_SkillCardAnimation : MonoBehaviour
{
    private Controller mHero;

    private BattleApp mBattleApp;

    private UI_OnFight_Logic mOnFightView;

    private float mCurrentTime;

    /// <summary>
    /// mTimeList and mMethodList are paired by position, and each delay counts from the previous
    /// callback; both are created in Awake, which must run before anything is scheduled.
    /// </summary>
    private Queue<float> mTimeList;

    private Queue<UIEventListener.VoidDelegate> mMethodList;

    /// <summary>
    /// Set once exit steps are queued; it blocks any second exit request and makes Update destroy
    /// the card when the queue empties.
    /// </summary>
    private bool IsDestroySelf = false;

    private bool IsFireOver = false;

    private UIEventListener.VoidDelegate OnDestorySelf;

    private int mCardCount;

    private GameObject mFlycard;

    private GameObject mSendCardEffect;

    private ArrayList<BattleApp.SkillCard> mSkillCardList;

    private UIPanel mCardPanel;

    private GameObject mFire;

    private int mHeirloomPos;

    private void Awake()
    {
        mCurrentTime = 0;
        mTimeList = new Queue<float>();
        mMethodList = new Queue<UIEventListener.VoidDelegate>();
    }

    private void Update()
    {
        // A dead hero with no HP left triggers a burning exit with no callback, so the whole card
        // object is destroyed at the end.
        if (mHero != null && !mHero.IsAlive && mHero.Hp <= 0 && !IsDestroySelf)
        {
            OnDestroyAnimation(true, null);
        }
        if (mTimeList.Count > 0)
        {
            mCurrentTime += Time.deltaTime;
            // With the default 0.5s wait, CardFly runs at 0.5s, HideFlyEff at 0.8s and DestroyEff
            // at 1.45s after creation, since the timer resets to zero after each step.
            if (mCurrentTime >= mTimeList.Peek())
            {
                mCurrentTime = 0;
                mTimeList.Dequeue();
                if (mMethodList.Count > 0)
                {
                    UIEventListener.VoidDelegate mMothod = mMethodList.Dequeue();
                    if (mMothod != null)
                    {
                        mMothod(null);
                    }
                    // Reached only after the final callback: with a stored callback the component
                    // is destroyed and the callback receives the object, otherwise the whole
                    // object is destroyed.
                    if (mMethodList.Count == 0 && IsDestroySelf)
                    {
                        if (OnDestorySelf != null)
                        {
                            // 该部分补丁 确保按顺序销毁
                            Destroy(this);
                            OnDestorySelf(this.gameObject);
                        }
                        else
                        {
                            Destroy(this.gameObject);
                        }
                    }
                }
            }
        }

        // The clip offset follows the fire's local y plus 50, so with the fire at its start of -50
        // the window sits at 0; after HideCard the margin becomes 100.
        if (mCardPanel != null && mFire != null)
        {
            if (!IsFireOver)
            {
                mCardPanel.clipOffset = new Vector2(0, mFire.transform.localPosition.y + 50);
            }
            else
            {
                mCardPanel.clipOffset = new Vector2(0, mFire.transform.localPosition.y + 100); 
            }
        }
    }

    /// <summary>
    /// 创建技能卡片特效
    /// </summary>
    public void OnCreatAnimation(Controller hero, BattleApp app, UI_OnFight_Logic onFightView, ArrayList<BattleApp.SkillCard> cardList, float waitime = 0.5f,int heirloomPos = 0)
    {
        // mCardCount becomes the last index, or zero for an empty list, and picks this card's
        // slot: with three cards and a 100-unit cell the card sits at x = 200. All children stay
        // hidden until HideFlyEff shows the face.
        mHero = hero;
        mBattleApp = app;
        mOnFightView = onFightView;
        mSkillCardList = cardList;
        mHeirloomPos = heirloomPos;
        if (cardList.Count > 0)
        {
            mCardCount = cardList.Count - 1;
        }
        else
        {
            mCardCount = 0;
        }

        for (int i = 0;i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        mTimeList.Enqueue(waitime);
        mMethodList.Enqueue(CardFly);

        mTimeList.Enqueue(0.3f);
        mMethodList.Enqueue(HideFlyEff);

        mTimeList.Enqueue(0.65f);  
        mMethodList.Enqueue(DestroyEff);
    }

    private void CardFly(GameObject obj)
    {
        var grid = transform.parent.GetComponent<UIGrid>();
        transform.localPosition = Vector3.zero + Vector3.right * mCardCount * grid.cellWidth;
        // The fly card and send-card effect are shared objects owned by the fight view and
        // reparented here; the fly card starts at the hero's AP bar, or at the heirloom slot when
        // there is no hero.
        mFlycard = mOnFightView.FlyCard;
        mFlycard.transform.SetParent(mOnFightView.transform);
        if (mHero != null)
        {
            mFlycard.transform.position = mOnFightView.HeroApSlider.foregroundWidget.transform.position;
        }
        else
        {
            mFlycard.transform.position = mOnFightView.GetHeirloomPosition(mHeirloomPos);
        }
        mFlycard.transform.localScale = Vector3.one * 0.3f;
        mFlycard.transform.localEulerAngles = new Vector3(0,0,180);
        mFlycard.SetActive(true);
        // The card spins from 360 to 0 degrees in 0.2s while growing from 0.3 to full size, and
        // travels to this card's position in 0.5s.
        TweenRotation mFlyTween = mFlycard.GetComponent<TweenRotation>();
        if (mFlyTween == null)
        {
            mFlyTween = mFlycard.AddComponent<TweenRotation>();
        }
        mFlyTween.duration = 0.2f;
        mFlyTween.@from = new Vector3(0, 0, 360);
        mFlyTween.to = new Vector3(0, 0, 0);
        mFlyTween.ResetToBeginning();
        mFlyTween.PlayForward();
        iTween.MoveTo(mFlycard, transform.position, 0.5f);
        iTween.ScaleTo(mFlycard, Vector3.one, 0.2f);

        if (mOnFightView.SendCardEffect != null)
        {
            mSendCardEffect = mOnFightView.SendCardEffect;
            mSendCardEffect.transform.SetParent(transform);
            mSendCardEffect.transform.localPosition = Vector3.zero;
            mSendCardEffect.transform.localScale = Vector3.one;
            mSendCardEffect.SetActive(true);
        }
    }

    //隐藏卡片飞行特效
    private void HideFlyEff(GameObject obj)
    {
        if (mFlycard != null)
        {
            mFlycard.SetActive(false);
        }
        // The first child is the card face. A dizzy, silenced or petrified hero gets its card
        // state set instead of a skill refresh from current AP; with no hero the player team's
        // skills are refreshed.
        transform.GetChild(0).gameObject.SetActive(true);
        if (mHero != null)
        {
            if (mHero.IsDizziness || mHero.IsSilence || mHero.IsPetrify)
            {
                mBattleApp.SetCardState(mHero, true);
            }
            else
            {
                mBattleApp.SetSkillSate(mBattleApp.AP, mHero.TeamIdx);
            }
        }
        else
        {
            mBattleApp.SetSkillSate(mBattleApp.AP, mBattleApp.PlayerTeam);
        }
    }

    //销毁卡片
    private void DestroyEff(GameObject obj)
    {
        // Only drops references: the fly card was already hidden in HideFlyEff, and here the
        // send-card effect is hidden.
        if (mOnFightView != null)
        {
            if (mFlycard != null)
            {
                mFlycard = null;
            }
            if (mSendCardEffect != null)
            {
                mSendCardEffect.SetActive(false);
                mSendCardEffect = null;
            }
        }
    }

    /// <summary>
    /// 技能卡片销毁特效时间队列
    /// </summary>
    public void OnDestroyAnimation(bool beBurning,UIEventListener.VoidDelegate onDestorySelf)
    {
        // Only the first call has any effect. Burning exit: fire at 0.2s, burn ends at 0.9s, cards
        // re-laid out at 1.2s, slot cleared at 1.7s; otherwise spread at 0.2s, skill effect at
        // 0.4s, cleared at 0.9s, each counted from when earlier queued steps finish.
        if (IsDestroySelf)
        {
            return;
        }
        if (OnDestorySelf == null)
        {
            OnDestorySelf = onDestorySelf;
        }
        if (beBurning)
        {
            mTimeList.Enqueue(0.2f);
            mMethodList.Enqueue(BurningCard);

            mTimeList.Enqueue(0.7f);
            mMethodList.Enqueue(HideCard);

            mTimeList.Enqueue(0.3f);
            mMethodList.Enqueue(BurningShowEF);
        }
        else
        {
            mTimeList.Enqueue(0.2f);
            mMethodList.Enqueue(TweenAnimation);

            mTimeList.Enqueue(0.2f);
            mMethodList.Enqueue(ShowSkillEF);
        }

        mTimeList.Enqueue(0.5f);
        mMethodList.Enqueue(AnimationOver);

        IsDestroySelf = true;
    }

    //销毁技能卡片特效，卡片燃烧
    private void BurningCard(GameObject obj)
    {
        //播放卡片燃烧特效
        transform.Find("glowEF").gameObject.SetActive(false);
        // The fire starts 50 units below centre and rises to 50 above in 1s, while the card gets a
        // soft-clipped panel sized to its first child's texture that Update slides with the fire.
        // Needs a glowEF child and a UI_HeroDetail_SkillElement on this object.
        mFire = GUIBridge.Instance.CreatEffect("Fx_ui_skill_card_fire");
        if (mFire != null)
        {
            mFire.transform.SetParent(transform);
            mFire.transform.localScale = Vector3.one;
            mFire.transform.localPosition = Vector3.down * 50;
        }
        mCardPanel = gameObject.GetComponent<UIPanel>();
        if (mCardPanel == null)
        {
            mCardPanel = gameObject.AddComponent<UIPanel>();
        }
        mCardPanel.clipping = UIDrawCall.Clipping.SoftClip;
        var startTexture = transform.GetChild(0).GetComponent<UITexture>();
        mCardPanel.baseClipRegion = new Vector4(0, 0, startTexture.localSize.x, startTexture.localSize.y);

        gameObject.GetComponent<UI_HeroDetail_SkillElement>().SkillIconTexture.enabled = false;

        if (mFire != null)
        {
            iTween.MoveTo(mFire, iTween.Hash("islocal", true, "position", Vector3.up * 50, "time", 1f));
        }
    }

    //销毁技能卡片特效，卡片消失
    private void HideCard(GameObject obj)
    {
        // Switches Update to the larger clip margin for the rest of the burn.
        IsFireOver = true;
    }

    //销毁技能卡片特效，卡片扩散动画
    private void TweenAnimation(GameObject obj)
    {
        // Enables a TweenAlpha that must already be on this object while scaling the card to
        // double size over 2s.
        TweenAlpha tweenAlpha = gameObject.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
        iTween.ScaleTo(gameObject, Vector3.one * 2, 2f);
    }

    //统一技能
    private void ShowSkillEF(GameObject obj)
    {
        if (mOnFightView.UseskillEF != null)
        {
            mOnFightView.UseskillEF.SetActive(true);
        }
        if (mSkillCardList.Count > 0)
        {
            // Moves every listed card to index times cell width, using the grid of the first
            // card's parent; BurningShowEF does the same without the shared skill effect.
            var grid = mSkillCardList[0].Card.transform.parent.GetComponent<UIGrid>();
            for (int i = 0; i < mSkillCardList.Count; i++)
            {
                iTween.MoveTo(mSkillCardList[i].Card, iTween.Hash("islocal", true, "position", Vector3.zero + Vector3.right * i * grid.cellWidth, "time", 0.5f));
            }
        }
    }

    //销毁技能卡片特效，燃烧统一技能
    private void BurningShowEF(GameObject obj)
    {
        if (mSkillCardList.Count > 0)
        {
            var grid = mSkillCardList[0].Card.transform.parent.GetComponent<UIGrid>();
            for (int i = 0; i < mSkillCardList.Count; i++)
            {
                iTween.MoveTo(mSkillCardList[i].Card, iTween.Hash("islocal", true, "position", Vector3.zero + Vector3.right * i * grid.cellWidth, "time", 0.5f));
            }
        }
    }

    //销毁技能卡片特效 销毁标准排序及说明
    private void AnimationOver(GameObject obj)
    {
        // Turns off the shared skill effect, removes the click handler, hides the children and
        // flags the grid to reposition; all of it is skipped if the fight view reference is gone.
        if (mOnFightView != null && mOnFightView.UseskillEF != null)
        {
            mOnFightView.UseskillEF.SetActive(false);
        }
        if (mOnFightView != null)
        {
            UIEventListener.Get(gameObject).onClick = null; //去除点击事件
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
            var grid = transform.parent.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.repositionNow = true;
            }
        }
    }

    private void OnDestroy()
    {
        mOnFightView = null;
        mSkillCardList = null;
        mHero = null;
    }
}
