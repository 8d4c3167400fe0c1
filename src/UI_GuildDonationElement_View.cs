/*
 * Holds one donation record row: player name, gold received and goods parent.
 */
using UnityEngine;

public class UI_GuildDonationElement_View : MonoBehaviour
{
    public UILabel PlayerName;
    public UILabel GetGold;
    public Transform GetGoodsParent;
}
