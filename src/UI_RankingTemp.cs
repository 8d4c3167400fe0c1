using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// One row of a ranking list (the endless tower season ranking, the boss fight damage ranking):
/// rank, player name, score, the reward chest of that rank and the guild.
/// </summary>
public class UI_RankingTemp : MonoBehaviour
{
    public UILabel Rank;
    public UILabel PlayerName;
    public UILabel Score;
    public UITexture ChestIcon;
    public UILabel GuildName;

    /// <summary>
    /// isFloor: value is the floor reached (shown as a whole number), otherwise a damage share in
    /// percent (shown with two decimals and a % sign). chestIdx is the goods id of the rank's
    /// reward chest.
    /// </summary>
    public void SetValue(bool isFloor, int rank, string playerName, float value, int chestIdx, string guildName)
    {
        if (Rank != null)
        {
            Rank.text = rank.ToString();
        }
        if (PlayerName != null)
        {
            PlayerName.text = playerName;
        }
        if (Score != null)
        {
            Score.text = isFloor ? ((int)value).ToString() : value.ToString("0.00") + "%";
        }
        if (GuildName != null)
        {
            GuildName.text = guildName;
        }
        if (ChestIcon == null)
        {
            return;
        }
        ChestIcon.mainTexture = null;
        Goods chest = Goods.GoodsFetcher.GetGoodsCopy(chestIdx);
        if (chest == null)
        {
            return;
        }
        // The row may be gone by the time the texture arrives.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_GoodsIcon, chest.Icon, delegate(Texture tex)
        {
            if (ChestIcon != null && tex != null)
            {
                ChestIcon.mainTexture = tex;
            }
        });
    }
}
