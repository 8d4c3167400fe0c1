/*
 * Shows the legal and terms screen. Awake loads every Law record sorted by Idx, and list positions
 * then serve as indices for buttons and content. SetLegalBtn fills a list of labels, reusing
 * existing children before cloning a template. Choosing a law opens its Url externally if it has
 * one. Otherwise SetLegalContent builds sections from the '|'-separated Title and Description, and
 * paragraphs from literal "\n" markers. legalOldNum remembers the law already on screen, so
 * choosing it again only reshows the panel, and table and scrollbar layout are refreshed after
 * short Invoke delays.
 */
using UnityEngine;
 using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.View.System;
using WelbeDex.Classes.Net.Protocol;


public class UI_LegalTreaty_Logic : BaseUIView {
    private UI_LegalTreaty_View mView;

    private List<Law> mLawList;//规章列表
    /// <summary>
    /// SetLegalBtn appends every label it fills on each call.
    /// </summary>
    private List<UILabel> mBtnsList = new List<UILabel>();
    /// <summary>
    /// Index of the law currently built into the content panel; -2 matches no list index, so the
    /// first choice always builds content.
    /// </summary>
    private int legalOldNum = -2;

    void Awake()
    {
        base.Awake();
        mLawList = Law.LawFetcher.GetAllLaw();
        // Sorting ascending by Idx fixes the order that SetOneLegal, GetBtnName and the button
        // child order all index into.
        mLawList.Sort(compare);
    }
    /// <summary>
    /// If the view component is missing, the UI closes and logs an error without binding either
    /// handler.
    /// </summary>
    public void OpenUI( UIEventListener.VoidDelegate quitDelegate, UIEventListener.VoidDelegate contentQuitDelegate)
    {
        base.OpenUI();
        mView = GetComponent<UI_LegalTreaty_View>();
        if (mView == null)
        {
            CloseUI();
            LogListener.LogError("GetComponent<UI_LegalTreaty_View>()失败！");
            return;
        }
        UIEventListener.Get(mView.quitBtn).onClick = quitDelegate;
        UIEventListener.Get(mView.ContentQuitBtn).onClick = contentQuitDelegate;
    }

    /// <summary>
    /// Only the quitBtn handler is cleared here.
    /// </summary>
    public void CloseUI()
    {
        if (mView != null)
        {
            UIEventListener.Get(mView.quitBtn).onClick = null;
        }
        base.ClosedUI(0f);
    }


    /// <summary>
    /// 创建按钮列表
    /// </summary>
    public void SetLegalBtn()
    {
        UILabel legalBtn;
        // Covers the first Count-1 laws. Children are reused in order, and a new label is cloned
        // only when a child is missing or lacks a UILabel.
        for (int i = 0; i < mLawList.Count-1; i++)
        {
            if ( i < mView.LegalBtnParent.transform.childCount)
            {
                legalBtn = mView.LegalBtnParent.transform.GetChild(i).GetComponent<UILabel>();
                if (legalBtn == null)
                {
                    legalBtn = CreateLegalBtn();
                }
         

            }         
            else
            {
                legalBtn = CreateLegalBtn();
            }
            if (legalBtn == null) continue;
            legalBtn.text = mLawList[i].Name;
            // This Idx gets the contact handler instead of opening a law.
            if (mLawList[i].Idx == 100000007)
            {
                UIEventListener.Get(legalBtn.gameObject).onClick = _OnContactGmBtn;
            }
            else
            {
                UIEventListener.Get(legalBtn.gameObject).onClick = _OnClickLegalBtn;
            }
            legalBtn.gameObject.SetActive(true);
            mBtnsList.Add(legalBtn);
        }
        int eveHeight = (int)mView.LegalBtnParent.cellHeight;
        // Background height fits one row per button plus 20: with cellHeight 60 and 6 laws,
        // 60*5+20 = 320.
        mView.LegalBtnsBg.height = eveHeight * (mLawList.Count-1) + 20;
        mView.LegalBtns.SetActive(true);
    }

