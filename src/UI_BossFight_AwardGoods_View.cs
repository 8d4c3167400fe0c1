/*
 * Holds the ranking sprite, name label and goods parent for one boss fight reward tier.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.UI;

public class UI_BossFight_AwardGoods_View : MonoBehaviour
{
    public UISprite RankingNum;
    public UILabel RankingName;
    public GameObject GoodsParent;
}
