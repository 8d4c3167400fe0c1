/*
 * Drives the lobby: a row of round markers plus the fixed EnemyTemp slot array, which shows the
 * previous, current and next opponents. InitDelegate caches the view and gives every slot the same
 * details and prepare handlers. RefreshLobby then rebuilds the markers, colors the rounds already
 * played, writes the win count and maps rounds onto slots. The marker layout and coloring both
 * work on the children of Roundtemp's parent. Slot contents go through
 * UI_GuildCombat_LobbyTemp_Logic, which is added to a slot when it is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using WelbeDex.Classes.DataDesc.Guilds;
public class UI_GuildCombat_Lobby_Logic : MonoBehaviour
{
    private UI_GuildCombat_Lobby_View mView;

    private UICenterOnChild mCenterUi;

    private GameObject centerObj;

    private UI_GuildCombat_Logic.EnemyPepole mEnemyPepole;

    public UI_GuildCombat_Logic.EnemyPepole EnemyPepole
    {
        get { return mEnemyPepole; }
    }

    /// <summary>
    /// Slots without a UI_GuildCombat_LobbyTemp_View are skipped. Every other slot receives the
    /// same two handlers, which replace any earlier ones.
    /// </summary>
    public void InitDelegate(UIEventListener.VoidDelegate detailsDelegate, UIEventListener.VoidDelegate prepareDelegate)

    {
        if (mView == null)
        {
            mView = GetComponent<UI_GuildCombat_Lobby_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_Lobby_View>()失败");
                return;
            }
        }


        UI_GuildCombat_LobbyTemp_View mLobby = null;

        for (int i = 0; i < mView.EnemyTemp.Length; i++)
        {
            mLobby = mView.EnemyTemp[i].GetComponent<UI_GuildCombat_LobbyTemp_View>();
            if (mLobby != null)
            {
                UIEventListener.Get(mLobby.DetailsBtn).onClick = detailsDelegate;
                UIEventListener.Get(mLobby.PrepareBtn).onClick = prepareDelegate;
            }
        }
    }

    /// <summary>
    /// The order matters: InitWinRival creates any missing markers first, so RefeshRound's coloring
    /// also reaches the new ones.
    /// </summary>
    public void RefreshLobby(int totleRound, int round, int winCount, List<UI_GuildCombat_Logic.EnemyPepole> enemies)
    {
        InitWinRival(totleRound);
        RefeshRound(round, winCount);
        RefreshEnemy(totleRound, round, enemies);
    }

    private void InitWinRival(int enemyNum)
    {
        // Roundtemp is itself a child of this grid, so it is reused as a marker like any other
        // child. Without a UIGrid on the parent, no markers are laid out.
        UIGrid mGrid = mView.Roundtemp.transform.parent.GetComponent<UIGrid>();
        if (mGrid == null)
        {
            return;
        }
        // A count of zero or less hides every marker.
        if (enemyNum < 1)
        {
            for (int i = 0; i < mGrid.transform.childCount; i++)
            {
                mGrid.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            GameObject mRound = null;
            for (int i = 0; i < enemyNum; i++)
            {
                if (i < mGrid.transform.childCount)
                {
                    mRound = mGrid.transform.GetChild(i).gameObject;
                }
                else
                {
                    mRound = Instantiate(mView.Roundtemp, mGrid.transform);
                    // Forces unit scale on each new marker, whatever the template's own scale is.
                    mRound.transform.localScale = Vector3.one;
                }
                mRound.name = string.Empty + i;
                mRound.SetActive(true);
            }
            if (enemyNum < mGrid.transform.childCount)
            {
                for (int i = 0; i < mGrid.transform.childCount; i++)
                {
                    if (i >= enemyNum)
                    {
                        mGrid.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            // Tells UIGrid to lay out its children again after some were shown, hidden or created.
            mGrid.repositionNow = true;
        }
    }

    private void RefreshEnemy(int totleRound,int round, List<UI_GuildCombat_Logic.EnemyPepole> enemies)
    {
        if (enemies == null)
        {
            for (int i = 0; i < mView.EnemyTemp.Length; i++)
            {
                SetEnemyTempValue(i, null);
            }
        }
        else
        {
            // Before the last round (round < totleRound), slot 0 shows enemy round-1 as finished,
            // slot 1 shows round and each later slot i shows round+i-1. Example: totleRound 5,
            // round 2 maps slots 0,1,2 to enemies 1,2,3. From round totleRound on, everything
            // shifts back by one and every slot is marked finished. Example: round 5 maps to
            // enemies 3,4,5, and index 5 is out of range.
            int realRound = round;
            bool isEnd = false;
            for (int i = 0; i < mView.EnemyTemp.Length; i++)
            {
                if (round < totleRound)
                {
                    if (i == 0)
                    {
                        realRound = round - 1;
                    }
                    else if (i == 1)
                    {
                        realRound = round;
                    }
                    else
                    {
                        realRound = round + i - 1;
                    }
                    isEnd = i < 1;
                }
                else
                {
                    if (i == 0)
                    {
                        realRound = round - 2;
                    }
                    else if (i == 1)
                    {
                        realRound = round - 1;
                    }
                    else
                    {
                        realRound = round + i - 2;
                    }
                    isEnd = true;
                }
                

                // An index outside the list gives an empty slot. For example, round 0 makes slot
                // 0's index -1.
                if (realRound >= 0 && realRound < enemies.Count)
                {
                    // IsWin is passed for every slot, but RefeshEndState only uses it when isEnd
                    // is true.
                    SetEnemyTempValue(i, enemies[realRound], isEnd, enemies[realRound].IsWin);
                }
                else
                {
                    SetEnemyTempValue(i, null);
                }
            }
        }

        // Slots 0 and 2 are addressed directly, so at least three slots are expected. The
        // previous-slot is hidden on round 0, the next-slot is hidden from round totleRound-1 on,
        // and the finish tip shows once round reaches totleRound.
        mView.EnemyTemp[0].SetActive(round > 0);
        mView.EnemyTemp[2].SetActive(round < totleRound - 1);
        mView.FinishTips.gameObject.SetActive(round >= totleRound);
    }

    private void SetEnemyTempValue(int pos, UI_GuildCombat_Logic.EnemyPepole enemy, bool isfighted=false, bool iswin=false)
    {
        // The slot logic is added when it is missing, so plain slot objects work as well.
        UI_GuildCombat_LobbyTemp_Logic mEnemy = mView.EnemyTemp[pos].GetComponent<UI_GuildCombat_LobbyTemp_Logic>();
        if (mEnemy == null)
        {
            mEnemy = mView.EnemyTemp[pos].AddComponent<UI_GuildCombat_LobbyTemp_Logic>();
        }
        mEnemy.SetValue(enemy, isfighted,iswin);
    }

    public void RefeshRound(int round, int winNum)
    {
        // The win count is formatted into a localized text.
        mView.WinCount.text = LTLocalization.Get(920980011, winNum);
        Transform mGrid =mView.Roundtemp.transform.parent;
        UISprite sprit = null;
        // Markers with an index below round turn black (played) and the rest turn white. For
        // example, round 2 blackens markers 0 and 1. Hidden markers are recolored too, and
        // children without a UISprite are skipped.
        for (int i = 0; i < mGrid.childCount; i++)
        {
            sprit = mGrid.GetChild(i).GetComponent<UISprite>();
            if (i < round && sprit != null)
            {
                sprit.color = Color.black;
            }
            else if (sprit != null)
            {
                sprit.color = Color.white;
            }
        }
    }
}
