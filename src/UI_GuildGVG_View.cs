/*
 * Holds no logic: its public fields are Unity-serialized references to NGUI widgets, that is
 * GameObjects used as buttons or panels, labels, sprites and two grids, which other scripts can
 * toggle and fill.
 */
using UnityEngine;

public class UI_GuildGVG_View : MonoBehaviour
{
    public GameObject QuitBtn;
    public GameObject FightBtn;
    public GameObject ChangeHeroBtn;
    public GameObject ChangeHeirloomBtn;
    public GameObject CombatLobby;
    public GameObject CombatApply;
    public GameObject ApplyQuit;
    public GameObject ApplyBtn;
    public GameObject CombatResult;
    public GameObject TopLeftInfo;
    public GameObject TopRightInfo;
    public GameObject CombatStateBtn;
    public GameObject CombatState;
    public GameObject CombatStateBg;

    public UISprite JionSprite;
    public UILabel CombatLabel;
    public UISprite CombatLabelSprite;

    /// <summary>
    /// A UIGrid lays out its active children in cells when it repositions, so these two grids act
    /// as containers for entries added at runtime.
    /// </summary>
    public UIGrid HeroParent;
    public UIGrid HeirloomParent;

    public UILabel HeroFight;
    public UILabel NextTime;
    public UILabel ApplyBtnLabel;
    public UILabel ApplyTips;
    public UILabel ApplyTime;
    public UILabel TopLeftTime;
}
