/*
 * Holds the endless tower fight panel's widgets and its hero and reward slot arrays for other
 * scripts to fill. It has no behaviour of its own.
 */
using UnityEngine;
using WelbeDex;

public class UI_EndlessTower_FightPanel_View:MonoBehaviour
{
    public Transform m_LockObj;
    public Transform m_FreeObj;

    public GameObject m_BtnFight;

    public Transform m_LevelComplet;
    public UILabel m_LevelDes;
    public UILabel m_Level;
    public UILabel m_Fightpoint;

    public UILabel m_FreeDsc;

    public UI_Hero_Element[] m_Heros;
    public UI_Goods_Element[] m_Rewards;

    
}
