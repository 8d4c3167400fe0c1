/*
 * Sets the rank badge sprites for a stage and toggles the panel's background, with SureOK hiding
 * the panel and background together.
 */
using UnityEngine;

public class UI_StageDown : MonoBehaviour
{
    public UISprite mStagePic;
    public UISprite mStage;
    public UISprite mBg;

    [HideInInspector]
    public PVPApp mPVPApp;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// stage indexes both UI_PVPInfo.StageSymbol and BigStageNames, so it must be valid for each.
    /// </summary>
    public void SetCurrentStage(int stage)
    {
        //设置成当前段位的图标
        mStagePic.spriteName = UI_PVPInfo.StageSymbol[stage];
        mStage.spriteName = UI_PVPInfo.BigStageNames[stage];
    }

    public void ScaleComplete()
    {
        mBg.gameObject.SetActive(true);
    }

    public void SureOK()
    {
        this.gameObject.SetActive(false);
        mBg.gameObject.SetActive(false);
    }
}