    /// <summary>
    /// lagalNum is a position in the sorted list, not an Idx. An out-of-range value leaves the
    /// content unchanged, but the button setup below still runs. With isHaveBtn, the quit buttons
    /// are swapped for a Sure/Close pair using the caller's handlers.
    /// </summary>
    public void SetOneLegal(int lagalNum, bool isHaveBtn = false, UIEventListener.VoidDelegate sureDelegate = null, UIEventListener.VoidDelegate closeDelegate = null)
    {
        mView.ContentQuitBtn.SetActive(true);
        mView.SureBtn.transform.parent.gameObject.SetActive(false);
        if (lagalNum < mLawList.Count)
        {
            if (!string.IsNullOrEmpty(mLawList[lagalNum].Url) && mLawList[lagalNum].Url != string.Empty)
            {
                UnityEngine.Application.OpenURL(mLawList[lagalNum].Url);
            }
            else
            {
                legalOldNum = lagalNum;
                SetLegalContent(lagalNum);
            }
        }
        if (isHaveBtn)
        {
            mView.ContentQuitBtn.SetActive(false);
            mView.quitBtn.SetActive(false);
            mView.SureBtn.transform.parent.gameObject.SetActive(true);
            UIEventListener.Get(mView.SureBtn).onClick = sureDelegate;
            UIEventListener.Get(mView.CloseBtn).onClick = closeDelegate;
        }
    }

    private void SetLegalContent(int lagalNum)
    {
        // All sections are hidden first, so leftovers from a longer law do not stay visible.
        for (int i = 0; i < mView.LegalTempParent.transform.childCount; i++)
        {
            mView.LegalTempParent.transform.GetChild(i).gameObject.SetActive(false);
        }
        mView.LegalName.text = mLawList[lagalNum].Name;
        // Titles and descriptions are paired by position, and a section exists only where both
        // have an entry: Title "A|B|C" with Description "x|y" gives 2 sections.
        string[] titles = mLawList[lagalNum].Title.Split('|');
        string[] contents = mLawList[lagalNum].Description.Split('|');
        UI_LegalTreaty_Temp_View legalTemp;
        for (int i = 0; i < titles.Length; i++)
        {
            if (contents.Length > i)
            {
                if (i < mView.LegalTempParent.transform.childCount)
                {
                    legalTemp = mView.LegalTempParent.transform.GetChild(i).GetComponent<UI_LegalTreaty_Temp_View>();
                }
                else
                {
                    legalTemp = CreateLegalTemp();
                }
                legalTemp.gameObject.name = i+string.Empty;
                SetLegalTempValue(legalTemp, titles[i], contents[i]);
                legalTemp.gameObject.SetActive(true);
                // The divider line is hidden on the first section only.
                bool isActive = i == 0 ? false : true;
                legalTemp.Line.SetActive(isActive);
            }
        }
        mView.LegalContentParent.SetActive(true);
        // Repositioning is requested after 0.1 s and the scrollbars are updated again at 0.3 s,
        // after the table has had time to lay out the new children.
        Invoke("RefeshTable", 0.1f);
        Invoke("RefeshBars", 0.3f);
    }
    private void RefeshTable()
    {      
        UITable table = mView.LegalTempParent.GetComponent<UITable>();
        if (table != null)
        {
            // repositionNow makes the UITable lay out its children again on its next update.
            table.repositionNow = true;
        }
        if (mView.ContentScroll != null)
        {
            mView.ContentScroll.ResetPosition();
            mView.ContentScroll.UpdateScrollbars();
        }
    }

    private void RefeshBars()
    {
        if (mView.ContentScroll != null)
        {
            mView.ContentScroll.UpdateScrollbars();
            
        }
    }

