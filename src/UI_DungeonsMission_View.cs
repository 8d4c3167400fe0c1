/*
 * Exposes the dungeon mission panel's buttons, labels, reward textures, bag and blur objects as
 * public fields. It has no logic, so other scripts fill these references, and nothing here checks
 * that they are assigned.
 */
using UnityEngine;
using WelbeDex;

public class UI_DungeonsMission_View:MonoBehaviour
{
    public GameObject AnimPart;
    public GameObject MissisonList;
    public GameObject Mission;
    public GameObject ConfirmBtnListener;
    public GameObject BackToPreListener;

    public GameObject QuestListItem;

    public GameObject MissionTargetBoss;

    public UILabel MissionCondition;
    public UILabel MissionName;
    public UILabel MissionDescription;

    public UILabel MissionDeadLine;

    public UILabel RewardCoin;
    public UILabel RewardExp;

    public UITexture[] RewardGoods;

    public GameObject mBag;
    public GameObject mTopCoin;
    public Transform Blur;
    
}
