/*
 * Drives a paged mail screen with two scroll modes: a list mode, where mails are grouped four to a
 * page across a small pool of wrapped page objects, and a detail mode, where each wrapped slot
 * shows one mail. OpenUI wires the buttons and wrap-move callbacks. ShowMails then merges incoming
 * mails into mMailList, which is kept sorted by Idx in descending order, and InitPage fills the
 * visible pages. When a wrap callback reaches the last loaded mail or page while the total count
 * is larger, the slot is recorded in mLastListPage and CommonMailApp.Instance.GetMailList() is
 * called, so a later InitPage refreshes only that slot. Update reads which slot sits at this
 * object's x position to drive the page labels and arrows, and arrow clicks animate the scroll
 * view through _OnMove, with mIsMove blocking overlapping moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WelbeDex;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_Mail_Logic : BaseUIView 
{
    private UI_Mail_View mMailView;
    /// <summary>
    /// Update adds frame time to mDetectedTime until it reaches mAnimationOverTime (1.5 s), then
    /// makes a single SetAniColliderState(false) call, undoing the true set in OpenUI.
    /// </summary>
    bool mShouldDetectAnimationOverTime = true;
    float mDetectedTime;
    float mAnimationOverTime = 1.5f;
    /// <summary>
    /// Two entries: [0] is the wrap slot index and [1] is the real index (a mail index in detail
    /// mode, a page number in list mode) of the slot that last triggered a fetch. -1/-1 means no
    /// slot is pending; OpenUI and RemoveAllMailItem set it that way.
    /// </summary>
    int[] mLastListPage;
    bool mIsAll;
    private int mTotalMailCount;
    private int mCurrentMailIdx;
    /// <summary>
    /// Holds every mail merged so far with no repeats, because RefeshMailData skips mails it
    /// already contains, and is re-sorted by CompareMailTime after each merge.
    /// </summary>
    private ArrayList<Mail> mMailList = new ArrayList<Mail>();
    private UI_Mail_Detail mLastClickMail;
    /// <summary>
    /// Index into mMailList of the mail ShowMailDetail last opened; it keeps its old value if the
    /// clicked Idx is not found.
    /// </summary>
    private int mPos;
    /// <summary>
    /// Mails per list page. The page arithmetic in InitPage, SetPageValue, OnMailItemMove, Update
    /// and _OnListPageChange all reads this value.
    /// </summary>
    private int mMaxPerPage = 4;
    /// <summary>
    /// Update refreshes the page labels and arrows only while this exceeds 0.1; it starts at 1, so
    /// that work runs from the first frame.
    /// </summary>
    float mCout = 1f;
    private UIEventListener.BoolDelegate mPressGoodsDelegate;
    public UI_Mail_View MailView 
    { 
        get { return mMailView; } 
    }

    public bool IsAll
    {
        get{ return mIsAll; }
        set{ mIsAll = value; }
    }

    public int MaxPerPage
    {
        get{ return mMaxPerPage; }
    }
    //历史所有邮件的总数量，不受迁移到CommonMail.mailList的影响
    public int TotalMailCout
    {
        // Returns the larger of the reported total and the loaded count. For example, a reported
        // total of 10 with 12 mails loaded gives 12, and an empty list gives the reported total.
        get
        {
            int count = 0;
            if (mMailList != null)
            {
                count = mTotalMailCount > mMailList.Count ? mTotalMailCount : mMailList.Count;
            }
            else 
            {
                count = mTotalMailCount;
            }
            return count;
        }
        set
        { 
            mTotalMailCount = value; 
        
        }
    }

    public int CurrentMailIdx
    { get { return mCurrentMailIdx; } set { mCurrentMailIdx = value; } }
    /// <summary>
    /// One-based page numbers written by Update from the centred slot; the arrow handlers compare
    /// them against the page bounds.
    /// </summary>
    int mCurListPage, mCurDetailPage;
    public int CurDetailPage
    {
        get { return mCurDetailPage; }
    }

    /// <summary>
    /// True while _OnMove is animating; _SwichPage ignores arrow clicks until it is false again.
    /// </summary>
    bool mIsMove;
    /// <summary>
    /// Must run before the other methods, because it fetches mMailView and creates mLastListPage,
    /// which InitPage and the wrap callbacks index.
    /// </summary>
    public void OpenUI(UIEventListener.VoidDelegate onMailBackDelegate, UIEventListener.VoidDelegate onReceiveMailDelegate, UIEventListener.BoolDelegate pressGoodsDelegate)
    {
        mMailView = base.GetComponent<UI_Mail_View>(); 

        UIEventListener.Get(MailView.BackBtn).onClick = onMailBackDelegate;
        mPressGoodsDelegate = pressGoodsDelegate;

        // The arrows get box colliders sized to their widgets so that UIEventListener can receive
        // clicks on them.
        BoxCollider bclider1 = MailView.LeftArrows.AddComponent<BoxCollider>();
        bclider1.size = MailView.LeftArrows.GetComponent<UIWidget>().localSize;
        BoxCollider bclider2 = MailView.RightArrows.AddComponent<BoxCollider>();
        bclider2.size = MailView.RightArrows.GetComponent<UIWidget>().localSize;

        // Both arrows share one handler; the list and detail handlers tell them apart by comparing
        // the clicked object with LeftArrows and RightArrows.
        UIEventListener.Get(MailView.LeftArrows).onClick = _SwichPage;
        UIEventListener.Get(MailView.RightArrows).onClick = _SwichPage;

        for (int i = 0; i < MailView.Details.Length; i++)
        {
            UIEventListener.Get(MailView.Details[i].ReceiveBtn).onClick = onReceiveMailDelegate;
        }
        MailView.ReceiveAllMailListener.SetActive(false);

        // The wrap components call these back whenever they recycle an item for a new real index,
        // which is where pages and details are filled lazily.
        MailView.DetileWrap.mOnMoveDelegate = OnDetailItemMove;
        MailView.MailWrap.mOnMoveDelegate = OnMailItemMove;
        base.OpenUI();
        mLastListPage = new int[2];
        mLastListPage[0] = -1;
        mLastListPage[1] = -1;

        // Every list page starts hidden; SetPageValue activates each page when it fills it.
        for (int i = 0; i < MailView.Pages.Length; i++)
        {
            MailView.Pages[i].gameObject.SetActive(false);
        }
        GUIBridge.Instance.SetAniColliderState(true);
    }

    /// <summary>
    /// Empties the loaded mails and detaches the back, receive-all, receive and drag handlers
    /// before passing the optional delay to the base close.
    /// </summary>
    public  void CloseUI(float delay = 0f)
    {
        mMailList.Clear();
        UIEventListener.Get(MailView.BackBtn).onClick = null;
        UIEventListener.Get(MailView.ReceiveAllMailListener).onClick = null;
        for (int i = 0; i < MailView.Details.Length; i++)
        {
            UIEventListener.Get(MailView.Details[i].ReceiveBtn).onClick = null;
            UIEventListener.Get(MailView.Details[i].gameObject).onDragOver = null;
        }
        base.ClosedUI(delay);
    }

    /// <summary>
    /// mailCount is the total count to display. With zero or less only the no-mail tips are shown,
    /// and the list and pages are left as they were.
    /// </summary>
    public void ShowMails(List<Mail> mailList, int mailCount)
    {
        RefeshMailTips(mailCount);
        if (mailCount > 0)
        {
            RefeshMailData(mailList);
            InitPage();
        }
    }

    /// <summary>
    /// A positive count is also stored as the reported total that TotalMailCout compares against.
    /// </summary>
    void RefeshMailTips(int mailCount)
    {
        if (mailCount > 0)
        {
            TotalMailCout = mailCount;
            MailView.mTotalMail.text = LTLocalization.Get(920040001, mailCount.ToString());
        }
        else 
        {
            ProcessNoMailTips();
            MailView.mTotalMail.text = LTLocalization.Get(920040001, 0);
        }
    }

    /// <summary>
    /// A null list leaves the data untouched and does not resize the wrap views.
    /// </summary>
    void RefeshMailData(List<Mail> mailList)
    {
        if (mailList == null)
        {
			return;
        }

        for (int i = 0; i < mailList.Count; i++)
        {
            if (!mMailList.Contains(mailList[i]))
            {
                mMailList.Add(mailList[i]);
            }
        }
        // Sorting after the merge keeps newly arrived mails in Idx order with the rest, so page
        // boundaries stay consistent.
        mMailList.Sort(CompareMailTime);

        int count = mMailList.Count;
        // The detail wrap has one item per mail, and the list wrap has one per four mails rounded
        // up; for example, 9 mails gives 9 / 4 = 2 with remainder 1, so 3 pages.
        MailView.DetileWrap.MaxCount = count;
        MailView.MailWrap.MaxCount = count % 4 == 0 ? count / 4 : (count / 4) + 1;
    }

    public void ProcessNoMailTips()
    {
        MailView.PageNum[0].gameObject.SetActive(false);
        MailView.PageNum[1].gameObject.SetActive(false);
        MailView.Bag.SetActive(false);
        MailView.NoMail.SetActive(true);

        MailView.LeftArrows.SetActive(false);
        MailView.RightArrows.SetActive(false);
    }

    /// <summary>
    /// Counts mails whose LifeTime is later than the server time. ClearMailTime sets LifeTime to 0,
    /// so received mails are no longer counted.
    /// </summary>
    public int RefreshMailNumTips()
    {
        int index = 0;
        for (int i = 0; i < mMailList.Count; i++) 
        {
            if (mMailList[i].LifeTime > GameClient.ServerTime)
            {
                index += 1;
            }
        }
        return index;
    }

    /// <summary>
    /// Either does a first fill of up to three pages or, when a fetch slot is pending, rebuilds
    /// only that slot from the newly merged list.
    /// </summary>
    public void InitPage()
    {
        List<Mail> mails = new List<Mail>();
        int pageIdx = 0;
        for (int i = 0; i < mMailList.Count; i++)
        {
            // Once a slot is pending and there is more than one page of mails, the bulk fill is
            // skipped entirely and only the recorded slot is refreshed below.
            if (mLastListPage[0] != -1 && TotalMailCout > mMaxPerPage)
            {
                continue;
            }
            // Fills at most three pages, one per pooled page object. For example, 10 mails fill
            // page 0 with mails 0–3 and page 1 with mails 4–7; page 2 gets mails 8–9 when the last
            // item flushes it.
            if (pageIdx < 3)
            {
                mails.Add(mMailList[i]);
                if (i == mMailList.Count - 1)
                {
                    SetPageValue(pageIdx, pageIdx, mails);
                    mails.Clear();
                }
                else if (mails.Count >= mMaxPerPage)
                {
                    SetPageValue(pageIdx, pageIdx, mails);
                    pageIdx++;
                    mails.Clear();
                }
            }
        }

        if (mLastListPage[0] != -1)
        {
            // In detail mode the recorded slot simply reopens the mail at the recorded real index.
            if(mMailView.MailDetailPanel.activeInHierarchy)
            {
                MailView.Details[mLastListPage[0]].OpenUI(mMailList[mLastListPage[1]], mPressGoodsDelegate);
            }
            else
            {
                // In list mode the recorded page number p is rebuilt from mails 4p to 4p+3 (as
                // many as exist) into the recorded wrap slot.
                mails.Clear();
                for (int i = 0; i < mMaxPerPage; i++)
                {
                    if (mMaxPerPage * mLastListPage[1] + i < mMailList.Count)
                    {
                        mails.Add(mMailList[mMaxPerPage * mLastListPage[1] + i]);
                    }
                }
                SetPageValue(mLastListPage[0], mLastListPage[1], mails);
            }
        }
        mails.Clear();
    }
    /// <summary>
    /// 设置当前邮件list模式的状态
    /// </summary>
    /// <param name="pos">wrapPge索引</param>
    /// <param name="page">页号</param>
    /// <param name="mails">邮件数据</param>
    private void SetPageValue(int pos, int page, List<Mail> mails)
    {
        // Reuses the page's existing children in order and instantiates from mTemple only when the
        // page has fewer than four. Children beyond the supplied mails are hidden rather than
        // destroyed.
        UI_Mail_Detail mMail = null;
        GameObject mailGameObject = null;
        MailView.Pages[pos].gameObject.SetActive(true);
        // The page number is stored in the object name because Update parses it back with
        // int.TryParse to show the current page.
        MailView.Pages[pos].name = string.Empty + page;
        for (int i = 0; i < mMaxPerPage; i++)
        {
            if (i < mails.Count)
            {
                if (i < MailView.Pages[pos].childCount)
                {
                    mMail = MailView.Pages[pos].GetChild(i).GetComponent<UI_Mail_Detail>();
                    MailView.Pages[pos].GetChild(i).name = "mail_" + mails[i].Idx;
                    MailView.Pages[pos].GetChild(i).gameObject.SetActive(true);
                }
                else
                {
                    mailGameObject = GameObject.Instantiate(MailView.mTemple) as GameObject;
                    mailGameObject.name = "mail_" + mails[i].Idx;
                    mailGameObject.transform.parent = MailView.Pages[pos];
                    mailGameObject.transform.localScale = Vector3.one;
                    mailGameObject.transform.localPosition = Vector3.zero;
                    mMail = mailGameObject.transform.GetComponent<UI_Mail_Detail>();
                    mailGameObject.SetActive(true);
                }

                
                if (mMail != null)
                {
                    mMail.OpenUI(mails[i], mPressGoodsDelegate);
                    // Every filled item gets ShowMailDetail as its click handler, whether it was
                    // reused or newly created.
                    UIEventListener.Get(mMail.gameObject).onClick = ShowMailDetail;
                }
            }

            else if (i < MailView.Pages[pos].childCount)
            {
                MailView.Pages[pos].GetChild(i).gameObject.SetActive(false);
            }
        }
        MailView.Pages[pos].GetComponent<UIGrid>().enabled = true;
    }
    /// <summary>
    /// 转换到当前邮件详细模式的页面
    /// </summary>
    /// <param name="obj"></param>
    private void ShowMailDetail(GameObject obj)
    {
        // Clicks on objects without UI_Mail_Detail are ignored.
        UI_Mail_Detail mail = obj.GetComponent<UI_Mail_Detail>();
        if (mail == null)
        {
            return;
        }
        for (int i = 0; i < mMailList.Count; i++) 
        {
            if (mail.Idx == mMailList[i].Idx)
            {
                mPos = i;
                break;
            }
        }

        MailView.MailListPanel.SetActive(false);
        MailView.MailDetailPanel.SetActive(true);

        MailView.MailDetailPanel.transform.parent.gameObject.SetActive(true);

        MailView.LeftArrows.SetActive(TotalMailCout > 1);
        MailView.RightArrows.SetActive(TotalMailCout > 1);

		// When every mail fits in the detail slots, slot i shows mail i and the unused slots are
		// hidden. The chosen slot is moved onto the wrap parent's x, and every other slot is moved
		// by the same offset s, so their spacing is kept. For example, a chosen slot at x = 5 with
		// the parent at x = 1 gives s = 4, and every slot shifts 4 to the left.
		if (TotalMailCout <= MailView.Details.Length)
		{
			for (int i = 0; i < MailView.Details.Length; i++) 
            {
                if (i < TotalMailCout)
                {
                    MailView.Details[i].gameObject.SetActive(true);
                    MailView.Details[i].OpenUI(mMailList[i], mPressGoodsDelegate);

                    if (mPos == i)
                    {
                        float s = MailView.Details[i].transform.position.x - MailView.DetileWrap.Parent.transform.position.x;
                        Vector3 pos = MailView.Details[i].transform.position;
                        pos.x = MailView.DetileWrap.Parent.transform.position.x;
                        MailView.Details[i].transform.position = pos;

                        for (int j = 0; j < MailView.Details.Length; j++)
                        {
                            pos = MailView.Details[j].transform.position;
                            if (j < mPos)
                            {
                                pos.x -= s;
                            }
                            else if (j > mPos)
                            {
                                pos.x -= s;
                            }
                            MailView.Details[j].transform.position = pos;
                        }
                    }
                }
                else
                {
                    MailView.Details[i].gameObject.SetActive(false);
                }
		    }
		}
		else
		{
			// With more mails than slots, the slot currently at this object's x is given mail
			// mPos, and SetOriIdx(mPos) is called on the wrap so later moves count from that mail.
			for (int i = 0; i < MailView.Details.Length; i++) {
				MailView.Details[i].gameObject.SetActive (true);
			}
			for (int i = 0; i < MailView.Details.Length; i++) {
				if (Mathf.RoundToInt (MailView.Details [i].transform.position.x) == Mathf.RoundToInt (transform.position.x)) {
					MailView.Details[i].OpenUI(mMailList[mPos], mPressGoodsDelegate);
					MailView.DetileWrap.SetOriIdx (mPos);
					break;
				}
			}
		}
    }

    public void RemoveAllMailItem()
    {
        // For each visible item on an active page whose MailLeftTime has not yet passed, a trail
        // effect flies to the bag over 0.2 s and is destroyed after 0.5 s; expired items are
        // skipped.
        UI_Mail_Detail mMail = null;
        MailView.Bag.SetActive(true);
        mMailList.Clear();

        for (int i = 0; i < MailView.Pages.Length; i++)
        {
            if (MailView.Pages[i].gameObject.activeSelf)
            {
                for (int j = 0; j < mMaxPerPage; j++)
                {
                    if (j < MailView.Pages[i].childCount && MailView.Pages[i].GetChild(j).gameObject.activeSelf)
                    {
                        mMail = MailView.Pages[i].GetChild(j).GetComponent<UI_Mail_Detail>();
                        if (mMail.MailLeftTime < GameClient.ServerTime)
                        {
                            continue;
                        }
                        GameObject fx = GUIBridge.Instance.CreatEffect("Fx_ui_trail", mMail.mBag.position, Quaternion.identity, null);
                        if (fx != null)
                        {
                            Hashtable ht = new Hashtable();
                            ht.Add("position", MailView.Bag.transform.position);
                            ht.Add("easetype", iTween.EaseType.linear);
                            ht.Add("time", 0.2f);
                            ht.Add("islocal", false);
                            iTween.MoveTo(fx, ht);
                        }
                        if (fx != null)
                        {
                            Destroy(fx, 0.5f);
                        }
                    }
                }
            }
        }

        // With the pending slot reset, InitPage does a bulk fill from whatever mMailList holds,
        // instead of a single-slot refresh.
        mLastListPage[0] = -1;
        mLastListPage[1] = -1;
        mMailList.Sort(CompareMailTime);
        InitPage();
    }

    public void RemoveMailItem(int key)
    {
        // Marks the mail as received before the visuals run, so RefreshMailNumTips stops counting
        // it.
        ClearMailTime(key);

        for (int i = 0; i < MailView.Details.Length; i++)
        {
            if (MailView.Details[i].Idx == key)
            {
                GUIBridge.DeactiveBtn(MailView.Details[i].ReceiveBtn, true, new Color(0.4f, 0.4f, 0.4f));
                // Started by name so that StopGetMailAnim can stop it with
                // StopCoroutine("GetReward"). Only the first detail slot whose Idx matches is
                // animated.
                StartCoroutine("GetReward", MailView.Details[i]);
                mLastClickMail = MailView.Details[i];
                break;
            }
        }

        // A NewMailNumber of zero or below is shown as 0.
        int mTotalMailNum = CommonMailApp.Instance.NewMailNumber > 0 ? CommonMailApp.Instance.NewMailNumber : 0;
        MailView.mTotalMail.text = LTLocalization.Get(920040001, mTotalMailNum.ToString());

        if (TotalMailCout == 0)
        {
            MailView.NoMail.SetActive(true);
        }
    }

    /// <summary>
    /// Only the first mail with a matching Idx is changed; an unknown key changes nothing.
    /// </summary>
    public void ClearMailTime(int key)
    {
        for (int i = 0; i < mMailList.Count; i++)
        {
            if (mMailList[i].Idx == key)
            {
                mMailList[i].LifeTime = 0;
                break;
            }
        }
    }

    /// <summary>
    /// Animates each active goods icon in turn: the icon and its direct child sprites and textures
    /// are tinted, a trail effect flies to the bag over 0.5 s, and after 0.7 s the effect is
    /// destroyed. With n active icons this takes about 0.7n + 0.2 seconds before the scales are
    /// reset, the bag is hidden and the mail is redrawn.
    /// </summary>
    IEnumerator GetReward(UI_Mail_Detail mail)
    {
        MailView.Bag.SetActive(true);
        UIWidget widget = null;

        for (int i = 0; i < mail.mGoods.Length; i++)
        {
            if (mail.mGoods[i].gameObject.activeSelf)
            {
                widget = mail.mGoods[i].transform.GetComponent<UIWidget>();
                if (widget != null)
                {
                    if (widget is UISprite || widget is UITexture)
                    {
                        widget.color = new Color(0, 1, 1, 1);
                    }
                }

                for (int j = 0; j < mail.mGoods[i].transform.childCount; j++)
                {
                    widget = mail.mGoods[i].transform.GetChild(j).GetComponent<UIWidget>();
                    if (widget != null)
                    {
                        if (widget is UISprite || widget is UITexture) 
                        {
                            widget.color = new Color(0, 1, 1, 1);
                        }
                    }
                }

                // Only the most recent effect is kept in mRewardEff, which is what StopGetMailAnim
                // can destroy if the coroutine is cut short.
                mRewardEff = GUIBridge.Instance.CreatEffect("Fx_ui_trail", mail.mGoods[i].transform.position, Quaternion.identity, null);
                if (mRewardEff != null)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("position", MailView.Bag.transform.position);
                    ht.Add("easetype", iTween.EaseType.linear);
                    ht.Add("time", 0.5f);
                    ht.Add("islocal", false);
                    iTween.MoveTo(mRewardEff, ht);
                }

                yield return new WaitForSeconds(0.7f);

                if (mRewardEff != null)  //防止出现未销毁的效果
                {
                    Destroy(mRewardEff, 0.2f);
                }
            }
        }
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < mail.mGoods.Length; i++)
        {
            mail.mGoods[i].transform.localScale = Vector3.one;
        }
        MailView.Bag.SetActive(false);

        mail.OpenUI(mail.mMail, mPressGoodsDelegate);
    }

    /// <summary>
    /// Shared between GetReward and StopGetMailAnim; holds the effect currently flying, if any.
    /// </summary>
    GameObject mRewardEff;

    /// <summary>
    /// OnDetailItemMove calls this before rebinding a recycled slot, so a reward animation does not
    /// keep running on a slot that now shows a different mail.
    /// </summary>
    public void StopGetMailAnim()
    {
        StopCoroutine("GetReward");
        MailView.Bag.SetActive(false);
        if (mRewardEff != null)
        {
            Destroy(mRewardEff);
        }

    }
    /// <summary>
    /// Binds the mail at realIndex into the recycled slot. When that mail is the last one loaded
    /// and the total count is larger, the slot is recorded and more mails are requested. For
    /// example, with 10 loaded of 20, realIndex 9 gives 9 + 1 = 10, which equals the loaded count
    /// but not 20, so a fetch is made.
    /// </summary>
    private void OnDetailItemMove(GameObject go, int wrapIndex, int realIndex)
    {
        if (realIndex > mMailList.Count || realIndex < 0 || wrapIndex >= TotalMailCout)
            return;

        StopGetMailAnim();

        MailView.Details[wrapIndex].OpenUI(mMailList[realIndex], mPressGoodsDelegate);
        if (realIndex + 1 == mMailList.Count && realIndex + 1 != TotalMailCout)
        {
            mLastListPage[0] = wrapIndex;
            mLastListPage[1] = realIndex;
            CommonMailApp.Instance.GetMailList();
        }
    }
    private void OnMailItemMove(GameObject go, int wrapIndex, int realIndex)
    {
        // listPage is the number of pages loaded so far, and originPage is the number of pages the
        // total count needs; both round up by four.
        int listPage = 1;
        if (mMailList.Count % mMaxPerPage != 0)
        {
            listPage = mMailList.Count / mMaxPerPage + 1;
        }
        else 
        {
            listPage = mMailList.Count / mMaxPerPage;
        }

        int originPage = 1;
        if (TotalMailCout % mMaxPerPage != 0)
        {
            originPage = TotalMailCout / mMaxPerPage + 1;
        }
        else 
        {
            originPage = TotalMailCout / mMaxPerPage;
        }

        List<Mail> mails = new List<Mail>();
        // The page holds the mails from 4 × realIndex onward, and holds fewer than four, or none,
        // when the loaded list ends earlier.
        int index = mMaxPerPage * realIndex;

        for (int i = 0; i < mMaxPerPage; i++)
        {
            if (index + i < mMailList.Count)
            {
                mails.Add(mMailList[index + i]);
            }
        }
        SetPageValue(wrapIndex, realIndex, mails);

        // A fetch is requested when the page reaches the last loaded page but not the last page of
        // the total. For example, with 10 loaded (3 pages) of 25 (7 pages), realIndex 2 gives 3 ≥
        // 3 and 3 ≠ 7.
        if (realIndex + 1 >= listPage && realIndex + 1 != originPage)
        {
            mLastListPage[0] = wrapIndex;
            mLastListPage[1] = realIndex;
            CommonMailApp.Instance.GetMailList();
        }
    }

    protected override void Update()
    {
        if (mCout > 0.1f)
        {
            // The centred slot is the one whose rounded x equals this object's rounded x. Its name
            // is parsed as a zero-based number and raised by one; a name that fails to parse
            // yields page 1.
            int curPage = 0;
            if(mMailView.MailDetailPanel.activeInHierarchy)
            {
                for (int i = 0; i < MailView.Details.Length; i++)
                {
                    if (Mathf.RoundToInt(MailView.Details[i].transform.position.x) == Mathf.RoundToInt(Mathf.RoundToInt(transform.position.x)))
                    {
                        int.TryParse(MailView.Details[i].name, out curPage);
                        curPage++;
                        break;
                    }
                }
            }
            else
            {
                for (int i = 0; i < MailView.Details.Length; i++)
                {
                    if (Mathf.RoundToInt(MailView.Pages[i].transform.position.x) == Mathf.RoundToInt(Mathf.RoundToInt(transform.position.x)))
                    {
                        int.TryParse(MailView.Pages[i].name, out curPage);
                        curPage++;
                        break;
                    }
                }
            }

            // No slot is centred while a scroll is in progress; the labels and arrows keep their
            // last state until one is.
            if (curPage == 0)
            {
                return;
            }

            if (MailView.MailDetailPanel.activeInHierarchy)
            {
                // The current page is wrapped in NGUI colour markup, and the total is
                // TotalMailCout because each detail page is one mail.
                MailView.PageNum[1].text = "[ffff00]" + curPage + "[-]/" + TotalMailCout;
                mCurDetailPage = curPage;
                MailView.LeftArrows.SetActive(curPage > 1);
                MailView.RightArrows.SetActive(curPage < TotalMailCout);
            }
            else
            {
                // For the list, the number of pages is TotalMailCout divided by four, rounded up;
                // for example, 9 mails gives 3 pages, and the right arrow is shown only below page
                // 3.
                int listPage = 1;
                if (TotalMailCout % mMaxPerPage != 0)
                {
                    listPage = TotalMailCout / mMaxPerPage + 1;
                }
                else
                {
                    listPage = TotalMailCout / mMaxPerPage;
                }  
                MailView.PageNum[0].text = "[ffff00]" + curPage + "[-]/" + listPage;
                mCurListPage = curPage;
                MailView.LeftArrows.SetActive(curPage > 1);
                MailView.RightArrows.SetActive(curPage < listPage);
            }
        }
        else
        {
            mCout += Time.deltaTime;
        }

        // Runs every frame, independent of the page logic above.
        if (mShouldDetectAnimationOverTime)
        {
            mDetectedTime += Time.deltaTime;
            if (mDetectedTime >= mAnimationOverTime)
            {
                mShouldDetectAnimationOverTime = false;
                GUIBridge.Instance.SetAniColliderState(false);
            }
        }
    }

    private void _SwichPage(GameObject btn)
    {
        if (mIsMove)
        {
            return;
        }

        // Clicks that arrive without a current touch are ignored.
        if (UICamera.currentTouch == null)
        {
            return;
        }
        if(MailView.MailListPanel.activeSelf)
        {
            _OnListPageChange(btn);
        }
        else
        {
            _OnDetailPageChange(btn);
        }

    }

    /// <summary>
    /// The left arrow shifts the content right by one page width to reveal the previous page, and
    /// the right arrow shifts it left. Both are bounded by mCurListPage, which Update keeps
    /// current.
    /// </summary>
    private void _OnListPageChange(GameObject btn)
    {
        SpringPanel sprPanel = MailView.MailListPanel.GetComponentInChildren<SpringPanel>();
        UIScrollView scrollView = MailView.MailListPanel.GetComponentInChildren<UIScrollView>();
        UI_WrapPage wrapPage = scrollView.GetComponentInChildren<UI_WrapPage>();
        if (btn == MailView.LeftArrows) //向左翻页
        {
            if (mCurListPage > 1)
            {
                Vector3 delta = Vector3.right * MailView.MailWrap.Width;
                StartCoroutine(_OnMove(scrollView, wrapPage, delta));
            }
        }
        else if (btn == MailView.RightArrows) // 向右翻页
        {
            int listPage = 1;
            if (TotalMailCout % mMaxPerPage != 0)
            {
                listPage = TotalMailCout / mMaxPerPage + 1;
            }
            else
            {
                listPage = TotalMailCout / mMaxPerPage;
            }

            if (mCurListPage < listPage)
            {
                Vector3 delta2 = Vector3.left * MailView.MailWrap.Width;
                StartCoroutine(_OnMove(scrollView, wrapPage, delta2));
            }
        }
        else
        {
            // Logged only when something other than the two arrows is routed here.
            LogListener.Log("当前点击物体不能触发翻页！btn = " + btn.name);
        }
    }

    /// <summary>
    /// Same as the list version, but each step is one detail width, and the upper bound is
    /// TotalMailCout because each detail page holds one mail.
    /// </summary>
    private void _OnDetailPageChange(GameObject btn)
    {
        SpringPanel sprPanel = MailView.MailDetailPanel.GetComponentInChildren<SpringPanel>();
        UIScrollView scrollView = MailView.MailDetailPanel.GetComponentInChildren<UIScrollView>();
        UI_WrapPage wrapPage = scrollView.GetComponentInChildren<UI_WrapPage>();
        if (btn == MailView.LeftArrows) //向左翻页
        {
            if (mCurDetailPage > 1)
            {
                Vector3 delta = Vector3.right * MailView.DetileWrap.Width;
                StartCoroutine(_OnMove(scrollView, wrapPage, delta));
            }
        }
        else if (btn == MailView.RightArrows) // 向右翻页
        {
            if (mCurDetailPage < TotalMailCout)
            {
                Vector3 delta2 = Vector3.left * MailView.DetileWrap.Width;
                StartCoroutine(_OnMove(scrollView, wrapPage, delta2));
            }
        }
        else
        {
            LogListener.Log("当前点击物体不能触发翻页！btn = " + btn.name);
        }
    }

    //按照Idx从大到小排序
    private int CompareMailTime(Mail mail1, Mail mail2)
    {
        if (mail1.Idx < mail2.Idx)
        {
            return 1;
        }
        else if (mail1.Idx > mail2.Idx)
        {
            return -1;
        }
        return 0;
    }
    /// <summary>
    /// Colliders on the wrap children are disabled for the whole move so that items cannot be
    /// clicked mid-slide. The scroll view tweens by delta over 0.5 s while the panel's clipOffset
    /// is shifted by the opposite amount at once, keeping the clip region over the same content.
    /// </summary>
    IEnumerator _OnMove(UIScrollView scrollview, UI_WrapPage wrapPage, Vector3 delta)
    {
        mIsMove = true;
        for (int i = 0; i < wrapPage.transform.childCount; i++)
        {
            Collider child = wrapPage.transform.GetChild(i).GetComponent<Collider>();
            if (child != null)
            {
                child.enabled = false;
            }
        }
		float waitTime = 0.5f;
        Vector3 targetpos = scrollview.transform.localPosition + delta;
		iTween.MoveTo(scrollview.gameObject,iTween.Hash("islocal", true, "position", targetpos, "time", waitTime));
		Vector2 v2 = new Vector2 (delta.x, delta.y);
        v2 = scrollview.panel.clipOffset - v2;
		scrollview.panel.clipOffset = v2;
		yield return new WaitForSeconds(waitTime);
        // With a touch still active, Drag lets the scroll view update itself. Otherwise it waits
        // another 0.5 s and snaps the position and clip offset to their targets.
        if (UICamera.currentTouch != null)
        {   
            scrollview.Drag();
        }
        else 
        {
            yield return new WaitForSeconds(waitTime);
            scrollview.transform.localPosition = targetpos;
            scrollview.panel.clipOffset = v2;
        }
        
        // The wrap is told to recycle its items only after the position has settled, which in turn
        // fires the move callbacks that fill pages or details.
        wrapPage.OnMove();
        for (int i = 0; i < wrapPage.transform.childCount; i++)
        {
            Collider child = wrapPage.transform.GetChild(i).GetComponent<Collider>();
            if (child != null)
            {
                child.enabled = true;
            }
        }
        mIsMove = false;
    }
    
}
