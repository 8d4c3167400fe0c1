/*
 * Fills one row of a boss damage-output list: avatar loaded asynchronously, rank sprite and
 * labels, the output percent as a whole number, a wider background for the player's own row and
 * one reward slot per reward up to the slot count. Reward slots are created and positioned on the
 * first Init and reused by later calls on the same component.
 */
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;
using Hero = WelbeDex.Classes.DataDesc.Serialize.Hero;

public class UI_MultiDunTips_BossOutput : MonoBehaviour
{
    public UITexture PlayerIcon;
    public UISprite RankIdxIcon;
    public UILabel RankIdxLabel;
    public UILabel PlayerName;


    public UISprite PlayerIdentifie;
    public UILabel OutputPercent;
    /// <summary>
    /// Stays null until the first Init creates it.
    /// </summary>
    private List<UI_Goods_Element> mRewardsList = null;
    public Transform RewardsListParent;
    public UITexture BG;

    public void Init(int rankIdx, string playerName, string playerIcon, float outputPercent, bool isPlayer, Goods[] rewards)
    {
        // 初始化头像
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, playerIcon, tex =>
        {
            if (tex != null)
            {
                PlayerIcon.mainTexture = tex;
            }
        });
        // The rank sprite name ends with the index, so rank 2 uses "paihangbang2".
        RankIdxIcon.spriteName = "paihangbang" + rankIdx;
        RankIdxLabel.text = rankIdx.ToString();
        PlayerName.text = playerName;
        // The cast truncates toward zero, so 37.9 shows as "37"; no percent sign is added here.
        OutputPercent.text = ((int)outputPercent).ToString();
        PlayerName.MakePixelPerfect();
        OutputPercent.MakePixelPerfect();

        if (PlayerIdentifie != null)
            PlayerIdentifie.spriteName = (isPlayer ? "guajiweituo-lvtiao1" : "guajiweituo-hongtiao1");
        // The player's own row is 620 wide, other rows 590.
        BG.width = isPlayer ? 620 : 590;

        if (mRewardsList == null)
        {
            mRewardsList = GUIBridge.Instance.CreateGoodsElementList(RewardsListParent, 2, 1);
            ProcessRewardsFormat();
        }

        // All slots are hidden first, so rewards from an earlier Init don't linger.
        for (int i = 0; i < mRewardsList.Count; i++)
        {
            mRewardsList[i].gameObject.SetActive(false);
        }
        if (rewards != null)
        {
            // Stops at whichever runs out first, rewards or slots; a null reward leaves its slot
            // hidden while later rewards still fill their own slots.
            for (int i = 0; i < rewards.Length && i < mRewardsList.Count; i++)
            {
                if (rewards[i] == null)
                    continue;

                mRewardsList[i].gameObject.SetActive(true);
                mRewardsList[i].SetValue(rewards[i]);
            }
        }
    }

    private void ProcessRewardsFormat()
    {
        if (mRewardsList != null)
        {
            // There are two fixed positions, so the slot list must hold at most two elements or
            // posList[i] throws.
            Vector3[] posList = new Vector3[2] {new Vector3(-88.8f, -19.8f, 0f), new Vector3(74.75f, -19.8f, 0f)};
            for (int i = 0; i < mRewardsList.Count; i++)
            {
                mRewardsList[i].transform.localPosition = posList[i];
                mRewardsList[i].transform.localScale = Vector3.one * .55f;
                mRewardsList[i].SetNameInfo(Color.white, Vector3.right*77.3f);
                mRewardsList[i].CountLabel.gameObject.SetActive(false);
            }
        }
    }
}
