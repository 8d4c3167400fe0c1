/*
 * Shows a row of card slots, each an empty frame holding a hidden crown or crow card icon, and
 * lights up, hides or moves those icons as the score changes. OpenUI must run first: it picks the
 * icon for the slot type and calls InitSoltCount, which clones the view's template into parallel
 * frame and card lists. Both lists share indices, so card i always sits inside frame i. The score
 * methods only toggle which cards are active, and GetIdlePos reads that state. CardGroupExchange
 * tweens the active cards toward another group, and AfterExchangeCard then snaps them back into
 * their frames.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WelbeDex.Classes;
using WelbeDex.Classes.Utils;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc.Serialize.Setting;

public class UI_CardEvent_Solt_Logic : MonoBehaviour
{
    
    string mCrownIcon = "huangguanpai-xiao";
    string mCrowIcon = "wuyapai-xiao";
    string mEmptyIcon = "choupaik1";
    /// <summary>
    /// Set by OpenUI to the crown or crow sprite name; every card icon in this group uses it.
    /// </summary>
    string mSoltIcon;

    public enum SoltType
    {
        Crown,
        Crow,
    }
    SoltType mCurSoltType;
    UI_CardEvent_Solt_View mView;

    // icon 列表
    List<UISprite> mCardList;
    // 外框列表
    List<UISprite> mCardFrame;

    // 初始化选区，mCardList存储着抽牌之后加到卡槽里的卡牌图标列表
    public void OpenUI(SoltType type, int soltCount)
    {
        mView = gameObject.GetComponent<UI_CardEvent_Solt_View>();
        mCardList = new List<UISprite>();
        mCardFrame = new List<UISprite>();
        mCurSoltType = type;
        mSoltIcon = type == SoltType.Crown ? mCrownIcon : mCrowIcon;

        this.InitSoltCount(soltCount);
    }
    // 加入n个卡牌外框
    public void InitSoltCount(int count)
    {
        // The template is switched on while cloning so the clones start active; it is hidden again
        // at the end of the method.
        mView.CardIconTemplate.gameObject.SetActive(true);

        if (mCardList != null)
        {
            // Clears any earlier slots so that calling this again rebuilds the row instead of
            // appending to it.
            for (int i = 0; i < mCardList.Count; i++)
            {
                mCardList[i].gameObject.SetActive(false);
                GameObject.Destroy(mCardList[i].gameObject);
            }
        }

        if (mCardFrame != null)
        {
            for (int i = 0; i < mCardFrame.Count; i++)
            {
                mCardFrame[i].gameObject.SetActive(false);
                GameObject.Destroy(mCardFrame[i].gameObject);
            }
        }

        mCardList.Clear();
        mCardFrame.Clear();
        UISprite card = null;
        UISprite cardFrame = null;
        int frameCount = mView.Sorter.transform.childCount;

        for (int i = 0; i < count; i++)
        {
            // 加外部框
            cardFrame = GameObject.Instantiate(mView.CardIconTemplate) as UISprite;
            cardFrame.transform.parent = mView.Sorter.transform;
            cardFrame.transform.localScale = Vector3.one;
            cardFrame.transform.localPosition = Vector3.zero;
            cardFrame.spriteName = mEmptyIcon;
            mCardFrame.Add(cardFrame);

            // 加内部
            card = GameObject.Instantiate(cardFrame) as UISprite;
            card.transform.parent = cardFrame.transform;
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = Vector3.zero;
            card.spriteName = mSoltIcon;
            card.gameObject.SetActive(false);

            mCardList.Add(card);
        }

        mView.CardIconTemplate.gameObject.SetActive(false);
        // Flags the sorter to lay out the new frames again on its next update.
        mView.Sorter.repositionNow = true;
    }


    // 增加n个卡牌
    public void AddScroe(int curScore)
    {
        // Clamps to the slot count so that a score larger than the row only fills every slot. For
        // example, a score of 7 with 5 slots shows 5 cards.
        if (curScore >= mCardList.Count)
        {
            curScore = mCardList.Count;
        }

        for (int i = 0; i < curScore; i++)
        {
            mCardList[i].gameObject.SetActive(true);
            mCardList[i].spriteName = mSoltIcon;

            GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_card_flash");
            if (effect != null)
            {
                effect.transform.parent = mCardList[i].transform;
                effect.transform.localScale = Vector3.one;
                effect.transform.localPosition = Vector3.zero;
                // The flash effect is parented to the card and destroyed after 2 seconds.
                GameObject.Destroy(effect, 2);
                effect = null;
            }
        }
    }
    // 减少卡牌
    public void DecreaseScroe(int curScore)
    {
        for (int i = 0; i < mCardList.Count; i++)
        {
            // Hides every card from index curScore upward. With 5 slots and curScore 3, cards 3
            // and 4 are hidden and cards 0 to 2 are left as they were.
            if (curScore - 1 < i)
            {
                mCardList[i].gameObject.SetActive(false);
            }
        }
    }
    // 更新卡牌
    public void UpdateScroe(int curScore)
    {
        for (int i = 0; i < mCardList.Count; i++)
        {
            if (curScore - 1 >= i)
            {
                mCardList[i].gameObject.SetActive(true);
            }
            else
            {
                mCardList[i].gameObject.SetActive(false);
            }
        }
    }
    // 找到下一个空闲的框子位置
    public Vector3 GetIdlePos()
    {
        Vector3 ret = Vector3.zero;
        for (int i = 0; i < mCardList.Count; i++)
        {
                // 找到一个空闲的位置
                if (!mCardList[i].gameObject.activeSelf)
                {
                    // Adds this group's local position so the result is relative to the group's
                    // parent rather than the frame row.
                    ret = mCardFrame[i].transform.localPosition + this.transform.localPosition;
                    break;
                }
            
        }

        return ret;
    }

    public SoltType CurSoltType
    {
        get
        {
            return mCurSoltType;
        }
    }

    public List<UISprite> CardFrame
    {
        get
        {
            return mCardFrame;
        }
    }


    // 交换两个卡槽里的卡牌
    public void CardGroupExchange(UI_CardEvent_Solt_Logic anotherSoltGroup)
    {
        // The other group's slot count. Cards at or beyond this index have no slot to land in.
        int extraSlotNum = anotherSoltGroup.CardFrame.Count;
        int curSlotNum = 0;
        for (int i = 0; i < mCardList.Count; i++)
        {
            curSlotNum += mCardList[i].gameObject.activeSelf ? 1 : 0;
        }
            // 两个卡槽的差值
           Vector3 diff = anotherSoltGroup.CardFrame[0].transform.position - mCardFrame[0].transform.position;

        // 弯曲方向
        Vector3 pathDir = mCurSoltType == SoltType.Crown ? Vector3.right : Vector3.left;

        // The bend offset is multiplied by the UI root scale so that 15 UI units become the
        // matching world distance.
        float fUI_Root = GUIBridge.UI_Root.localScale.x;
        for (int i = 0; i < curSlotNum; i++)
        {

            Vector3[] path = new Vector3[3];
            //当前目标卡牌位置
            path[0] = mCardList[i].transform.position;
            // 向量方向相加
            path[2] = mCardList[i].transform.position + diff;
            // The middle control point is the midpoint pushed right for a crown group or left for
            // a crow group, which curves the path.
            path[1] = (path[2] + path[0]) / 2 + pathDir * fUI_Root * 15;

            Hashtable ht = new Hashtable();
            ht.Add("path", path);
            ht.Add("islocal", false);
            ht.Add("time", 0.3f);
            ht.Add("movetopath", true);
            ht.Add("easetype", iTween.EaseType.linear);

            iTween.MoveTo(mCardList[i].gameObject, ht);

            // With 5 active cards here and 3 slots in the other group, cards 3 and 4 shrink to
            // zero once the 0.3 s move ends.
            if (i >= extraSlotNum)
            {
                // 超出卡槽的两张卡，从深度梯度的高处，渐变到0，在歌卡到达目的地之前散开
                Hashtable ht2 = new Hashtable();
                ht2.Add("scale", Vector3.zero);
                ht2.Add("time", 0.01f);
                ht2.Add("delay", 0.3f);
                ht2.Add("easetype", iTween.EaseType.linear);
                iTween.ScaleTo(mCardList[i].gameObject, ht2);
            }


        }
    }

    public void AfterExchangeCard( int curCardCount) {
        for (int i = 0; i < mCardList.Count; i++)
        {
            // The exchange tween moved cards in world space, so each card is put back at its
            // frame's centre and at full scale before the count is applied.
            mCardList[i].transform.localPosition = Vector3.zero;
            mCardList[i].transform.localScale = Vector3.one;
            if (i < curCardCount)
            {
                mCardList[i].gameObject.SetActive(true);
                GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_card_flash");
                if (effect != null)
                {
                    effect.transform.parent = mCardList[i].transform;
                    effect.transform.localScale = Vector3.one;
                    effect.transform.localPosition = Vector3.zero;
                    GameObject.Destroy(effect, 2);
                    effect = null;
                }
            }
            else
            {         
                mCardList[i].gameObject.SetActive(false);
            }
        }
    }
}
