/*
 * Fills one player row of the score ranking: avatar loaded asynchronously, rank sprite and labels,
 * a wider background and frame for the player's own row, and one reward slot per reward up to the
 * slot count. The reward slots are created and positioned on the first Init and reused by every
 * later call on the same row.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_MultiDunRank_ScoreTemplate : MonoBehaviour
{
    public UITexture PlayerIcon;
    public UISprite RankIdxIcon;
    public UILabel RankIdxLabel;
    public UILabel PlayerName;
    public UILabel CampsiteName;

    public UISprite PlayerIdentifie;
    public UILabel ScoreValue;
    public Transform RewardsParent;
    /// <summary>
    /// Stays null until the first Init creates it.
    /// </summary>
    private List<UI_Goods_Element> mRewardsList = null;
    public UISprite BG;
    public GameObject PlayerBgFrame;

    public void Init(int rankIdx, string playerName, string playerIcon, string campsiteName, int score, bool isPlayer, Goods[] rewards)
    {
        // 初始化头像
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, playerIcon, tex =>
        {
            if (tex != null)
            {
                PlayerIcon.mainTexture = tex;
            }
        });
        // The rank sprite is chosen by appending the index, so rank 3 uses sprite "paihangbang3".
        RankIdxIcon.spriteName = "paihangbang" + rankIdx;
        RankIdxLabel.text = rankIdx.ToString();
        PlayerName.text = playerName;
        CampsiteName.text = campsiteName;
        ScoreValue.text = "x" + score;
        PlayerName.MakePixelPerfect();
        CampsiteName.MakePixelPerfect();
        ScoreValue.MakePixelPerfect();

        if (PlayerIdentifie != null)
            PlayerIdentifie.spriteName = (isPlayer ? "guajiweituo-lvtiao1" : "guajiweituo-hongtiao1");
        // The player's own row is 30 units wider: 580 against 550.
        BG.width = isPlayer ? 580 : 550;
        if (PlayerBgFrame != null)
            PlayerBgFrame.SetActive(isPlayer);

        if (mRewardsList == null)
        {
            mRewardsList = GUIBridge.Instance.CreateGoodsElementList(RewardsParent, 2, 1);
            ProcessRewardsFormat();
        }

        // Every slot is hidden first, so slots filled by an earlier Init with more rewards don't
        // stay visible.
        for (int i = 0; i < mRewardsList.Count; i++)
        {
            mRewardsList[i].gameObject.SetActive(false);
        }
        if (rewards != null)
        {
            // Rewards beyond the slot count are dropped; with 3 rewards and 2 slots only the first
            // 2 show.
            var rewardsCount = Mathf.Min(rewards.Length, mRewardsList.Count);
            for (int i = 0; i < rewardsCount; i++)
            {
                mRewardsList[i].SetValue(rewards[i]);
                mRewardsList[i].gameObject.SetActive(true);
            }
        }
    }

    private void ProcessRewardsFormat()
    {
        if (mRewardsList != null)
        {
            // There are two fixed positions, so the list from CreateGoodsElementList must hold at
            // most two elements or posList[i] throws.
            Vector3[] posList = new Vector3[2] {new Vector3(-88.8f, -19.8f, 0f), new Vector3(74.75f, -19.8f, 0f)};
            for (int i = 0; i < mRewardsList.Count; i++)
            {
                mRewardsList[i].transform.localPosition = posList[i];
                mRewardsList[i].transform.localScale = Vector3.one*.55f;
                mRewardsList[i].SetNameInfo(Color.white, Vector3.right*77.3f);
                mRewardsList[i].CountLabel.gameObject.SetActive(false);
            }
        }
    }
}