    private void SetLegalTempValue(UI_LegalTreaty_Temp_View legalTemp, string title, string Contents)
    {
       
        // Paragraph labels from the previous content are hidden before reuse.
        for (int i = 0; i < legalTemp.ContentParent.transform.childCount; i++)
        {
            legalTemp.ContentParent.transform.GetChild(i).gameObject.SetActive(false);
        }
        // The title's image is shown only when the title is not empty.
        bool isAct = !string.IsNullOrEmpty(title) ? true : false;
        UITexture tex = legalTemp.ContentTitle.transform.GetComponentInChildren<UITexture>();
        if (tex != null)
        {
            tex.enabled = isAct;
        }
        legalTemp.ContentTitle.text = title;
    
       // Splits on the two-character text backslash-n, not a newline character, and drops empty
       // pieces: "a\\nb" gives "a" and "b".
       string[] sArrayString=Contents.Split(new string[]{"\\n"},System.StringSplitOptions.RemoveEmptyEntries);


        UILabel legalContent;
		for (int i = 0; i < sArrayString.Length; i++) {
			if (i < legalTemp.ContentParent.transform.childCount) {
				legalContent = legalTemp.ContentParent.transform.GetChild (i).GetComponent<UILabel> ();
			} else {
				legalContent = CreateLegalContent (legalTemp);
			}
			legalContent.text = sArrayString [i];
			legalContent.gameObject.SetActive (true);				
		}
       
            UITable table = legalTemp.ContentParent.GetComponent<UITable>();
            if (table != null)
            {
                table.repositionNow = true;
            }
   }
    private void _OnClickLegalBtn(GameObject btn)
    {
        int index = -1;
        // The clicked button's child index is used directly as an index into mLawList, so child
        // order must match list order.
        for (int i = 0; i < mView.LegalBtnParent.transform.childCount; i++)
        {
            GameObject obj = mView.LegalBtnParent.transform.GetChild(i).gameObject;
            if (obj == btn)
            {
                index = i;
                break;
            }
        }
        if (mLawList[index] !=null)
        {
            // A Url longer than one character is opened externally and reported through a
            // "ClickURLWebsite" log message.
            if (!string.IsNullOrEmpty(mLawList[index].Url) && mLawList[index].Url.Length>1)
            {
                UnityEngine.Application.OpenURL(mLawList[index].Url);
                NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.LogRecord("ClickURLWebsite", mLawList[index].Url));
            }
            else
            {
                mView.LegalBtns.SetActive(false);

                // Choosing the law already built only reshows the panel without rebuilding it.
                if (index == legalOldNum)
                {
                    mView.LegalContentParent.SetActive(true);
                    return;
                }
                legalOldNum = index;
                SetLegalContent(index);
            }
        }
    }

    public void _OnClickContentQuit(GameObject btn)
    {
        mView.LegalContentParent.SetActive(false);
        mView.LegalBtns.SetActive(true);
        // Re-enabling the list's TweenScale lets its animation run again on return.
        TweenScale scale = mView.LegalBtnParent.GetComponent<TweenScale>();
        if (scale!=null)
        {
            scale.enabled = true;
        }
    }

    private void _OnContactGmBtn(GameObject btn)
    {
        AppBridge.Instance.SendEmail();
    }

    private UI_LegalTreaty_Temp_View CreateLegalTemp()
    {
        UI_LegalTreaty_Temp_View temp = GameObject.Instantiate(mView.LegalTemp) as UI_LegalTreaty_Temp_View;
        // SetParent keeps the world transform, so local position and scale are reset afterwards to
        // sit correctly under the parent.
        temp.transform.SetParent(mView.LegalTempParent.transform);
        temp.transform.localPosition = Vector3.zero;
        temp.transform.localScale = Vector3.one ;
        return temp;
    }

    private UILabel CreateLegalContent(UI_LegalTreaty_Temp_View obj) 
    {
        UILabel con = GameObject.Instantiate(obj.Content) as UILabel;
        con.transform.SetParent(obj.ContentParent.transform);
        con.transform.localPosition = Vector3.zero;
        con.transform.localScale = Vector3.one;
        return con;
    }

    private UILabel CreateLegalBtn()
    {
        if (mView.LegalBtnTemp == null)
        {
            // Falls back to the first child as the template. If none is usable, null is returned
            // and SetLegalBtn skips that entry.
            mView.LegalBtnTemp = mView.LegalBtnParent.transform.GetChild(0).GetComponent<UILabel>();
        }
        if (mView.LegalBtnTemp == null) return null;

        UILabel eve = GameObject.Instantiate(mView.LegalBtnTemp) as UILabel;
        eve.transform.SetParent(mView.LegalBtnParent.transform);
        eve.transform.localPosition = Vector3.zero;
        eve.transform.localScale = Vector3.one ;
        return eve;
    }
    /// <summary>
    /// Orders laws by ascending Idx, and equal Idx values compare as equal.
    /// </summary>
    private int compare(Law law1, Law law2)
    {
        if (law1.Idx < law2.Idx)
        {
            return -1;
        }
        else if (law1.Idx > law2.Idx)
        {
            return 1;
        }
        else
        {
            return 0;
        }
    }

    public string GetBtnName(int legalId)
    {
        // legalId is a position in the Idx-sorted list.
        return mLawList[legalId].Name;
    }
}
