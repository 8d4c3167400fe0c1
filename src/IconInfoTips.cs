/*
 * Shows one tooltip panel in one of two modes: a text tip with a title, remark and description, or
 * a buff tip that shows a copy of an icon and one line of text. Each Show method fills in its node
 * and places it 150 units above the icon's height. It then turns on its own node, turns off the
 * other one, and activates the shared panel. HideTipsInfo only turns off the panel and leaves both
 * nodes as they are.
 */
using UnityEngine;

public class IconInfoTips : MonoBehaviour
{
    public UIPanel       mTipsPanel;
    public UILabel       mTipsDesc;
    public UILabel       mTipsTitle;
    public UILabel       mTipsRemark;

    public GameObject    mTipsNode;

    public GameObject    mBuffTipsNode;
    public UILabel       mBuffTipsLabel;
    public GameObject    mBuffIconPoint;
    
    void Awake()
    {
        mTipsPanel.gameObject.SetActive(false);
        // Until the first ShowTipsInfo call, the text node is parked far above the view.
        mTipsNode.transform.position = Vector3.up*10000;
    }

    public void HideTipsInfo()
    {
        mTipsPanel.gameObject.SetActive(false);
    }
    
    public void ShowTipsInfo(string tipsTitle,string tipsRemark, string tipsDesc, Vector3 iconPos)
    {
        mTipsTitle.text  = tipsTitle;
        mTipsRemark.text = tipsRemark;
        mTipsDesc.text   = tipsDesc;
        
        Vector3 ofSetTipsPos = 150 * Vector3.up;

        // World position keeps only the icon's Y; e.g. an icon at world y 2 puts the node at
        // (0,2,0).
        mTipsNode.transform.position          = Vector3.up   * iconPos.y;
        // The resulting local Y is then raised by 150, and local X and Z are zeroed, so the tip
        // sits in a fixed column.
        mTipsNode.transform.localPosition     = new Vector3(0,mTipsNode.transform.localPosition.y + ofSetTipsPos.y,0);

        if (mBuffTipsNode != null)
        {
            mBuffTipsNode.SetActive(false);
        }

        if (mTipsNode != null)
        {
            mTipsNode.SetActive(true);
        }
        mTipsPanel.gameObject.SetActive(true);
    }

    public void ShowBuffTips(GameObject iconTemple, string tipsInfo, Vector3 iconPos)
    {
        // Only one icon copy is kept under the anchor; the previous copy is destroyed before a new
        // one is made.
        if (mBuffIconPoint.transform.childCount>0)
        {
            Destroy(mBuffIconPoint.transform.GetChild(0).gameObject);
        }

        GameObject buffIcon           = (GameObject) Instantiate(iconTemple);

        buffIcon.transform.parent     = mBuffIconPoint.transform;
        // Reparenting can change the copy's scale, so the template's local scale is applied again
        // and the copy is centred on the anchor.
        buffIcon.transform.localScale = iconTemple.transform.localScale;
        buffIcon.transform.localPosition = Vector3.zero;

        Collider collider             = buffIcon.GetComponent<Collider>();
        // The copy's collider is turned off, so the icon shown inside the tip takes no collider
        // hits.
        collider.enabled              = false;

        mBuffTipsLabel.text           = tipsInfo;
        
        Vector3 ofSetTipsPos          = 150 * Vector3.up;

        // Uses the same placement as ShowTipsInfo, so both modes appear at the same spot for a
        // given icon.
        mBuffTipsNode.transform.position      = Vector3.up   * iconPos.y;
        mBuffTipsNode.transform.localPosition = new Vector3(0, mBuffTipsNode.transform.localPosition.y + ofSetTipsPos.y, 0);

        if (mBuffTipsNode != null)
        {
            mBuffTipsNode.SetActive(true);
        }

        if (mTipsNode != null)
        {
            mTipsNode.SetActive(false);
        }
        mTipsPanel.gameObject.SetActive(true);
    }
}
