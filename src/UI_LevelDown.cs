/*
 * Plays a rank-down animation for a PVP tier. SetStageAndLevel fills the stage, level and five
 * medal sprites from UI_PVPInfo tables and stores onLevel. ScaleComplete then shows the background
 * and runs StartLevelDown, which reads onLevel to remove one medal and lower the level number.
 * ReadyReturn hides the view.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 用于新的报名等级下调界面,不挂脚本
/// </summary>
public class UI_LevelDown : MonoBehaviour {

    /// <summary>
    /// 阶级符号
    /// </summary>
    public UISprite mStageSymbol;
    /// <summary>
    /// 阶级
    /// </summary>
    public UISprite mStage;
    /// <summary>
    /// 段位数字
    /// </summary>
    public UISprite mLevel;
    /// <summary>
    /// 五个奖牌
    /// </summary>
    public UISprite[] mJiangPais;
    /// <summary>
    /// 当前的段位 0-----4
    /// </summary>
    private int onLevel;
    public UISprite mBG;
    [HideInInspector]
    public PVPApp mPVPApp;
	
    // Use this for initialization
    void Start () {

    }
	
    // Update is called once per frame
	void Update ()
    {
	
    }

    /// <summary>
    /// 设置 阶级符号,阶级,段位数字,段位奖牌
    /// </summary>
    /// <param name="stage"></param>
    /// <param name="level"></param>
    public void SetStageAndLevel(int stage,int level)
    {
        // The level is shifted by one, so a level of 1 gives onLevel 2: medals 0 to 2 get
        // JiangPai[0], and medals 3 and 4 get JiangPai[1].
        onLevel = level + 1;
        mStageSymbol.spriteName = UI_PVPInfo.StageSymbol[stage];
        mStage.spriteName = UI_PVPInfo.BigStageNames[stage];
        mLevel.spriteName = UI_PVPInfo.BigLevelNums[onLevel];
        for (int i = 0; i < 5; i++)
        {
            if (i <= onLevel)
            {
                if (mJiangPais[i].spriteName != UI_PVPInfo.JiangPai[0])
                {
                    mJiangPais[i].spriteName = UI_PVPInfo.JiangPai[0];
                }
            }
            else
            {
                if (mJiangPais[i].spriteName != UI_PVPInfo.JiangPai[1])
                {
                    mJiangPais[i].spriteName = UI_PVPInfo.JiangPai[1];
                }
                else
                {
                    // Stops at the first medal above onLevel that already shows JiangPai[1],
                    // leaving any later medals as they are.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Tween触发函数(放大缩小播动画)
    /// </summary>
    public void ScaleComplete()
    {
        mBG.gameObject.SetActive(true);
        StartCoroutine(StartLevelDown());
    }
    /// <summary>
    /// 下调等级动画
    /// </summary>
    /// <returns></returns>
    IEnumerator StartLevelDown()
    {
        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_disappear");
        // A bare placeholder keeps the parenting, timing and Destroy steps below working when the
        // effect cannot be created.
        if (effect == null)
        {
            effect = new GameObject("ERROR_Fx_ui_medal_disappear");
        }
        effect.transform.parent = mJiangPais[onLevel].transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        effect.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        effect.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        // After 0.5 seconds the medal at onLevel is emptied and the level number drops to onLevel
        // - 1; the effect is destroyed 0.8 seconds later.
        mJiangPais[onLevel].spriteName = UI_PVPInfo.JiangPai[1];
        mLevel.spriteName = UI_PVPInfo.BigLevelNums[onLevel - 1];
        yield return new WaitForSeconds(0.8f);
        Destroy(effect);

    }

    /// <summary>
    /// 下调动画结束之后文件消失
    /// </summary>
    public void ReadyReturn()
    {
        this.gameObject.SetActive(false);
        mBG.gameObject.SetActive(false);
    }
}
