using UnityEngine;

/// <summary>
/// Result panel. SetValue chooses win or lose content, and RefeshTime updates the countdown later.
/// </summary>
public class UI_GuildCombat_Result_View : MonoBehaviour
{
    /// <summary>
    /// 胜利的标志
    /// </summary>
    public GameObject WinTitle;
    /// <summary>
    /// 失败的表示
    /// </summary>
    public GameObject LoseTitle;
    /// <summary>
    /// 描述文本1
    /// </summary>
    public UILabel OneTalkLabel;
    /// <summary>
    /// 描述文本2
    /// </summary>
    public UILabel TwoTalkLabel;
    /// <summary>
    /// 倒计时
    /// </summary>
    public UILabel mTime;
    /// <summary>
    /// 设置值
    /// </summary>
    /// <param name="isWin">是否胜利</param>
    public void SetValue(bool isWin,string time) {
        // Exactly one of the win and lose titles is visible after this.
        WinTitle.SetActive(isWin);
        LoseTitle.SetActive(!isWin);
        int key1 = 920980023;   // 胜利文本1
        int key2 = 920980025;   // 失败文本1
        int key3 = 920980024;   // 胜利文本2
        int key4 = 920980026;   // 失败文本2

        // Win and lose each have their own key pair. The keys are not in order: the second win
        // text is 920980024 and the first lose text is 920980025.
        OneTalkLabel.text = isWin ? LTLocalization.Get(key1) : LTLocalization.Get(key2);
        TwoTalkLabel.text = isWin ? LTLocalization.Get(key3) : LTLocalization.Get(key4);
        // The label starts with a fixed localized text. RefeshTime overwrites it with the live
        // countdown.
        mTime.text = LTLocalization.Get(920980034);
    }

    /// <summary>
    /// Writes the text exactly as given, so the caller formats the time.
    /// </summary>
    public void RefeshTime(string time) {
        mTime.text= time;
    }

}
