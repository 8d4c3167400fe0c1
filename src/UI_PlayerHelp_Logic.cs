/*
 * Builds and drives a help panel from the help document table. OpenUI groups consecutive rows that
 * share a Pid into Help records. InitHelpTitle clones one element view per record, and clicking a
 * small title inside an element fills a shared content area and fades the list out. CloseTitle
 * backs out one layer per press: first the content view, then any expanded elements, then the
 * caller's quit delegate. The scroll bar value is saved when content opens and restored when it
 * closes, and RefeshBar resets the bar and re-syncs the scroll view after layout changes.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_PlayerHelp_Logic : BaseUIView
{
    private UI_PlayerHelp_View mView;
    /// <summary>
    /// Cloned element views in creation order; index i holds the view built from Help record i, and
    /// IsHelpTempOpen and CloseTitle read it by index.
    /// </summary>
    private List<UI_Help_Element_View> mHelpElementList;
    /// <summary>
    /// Indices into mHelpElementList of elements judged expanded; each IsHelpTempOpen call rebuilds
    /// it, and CloseTitle reads it right after.
    /// </summary>
    private List<int> mPosList;
    /// <summary>
    /// Scroll bar value saved when a small title opens the content view; CloseTitle restores it so
    /// the list returns to where it was.
    /// </summary>
    private float barValue;

    private UIScrollView mScrollView;

    /// <summary>
    /// Fade tweens for the element list and the content area, fetched once on the first OpenUI;
    /// SetContentShow plays both, so OpenUI must have run before it.
    /// </summary>
    private TweenAlpha[] mTempParentTween;

    private UIEventListener.VoidDelegate mQuitDelegate;

    /// <summary>
    /// One help topic: a title plus parallel arrays, where index k of SmallTitle, Content and Icon
    /// describe the same entry.
    /// </summary>
    public class Help
    {
        public string Title;
        public string[] SmallTitle;
        public string[] Content;
        public string[] Icon;

        /// <summary>
        /// Each array's elements are copied into a new array, so later changes to the caller's
        /// arrays do not reach this record.
        /// </summary>
        public Help(string title, string[] smallTitle, string[] content, string[] icon)
        {
            Title = title;

            SmallTitle = new string[smallTitle.Length];
            for (int i = 0; i < SmallTitle.Length; i++)
            {
                SmallTitle[i] = smallTitle[i];
            }

            Content = new string[content.Length];
            for (int i = 0; i < Content.Length; i++)
            {
                Content[i] = content[i];
            }

            Icon = new string[icon.Length];
            for (int i = 0; i < Icon.Length; i++)
            {
                Icon[i] = icon[i];
            }
        }
    }

    public void OpenUI(UIEventListener.VoidDelegate quitDelegate)
    {
        base.OpenUI();

        mView = base.GetComponent<UI_PlayerHelp_View>();
        if (mView == null)
        {
            LogListener.LogError("GetComponent<UI_PlayerHelp_View>()错误");
            return;
        }

        mQuitDelegate = quitDelegate;
        UIEventListener.Get(mView.Quit).onClick = CloseTitle;

        // Rows are grouped by runs of equal Pid, so table order matters: Pids 1,1,2 give two
        // records, and a Pid that reappears after a different one starts another record. Reading
        // helpData[0] requires at least one row.
        List<HelpDocument> helpData = HelpDocument.HelpFetcher.GetHelpDocumentList();
        List<Help> allHelp = new List<Help>();

        int hlepPID = helpData[0].Pid;
        string bigTitle = string.Empty;

        List<string> listSmallTitle = new List<string>();
        List<string> listContent = new List<string>();
        List<string> listIcon = new List<string>();

        for (int i = 0; i < helpData.Count; i++)
        {
            // A Pid change closes the group collected so far, and the current row then starts the
            // new group.
            if (hlepPID != helpData[i].Pid)
            {
                Help help = new Help(bigTitle, listSmallTitle.ToArray(), listContent.ToArray(), listIcon.ToArray());
                allHelp.Add(help);

                listSmallTitle.Clear();
                listContent.Clear();
                listIcon.Clear();

                hlepPID = helpData[i].Pid;
            }

            // Overwritten on every row, so a group's title comes from its last row; null fields
            // become empty strings.
            bigTitle = helpData[i].Title != null ? helpData[i].Title : string.Empty;

            listSmallTitle.Add(helpData[i].Infomation != null ? helpData[i].Infomation : string.Empty);
            listContent.Add(helpData[i].Description != null ? helpData[i].Description : string.Empty);

            // Empty icons are kept as empty strings, so Icon stays aligned with SmallTitle.
            listIcon.Add(helpData[i].Icon != null ? helpData[i].Icon : string.Empty);
        }

        if (mTempParentTween == null)
        {
            mTempParentTween = new TweenAlpha[2];
            mTempParentTween[0] = mView.HelpTempParent.transform.GetComponent<TweenAlpha>();
            mTempParentTween[1] = mView.ContentUpParent.transform.GetComponent<TweenAlpha>();
        }

        // The loop never flushes the last group, so it is added here; for Pids 1,1,2 the loop adds
        // group 1 and this adds group 2.
        if (allHelp.Count == 0 || listSmallTitle.Count > 0)
        {
            Help help = new Help(bigTitle, listSmallTitle.ToArray(), listContent.ToArray(), listIcon.ToArray());
            allHelp.Add(help);
        }

        InitHelpTitle(allHelp);
        // Called by method name after 0.1 s, after the new elements are created, to reset the
        // scroll bar; renaming RefeshBar breaks this call.
        Invoke("RefeshBar", 0.1f);
    }

    public void CloseUI()
    {
        UIEventListener.Get(mView.Quit).onClick = null;
        base.ClosedUI(1f);
    }

    public void CloseTitle(GameObject btn)
    {
        // The content area is visible: hide it and restore the saved list scroll position.
        if (mView.ContentUpParent.alpha > 0)
        {
            SetContentShow(false);
            mView.HelpBar.value = barValue;
        }
        else if (mView.HelpTempParent.gameObject.activeInHierarchy)
        {
            // Some elements are expanded: play their tweens in reverse to collapse them, and keep
            // the panel open.
            if (IsHelpTempOpen())
            {
                for (int i = 0; i < mPosList.Count; i++)
                {
                    if (i < mHelpElementList.Count)
                    {
                        mHelpElementList[mPosList[i]].TweenController.Play(false);
                    }
                }

                Invoke("RefeshBar", 0.1f);
                return;
            }
            else
            {
                // Nothing is left to collapse, so the caller's quit delegate decides what happens.
                mQuitDelegate(btn);
            }
        }
        else
        {
            mQuitDelegate(btn);
        }
    }

    private void RefeshBar()
    {
        // Puts the bar back to 0, then asks the UIScrollView on the content parent's parent,
        // cached on first use, to recompute its position and bars.
        mView.HelpBar.value = 0;

        if (mScrollView == null)
        {
            mScrollView = mView.ContentParent.transform.parent.GetComponent<UIScrollView>();
        }

        if (mScrollView != null)
        {
            mScrollView.UpdatePosition();
            mScrollView.UpdateScrollbars();
        }
    }

    private void InitHelpTitle(List<Help> allHelp)
    {
        for (int i = 0; i < allHelp.Count; i++)
        {
            // Element i is named with i as three digits (7 becomes 007) and gets tween group i +
            // 1.
            UI_Help_Element_View elementView = CreatHelpTemp(i);

            elementView.Init(allHelp[i], _OnClickSmallTitle);
        }

        if (mHelpElementList != null)
        {
            for (int i = 0; i < mHelpElementList.Count; i++)
            {
                // Plays every element's tweens forward once all elements exist.
                mHelpElementList[i].TweenController.Play(true);
            }
        }
    }

    private void _OnClickSmallTitle(GameObject btn)
    {
        // Saved before the content opens so that CloseTitle can restore it.
        barValue = mView.HelpBar.value;

        int index = -1;
        // The clicked object's name is read as an entry index into the enclosing element's
        // SmallTitle, Content and Icon arrays; each array is bounds-checked on its own.
        int.TryParse(btn.name, out index);

        UI_Help_Element_View element = NGUITools.FindInParents<UI_Help_Element_View>(btn);

        if (element != null && index != -1)
        {
            if (index < element.HelpData.SmallTitle.Length)
            {
                mView.ContentTitle.text = element.HelpData.SmallTitle[index];
            }

            if (index < element.HelpData.Content.Length)
            {
                string content = element.HelpData.Content[index];
                // Turns the two-character sequence backslash-n in stored text into real line
                // breaks.
                string newCon = content.Replace("\\n", "\n");

                mView.ContentLabel.text = newCon;
            }

            if (element.HelpData.Icon != null && index < element.HelpData.Icon.Length)
            {
                string iconName = element.HelpData.Icon[index];

                // The texture object is shown only for a non-empty icon name; the loaded texture
                // is assigned when the asynchronous load calls back.
                mView.ContentTexture.gameObject.SetActive(!string.IsNullOrEmpty(iconName));

                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Activities, iconName, tex =>
                {
                    mView.ContentTexture.mainTexture = tex;
                });
            }

            mView.ContentParent.repositionNow = true;
            SetContentShow(true);
        }

        RefeshBar();
    }

    private void SetContentShow(bool isShow)
    {
        // Both fades get !isShow: showing content plays them in reverse, hiding plays them
        // forward, and the list object is inactive while content shows.
        mTempParentTween[0].Play(!isShow);
        mTempParentTween[1].Play(!isShow);

        if (mView.ContentBg != null)
        {
            mView.ContentBg.Play(!isShow);
        }

        mView.HelpTempParent.gameObject.SetActive(!isShow);
    }

    private UI_Help_Element_View CreatHelpTemp(int pos)
    {
        if (mHelpElementList == null)
        {
            mHelpElementList = new List<UI_Help_Element_View>();
        }

        // Clones the template element under the list parent at zero offset and unit scale.
        UI_Help_Element_View temp = Instantiate(mView.HelpTemp) as UI_Help_Element_View;
        temp.transform.parent = mView.HelpTempParent.transform;
        temp.transform.localScale = Vector3.one;
        temp.transform.localPosition = Vector3.zero;
        temp.gameObject.name = pos.ToString("d3");
        temp.gameObject.SetActive(true);

        SetTweenerGroup(temp, pos + 1);

        mHelpElementList.Add(temp);

        return temp;
    }

    /// <summary>
    /// Gives the controller and every UITweener below the element one group number, distinct per
    /// element because callers pass pos + 1.
    /// </summary>
    private void SetTweenerGroup(UI_Help_Element_View obj, int groupIdx)
    {
        // 动作控制
        if (obj.TweenController != null)
        {
            obj.TweenController.tweenGroup = groupIdx;

            UITweener[] tweenrs = obj.GetComponentsInChildren<UITweener>();
            for (int i = 0; i < tweenrs.Length; i++)
            {
                tweenrs[i].tweenGroup = groupIdx;
            }
        }
    }

    /// <summary>
    /// Refills mPosList with the indices of elements whose ContentBG height exceeds 120, treated as
    /// expanded, and returns whether any were found.
    /// </summary>
    private bool IsHelpTempOpen()
    {
        if (mPosList == null)
        {
            mPosList = new List<int>();
        }
        else
        {
            mPosList.Clear();
        }

        if (mHelpElementList != null && mHelpElementList.Count > 0)
        {
            for (int i = 0; i < mHelpElementList.Count; i++)
            {
                if (mHelpElementList[i].ContentBG.height > 120)
                {
                    mPosList.Add(i);
                }
            }
        }

        return mPosList.Count > 0;
    }
}
