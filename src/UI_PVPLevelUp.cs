/*
 * Shows a PVP rank-up. SetStageAndLevel draws the stage sprites and five medals for the current
 * level. ScaleComplete then shows the background and runs StartLevelUp, which plays an effect on
 * the next medal and advances the level sprite and the medal. Cancel hides the view.
 */
using UnityEngine;
using System.Collections;

public class UI_PVPLevelUp : MonoBehaviour {
    private GameObject mLevelUpEffect;
    public UISprite mStageSymbol;
    public UISprite mStage;
    public UISprite mLevel;
    public UISprite[] mJiangPais;

    private int mCurrentLevel;

    public UISprite mBG;

    [HideInInspector]
    public PVPApp mPVPApp;
    void Awake () {
        
    }

    void Start () {
    }

    void Update () {
    }

    public void SetStageAndLevel(int stage, int level)
    {
        // level is 1-based, so level 3 gives mCurrentLevel 2, which fills medals 0 to 2 and
        // empties medals 3 and 4.
        mCurrentLevel = level - 1;
        mStageSymbol.spriteName = UI_PVPInfo.StageSymbol[stage];
        mStage.spriteName = UI_PVPInfo.BigStageNames[stage];
        mLevel.spriteName = UI_PVPInfo.BigLevelNums[mCurrentLevel];

        for (int i = 0; i < 5; i++)
        {
            if (i <= mCurrentLevel)
            {
                if (mJiangPais[i].spriteName != UI_PVPInfo.JiangPai[0])
                {
                    mJiangPais[i].spriteName = UI_PVPInfo.JiangPai[0];

                }
            }
            else
            {
                // The loop stops at the first unreached medal that is already empty and leaves the
                // medals after it unchanged.
                if (mJiangPais[i].spriteName != UI_PVPInfo.JiangPai[1])
                {
                    mJiangPais[i].spriteName = UI_PVPInfo.JiangPai[1];
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// mCurrentLevel + 1 must fall within the five medals. A failed effect is replaced by an empty
    /// object so the timing and Destroy still run: 0.3 s hidden, effect on, 0.3 s later the level
    /// advances, then 0.7 s before removal.
    /// </summary>
    IEnumerator StartLevelUp()
    {
        GameObject effect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_get");
        if (effect == null)
        {
            effect = new GameObject("ERROR_Fx_ui_medal_get");
        }
        effect.transform.parent = mJiangPais[mCurrentLevel + 1].transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        effect.SetActive(false);
        yield return new WaitForSeconds(0.3f);
        effect.SetActive(true);
        yield return new WaitForSeconds(0.3f);

        mLevel.spriteName = UI_PVPInfo.BigLevelNums[mCurrentLevel + 1];
        mJiangPais[mCurrentLevel + 1].spriteName = UI_PVPInfo.JiangPai[0];
        yield return new WaitForSeconds(0.7f);


        Destroy(effect);
    }

    public void ScaleComplete()
    {
        mBG.gameObject.SetActive(true);
        StartCoroutine(StartLevelUp());
    }

    public void Cancel()
    {
        if (mLevelUpEffect != null)
        {
            Destroy(mLevelUpEffect);
        }
        // Deactivating the object also stops a running StartLevelUp coroutine.
        gameObject.SetActive(false);
        mBG.gameObject.SetActive(false);
    }
}
