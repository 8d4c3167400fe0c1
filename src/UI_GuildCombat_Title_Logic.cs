/*
 * Displays one side's title in guild combat. SetValue caches the view, records the element's
 * starting local position the first time, and applies the losing look. SetWinSprit swaps the win
 * and lose sprites, raises the element 25 units above that start, and switches the win-count font
 * size from 22 to 28 for the winner. Refresh and SetWinSprit do nothing until SetValue has found
 * the view.
 */
using UnityEngine;
using WelbeDex.Classes.Ui;
using WelbeDex.Classes.Utils;

public class UI_GuildCombat_Title_Logic : MonoBehaviour
{
    private UI_GuildCombat_Title_View mView;
    private Vector3 StartPos = Vector3.zero;
    public void SetValue(string name)
    {
        if (mView == null)
        {
            mView = GetComponent<UI_GuildCombat_Title_View>();
            if (mView == null)
            {
                LogListener.LogError("GetComponent<UI_GuildCombat_Title_View>()失败");
                return;
            }
        }
        mView.PlayerName.text = name;
        // Vector3.zero is used to mean "start position not yet recorded".
        if (StartPos == Vector3.zero)
        {
            StartPos = transform.localPosition;
        }
        SetWinSprit(false);
        
    }
    public void Refresh(int num)
    {
        if (mView != null) mView.WinNum.text = num + string.Empty;
    }
    public void SetWinSprit(bool isWin)
    {
        if (mView == null)
            return;
        mView.WinSprit.gameObject.SetActive(isWin);
        mView.LoseSprit.gameObject.SetActive(!isWin);
        if (isWin)
        {
            transform.localPosition = new Vector3(StartPos.x, StartPos.y + 25, StartPos.z);   
        }
        else
        {
            transform.localPosition = StartPos;  
        }
        mView.WinNum.fontSize = isWin ? 28 : 22;
    }
}
