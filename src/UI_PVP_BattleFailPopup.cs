/*
 * Shows the defeat popup for a PVP match. It loads a copy of the PVP activity by id, shows that
 * activity's stage icon and its stage name with level, and builds a row of medal sprites from a
 * template. Quality[1] gives the length of the row and Quality[0] the number of medals held after
 * the loss. OpenUI must run first, because the coroutine it starts reads the mCurrentPVP and
 * mModels that it sets. The quit button's collider stays off until that coroutine ends, so the
 * quit delegate cannot fire during the animation.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using System.Collections;
using UnityEngine;

public class UI_PVP_BattleFailPopup : MonoBehaviour
{
    public GameObject AnimPart = null;

    public UISprite PVPStateIcon = null;
    public UISprite MedalTemplate = null;
    public UIGrid MedalParent = null;
    public UILabel PVPStateInfo = null;

    public GameObject QuitBtn = null;

    public GameObject ClickTips = null;

    PVP mCurrentPVP = null;

    UISprite[] mModels = null;

    /// <summary>
    /// Labels indexed by the cast value of PVPLevel, in the same order as UI_PVPInfo.StageSymbol. A
    /// level whose cast value is past the seventh entry throws an index exception.
    /// </summary>
    string[] StageNames = new string[]
    {
        LTLocalization.Get(920150058),
        LTLocalization.Get(920150059),
        LTLocalization.Get(920150060),
        LTLocalization.Get(920150061),
        LTLocalization.Get(920150063),
        LTLocalization.Get(920150062),
        LTLocalization.Get(920150064),
    };


    public void OpenUI(int pvpID, UIEventListener.VoidDelegate quitDelegate)
    {
        AnimPart.SetActive(true);

        UIEventListener.Get(QuitBtn).onClick = quitDelegate;

        Collider _coll = QuitBtn.GetComponent<Collider>();
        _coll.enabled = false;

        ClickTips.SetActive(false);

        // pvpID must name a PVP activity: the `as` cast gives null otherwise, and the lines below
        // read the result without a check.
        mCurrentPVP = MultiActivityFetcher.GetMultiActivityCopy(pvpID) as PVP;

        PVPStateIcon.spriteName = UI_PVPInfo.StageSymbol[(int)mCurrentPVP.PVPLevel];
        PVPStateInfo.text = StageNames[(int)mCurrentPVP.PVPLevel] + " " + mCurrentPVP.Level;

        mModels = new UISprite[mCurrentPVP.Quality[1]];
        int totalMedal = mCurrentPVP.Quality[0];
        int originalMedal = totalMedal;

        MedalTemplate.gameObject.SetActive(true);
        for (int i = 0; i < mModels.Length; i ++)
        {
            mModels[i] = GameObject.Instantiate(MedalTemplate) as UISprite;
            if (mModels[i] != null)
            {
                mModels[i].transform.parent = MedalParent.transform;
                mModels[i].transform.localScale = Vector3.one;
                mModels[i].transform.localPosition = Vector3.zero;

                // Medals up to and including index Quality[0] stay lit. The medal at Quality[0] is
                // the one just lost, so it is shown lit and the animation can then dim it. With
                // Quality = {2, 5}, medals 0-2 stay lit and medals 3-4 are dimmed.
                if (i >= originalMedal + 1)
                {
                    GUIBridge.DeactiveBtn(mModels[i].gameObject, false, Color.white);
                }
            }
        }
        MedalTemplate.gameObject.SetActive(false);
        MedalParent.Reposition();

        StartCoroutine(_PlayAnim());
    }

    IEnumerator _PlayAnim()
    {
        AnimPart.transform.localScale = Vector3.zero;
        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one);
        scaleParam.Add("time", 0.3f);
        scaleParam.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.ScaleTo(AnimPart, scaleParam);

        yield return new WaitForSeconds(0.8f);

        // The lost medal sits at index Quality[0]. When that index is outside the row, the fade is
        // skipped and quit is enabled at once. For example, Quality = {5, 5} points at index 5,
        // which does not exist in a row of five.
        int lostModel = mCurrentPVP.Quality[0];
        if (lostModel < 0 || lostModel >= mModels.Length)
        {
            Collider _coll = QuitBtn.GetComponent<Collider>();
            _coll.enabled = true;
            ClickTips.SetActive(true);
            yield break;
        }

        GameObject existingMedalEffect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_disappear");
        if (existingMedalEffect != null)
        {
            existingMedalEffect.SetActive(false);
            existingMedalEffect.transform.parent = mModels[lostModel].transform;
            existingMedalEffect.transform.localPosition = Vector3.zero;
            existingMedalEffect.transform.localScale = Vector3.one;
            existingMedalEffect.transform.localRotation = Quaternion.identity;
            existingMedalEffect.SetActive(true);

            // The medal dims 0.3 s into the effect, and the effect is destroyed 0.7 s later. If
            // the effect could not be created, the medal stays lit.
            yield return new WaitForSeconds(0.3f);
            GUIBridge.DeactiveBtn(mModels[lostModel].gameObject, false, Color.white);
            yield return new WaitForSeconds(0.7f);

            Destroy(existingMedalEffect);
            existingMedalEffect = null;
        }

        Collider collider = QuitBtn.GetComponent<Collider>();
        collider.enabled = true;
        ClickTips.SetActive(true);
    }
}
