/*
 * Shows the victory popup for a PVP match: the stage icon and label from a copy of the PVP
 * activity, a medal row whose newly won medals light up one by one, and a chest built from the win
 * reward. Quality[0] is the medal count after the win and Quality[1] is the length of the row. A
 * ContinueWin result counts as two new medals and any other result as one. OpenUI starts
 * _PlayAnim, which reveals the chest button, and the receive delegate handles that click. The quit
 * button appears only after CompleteRewardReceive is called.
 */
using UnityEngine;
using System.Collections;
using static WelbeDex.Classes.DataDesc.Serialize.MultiActivity;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.DataDesc;
using System.Collections.Generic;

public class UI_PVP_BattleWinPopup : MonoBehaviour {

    public GameObject AnimPart = null;

    public UISprite PVPStateIcon = null;
    public UISprite MedalTemplate = null;
    public UIGrid MedalParent = null;
    public GameObject WinningStreakTips = null;
    public UILabel PVPStateInfo = null;

    public GameObject QuitBtn = null;
    public GameObject ReceiveChestBtn = null;

    /// <summary>
    /// Created on the first OpenUI and reused on later calls, so its position, scale and hidden
    /// labels are set only when it is created.
    /// </summary>
    UI_Goods_Element mRewards = null;
    public Transform RewardParent = null;

    public GameObject ClickToQuitTips = null;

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

    PVP mCurrentPVP = null;

    UISprite[] mModels = null;

    public GameObject ReceivedRewardTips = null;

    public void OpenUI(int pvpID, PVPBattleResult.FightResult battleResult, Goods winReward, UIEventListener.VoidDelegate receiveRewardDelegate, UIEventListener.VoidDelegate quitDelegate)
    {
        AnimPart.SetActive(true);

        UIEventListener.Get(ReceiveChestBtn).onClick = receiveRewardDelegate;
        UIEventListener.Get(QuitBtn).onClick = quitDelegate;

        QuitBtn.SetActive(false);
        ReceiveChestBtn.SetActive(false);
        ClickToQuitTips.SetActive(false);

        mCurrentPVP = MultiActivityFetcher.GetMultiActivityCopy(pvpID) as PVP;

        PVPStateIcon.spriteName = UI_PVPInfo.StageSymbol[(int)mCurrentPVP.PVPLevel];
        PVPStateInfo.text = StageNames[(int)mCurrentPVP.PVPLevel] + " " + mCurrentPVP.Level;

        WinningStreakTips.SetActive(false);

        // Medals from an earlier OpenUI are cleared. Each one is detached before Destroy because
        // Unity defers destruction to the end of the frame; without that, Reposition below would
        // still lay it out.
        if (mModels != null)
        {
            for (int i = 0; i < mModels.Length; i++)
            {
                if (mModels[i] != null)
                {
                    mModels[i].transform.parent = null;
                    Destroy(mModels[i].gameObject);
                }
            }
        }
        mModels = new UISprite[mCurrentPVP.Quality[1]];
        int currMedalIndex = mCurrentPVP.Quality[0];
        // Medals held before this win: two fewer than now on ContinueWin, one fewer otherwise.
        // With Quality = {3, 5} and a plain win the value is 2, so medals 0-1 start lit and medals
        // 2-4 start dimmed; the animation then lights medal 2. A negative value dims every medal.
        int originalMedal = (battleResult == PVPBattleResult.FightResult.ContinueWin) ? currMedalIndex - 2 : currMedalIndex - 1;

        MedalTemplate.gameObject.SetActive(true);
        for (int i = 0; i < mModels.Length; i ++)
        {
            mModels[i] = GameObject.Instantiate(MedalTemplate) as UISprite;
            if (mModels[i] != null)
            {
                mModels[i].transform.parent = MedalParent.transform;
                mModels[i].transform.localScale = Vector3.one;
                mModels[i].transform.localPosition = Vector3.zero;

                if (i >= originalMedal)
                {
                    GUIBridge.DeactiveBtn(mModels[i].gameObject, false, Color.white);
                }
            }
        }
        MedalTemplate.gameObject.SetActive(false);
        MedalParent.Reposition();

        string rewardIcon = GetChestIcon(winReward.GoodsQuality);
        if (mRewards == null)
        {
            mRewards = GUIBridge.Instance.CreateGoodsElement(RewardParent, 1f);
            mRewards.transform.localPosition = Vector3.left * 6.6f + Vector3.up * 15.3f;
            mRewards.transform.localScale = Vector3.one * 0.9f;
            mRewards.Name.gameObject.SetActive(false);
            mRewards.CountLabel.gameObject.SetActive(false);
        }
        mRewards.SetValue(winReward, false);
        // The chest texture loads asynchronously. It replaces the element's icon only when the
        // load returns an object; otherwise the icon stays as SetValue left it.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, rewardIcon, (o) =>
        {
            if (o != null)
            {
                Texture iconTex = o;
                mRewards.Icon.mainTexture = iconTex;
            }
        });

