/*
 * Shows the outcome of a PvP fight as a win or loss sprite with a matching tip line, and handles a
 * background object apart from this component's own object. SetPVPResult picks the sprite and
 * text, ScaleOver turns the background on, and HideResultTips turns off both this object and the
 * background.
 */
using UnityEngine;

public class UI_OfflineResult : MonoBehaviour
{

    public UILabel mResultTips;
    public UISprite mOfflineFail;
    public UISprite mOfflineWin;

    private PVPApp mPVPAppValue;

    [HideInInspector]
    public PVPApp mPVPApp
    {
        set
        {
            mPVPAppValue = value;
        }
    }

    public GameObject mBG;

    /// <summary>
    /// Index 0 is shown on a win, index 1 on a loss.
    /// </summary>
    private string[] TipsContents = new string[2] {  "不要紧,战斗已结束,你胜利了!",
                                                     "很遗憾,战斗已结束,你失败了." };

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    public void SetPVPResult(bool isWin)
    {
        if (isWin)
        {
            mOfflineWin.gameObject.SetActive(true);
            mOfflineFail.gameObject.SetActive(false);
            mResultTips.text = TipsContents[0];
        }
        else
        {
            mOfflineWin.gameObject.SetActive(false);
            mOfflineFail.gameObject.SetActive(true);
            mResultTips.text = TipsContents[1];
        }
    }


    public void ScaleOver()
    {
        mBG.gameObject.SetActive(true);
    }

    public void HideResultTips()
    {
        this.gameObject.SetActive(false);
        mBG.gameObject.SetActive(false);
    }

}
