/*
 * Trims a UIInput's text to a budget of MaxCharNum units and shows how many remain. CheckContent
 * removes every LimitStr entry, then copies characters while budget remains, charging 2 units for
 * codes above 127 and 1 otherwise. When line breaks are allowed, each break costs the rest of its
 * PerLineChar-wide line. The trimmed text is written back to the input, and half the leftover
 * budget is shown through the localized label.
 */
using System;
using UnityEngine;

public class UIInputLimit : MonoBehaviour
{
    public int MaxCharNum;
    public string[] LimitStr;
    public UIInput InPut;
    public UILabel RemainInputableNum;
    public int PerLineChar;

    private bool mAllowCR;

    public void CheckContent()
    {
        string content = InPut.value;
        string inputContent = string.Empty;
        int tempCharNum = MaxCharNum;

        mAllowCR = true;
        for (int i = 0; i < LimitStr.Length; i ++)
        {
            if (mAllowCR)
            {
                // Line breaks are allowed only if no entry is exactly "\r" or "\n". Once one is
                // found, the flag stays false.
                mAllowCR = LimitStr[i] != "\r" && LimitStr[i] != "\n";
            }
            content = content.Replace(LimitStr[i], string.Empty);
        }

        for (int i = 0; i < content.Length && tempCharNum > 0; i++)
        {
            if (mAllowCR)
            {
                if (content[i] == '\n' || content[i] == '\r')
                {
                    // A trailing break is dropped only when less than one full line of budget is
                    // left.
                    if (i == content.Length - 1 && tempCharNum < PerLineChar)
                    {//如果换行是最后一个则不显示换行
                        continue;
                    }

                    // Example with MaxCharNum 20 and PerLineChar 10 after 4 units used
                    // (tempCharNum 16): length is 10 - 4 % 10 = 6, so tempCharNum becomes 10, the
                    // start of the next line.
                    int length = PerLineChar -((MaxCharNum - tempCharNum)%PerLineChar); //一行总共能输入的字符串
                    tempCharNum = Mathf.Max(tempCharNum - length,0);
                    inputContent += "\n";
                    continue;
                }
            }
            inputContent += content[i];

            if (content[i] > 127)
            { 
                tempCharNum = Mathf.Max(tempCharNum-2,0);//中文占2个字节
            }
                
            else
            {
                tempCharNum = Mathf.Max(tempCharNum-1,0);
            }
        }

        InPut.value = inputContent;

        // Integer division counts in two-unit characters, so 7 leftover units show as 3.
        tempCharNum = tempCharNum/2;

        if (RemainInputableNum != null)
        {
            RemainInputableNum.text = LTLocalization.Get(920370008, tempCharNum.ToString());
        }
    }
}
