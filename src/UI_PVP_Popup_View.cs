/*
 * Groups the five result popups a player battle can show: win, loss, stage up, stage down and
 * season settlement.
 */
using UnityEngine;

public class UI_PVP_Popup_View : MonoBehaviour
{
    public UI_PVP_BattleWinPopup BattleWinPopup;
    public UI_PVP_BattleFailPopup BattleFailPopup;
    public UI_PVP_StageUpPopup StageUpPopup;
    public UI_PVP_StageDownPopup StageDownPopup;
    public UI_PVP_SeasonSettlementPopup SeasonSettlementPopup;
}
