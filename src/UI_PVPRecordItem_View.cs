/*
 * Every field is an array of widgets for the record rows. The arrays are independent, and nothing
 * here checks that their lengths match.
 */
using UnityEngine;

public class UI_PVPRecordItem_View : MonoBehaviour
{
    public GameObject[] Parent;
    public UIWidget[] WinBg;
    public UIWidget[] LoseBg;
    public UILabel[] BattleTime;
    public UILabel[] EnemyName;
    public UISprite[] ResultIcon;
    public UILabel[] ResultWord;
    public GameObject[] WinStreakTips;
    public GameObject[] PromotionInfoParent;
    public UILabel[] PromotionInfo;
    public UISprite[] PromotionBg;
}