        StartCoroutine(_PlayAnim(battleResult));
    }

    IEnumerator _PlayAnim(PVPBattleResult.FightResult battleResult)
    {
        AnimPart.transform.localScale = Vector3.zero;
        Hashtable scaleParam = new Hashtable();
        scaleParam.Add("scale", Vector3.one);
        scaleParam.Add("time", 0.3f);
        scaleParam.Add("easetype", iTween.EaseType.easeOutCubic);
        iTween.ScaleTo(AnimPart, scaleParam);

        yield return new WaitForSeconds(0.5f);

        if(battleResult == PVPBattleResult.FightResult.ContinueWin)
        {
            WinningStreakTips.SetActive(true);
            // The tip starts at triple size and shrinks to normal in 0.1 s. The 0.2 s wait lets it
            // settle before the medals light.
            WinningStreakTips.transform.localScale = Vector3.one * 3;

            Hashtable doubleWinTipsParam = new Hashtable();
            doubleWinTipsParam.Add("scale", Vector3.one);
            doubleWinTipsParam.Add("time", 0.1f);
            doubleWinTipsParam.Add("easetype", iTween.EaseType.easeOutCubic);
            iTween.ScaleTo(WinningStreakTips, doubleWinTipsParam);
            yield return new WaitForSeconds(0.2f);
        }

        int currMadel = mCurrentPVP.Quality[0];
        int originalMedal = (battleResult == PVPBattleResult.FightResult.ContinueWin) ? currMadel - 2 : currMadel - 1;
        // Same count as in OpenUI, but clamped at 0. A ContinueWin with one medal gives 1 - 2 =
        // -1, and the clamp makes it start at the first medal rather than index -1.
        originalMedal = Mathf.Max(originalMedal, 0);

        GameObject possessEffect = null;
        // Lights each new medal in turn, taking 0.4 s per medal. For Quality[0] = 3 after a
        // ContinueWin, this runs for indices 1 and 2. A medal whose effect cannot be created stays
        // dimmed.
        for (int i = originalMedal; i < currMadel; i ++)
        {
            possessEffect = GUIBridge.Instance.CreatEffect("Fx_ui_medal_get");
            if (possessEffect != null)
            {
                possessEffect.SetActive(false);
                possessEffect.transform.parent = mModels[i].transform;
                possessEffect.transform.localPosition = Vector3.zero;
                possessEffect.transform.localScale = Vector3.one;
                possessEffect.transform.localRotation = Quaternion.identity;
                possessEffect.SetActive(true);

                yield return new WaitForSeconds(0.3f);
                GUIBridge.ActiveBtn(mModels[i].gameObject, false, Color.white);

                yield return new WaitForSeconds(0.1f);
                // Destruction is delayed by one second so the effect keeps playing while the next
                // medal starts.
                Destroy(possessEffect, 1);
                possessEffect = null;
            }
        }

        yield return new WaitForSeconds(0.5f);

        // The chest button is the only way forward at this point; the quit button stays hidden
        // until CompleteRewardReceive runs.
        ReceiveChestBtn.SetActive(true);
    }

    /// <summary>
    /// Swaps the receive button for the received tip and reveals the quit button and its tip.
    /// Nothing in this class calls it, so it ends the reward step only when called from outside.
    /// </summary>
    public void CompleteRewardReceive()
    {
        ReceivedRewardTips.SetActive(true);
        ReceiveChestBtn.SetActive(false);

        ClickToQuitTips.SetActive(true);

        QuitBtn.SetActive(true);
    }

    /// <summary>
    /// Maps the chest quality to its icon name. Any quality that is not listed gives an empty
    /// string, which OpenUI still passes on as the asset name to load.
    /// </summary>
    string GetChestIcon(DescObject.Quality chestQuality)
    {
        string chestIconName = string.Empty;

        switch(chestQuality)
        {
            case DescObject.Quality.Normal: { chestIconName = "baoxiang01"; break; }
            case DescObject.Quality.Blue: { chestIconName = "baoxiang02"; break; }
            case DescObject.Quality.Purple: { chestIconName = "baoxiang03"; break; }
            case DescObject.Quality.Red: { chestIconName = "baoxiang04"; break; }
            case DescObject.Quality.Yello: { chestIconName = "baoxiang05"; break; }
        }

        return chestIconName;
    }
}
