/*
 * One help entry. Init stores the help record, which HelpData exposes, and fills a grid with
 * clickable subtitle labels, reusing existing label children and cloning ContentTemp when more are
 * needed. It also sets a height tween's start value. RefeshHelpParent then re-layouts the parent
 * UITable and the scroll bars.
 */
using UnityEngine;

public class UI_Help_Element_View : MonoBehaviour
{
    public UILabel HelpTitle;
    public UITexture ContentBG;
    public UIGrid ContentTempParent;
    public UILabel ContentTemp;
    public UIPlayTween TweenController;
    public UIScrollView ScrollBar;

    private UI_PlayerHelp_Logic.Help mHelpData; 

    public UI_PlayerHelp_Logic.Help HelpData
    {
        get
        {
            return mHelpData;
        }
    }

    public void Init(UI_PlayerHelp_Logic.Help helpContent, UIEventListener.VoidDelegate onClickContentDelegate)
    {
        mHelpData = helpContent;
        HelpTitle.text = helpContent.Title;
        TweenHeight tween = ContentBG.GetComponent<TweenHeight>();
        if (tween != null)
        {
            // The start height is 100 plus one grid cell per subtitle. cellHeight is cut to an int
            // before multiplying, so cellHeight 30.7 with 3 subtitles gives 100 + 30*3 = 190.
            tween.from = 100 + (int)ContentTempParent.cellHeight * helpContent.SmallTitle.Length;
        }

        // Hide every existing label first; the ones used for this content are shown again below.
        foreach (Transform child in ContentTempParent.transform)
        {
            if (child.GetComponent<UILabel>() != null)
            {
                child.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < helpContent.SmallTitle.Length; i++)
        {
            UILabel contentTitle;
            if (i < ContentTempParent.transform.childCount)
            { 
                contentTitle  = ContentTempParent.transform.GetChild(i).GetComponent<UILabel>();
                if (contentTitle == null)
                {
                    contentTitle = CreateContentTitle();
                } 
            }
            else
            {
                contentTitle = CreateContentTitle();
            }
            // Naming each label by its index lets the shared click delegate, which receives only
            // the GameObject, tell which subtitle was clicked.
            contentTitle.gameObject.name = i.ToString();
            contentTitle.gameObject.SetActive(true);
            contentTitle.text = helpContent.SmallTitle[i];

            UIEventListener.Get(contentTitle.gameObject).onClick = onClickContentDelegate; 
        }
        ContentTempParent.repositionNow = true;
    }

    UILabel CreateContentTitle()
    {
        UILabel contentTitle = UILabel.Instantiate(ContentTemp) as UILabel;
        if (contentTitle != null)
        {
            // Setting transform.parent keeps the world transform, so scale and position are reset
            // to sit at the grid origin until the grid repositions.
            contentTitle.transform.parent = ContentTempParent.transform;
            contentTitle.transform.localScale = Vector3.one;
            contentTitle.transform.localPosition = Vector3.zero;
        }
        return contentTitle;
    }

    public void RefeshHelpParent()
    {
        UITable table = transform.parent.GetComponent<UITable>();
        if (table != null)
        {
            table.repositionNow = true;
        }
        if (ScrollBar != null)
        {
            ScrollBar.UpdateScrollbars();
        }
    }
}
