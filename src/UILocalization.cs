/*
 * Fills the attached NGUI label with text looked up by an integer key. Awake runs OnLocalize,
 * which uses Key or, when Key is 0, parses the key from the label's current text. It fetches the
 * string through LTLocalization.Get, turns literal backslash-n pairs into line breaks, and assigns
 * the result through Value. Value writes the owning UIInput's default text when this label is that
 * input's label, and the label text otherwise. ReplaceText fills placeholders while keeping mValue
 * as the template.
 */
using UnityEngine;

/// <summary>
/// 本地化控件
/// <para>Key＝key</para>
/// </summary>
public class UILocalization : MonoBehaviour
{
    public int Key = 0;             //本地化Key，Key为零时 以赋值value查找本地化整数
    private string mValue = null;
    private bool mStarted = false;

    public string Value
    {
        set {
            // Null or empty text is ignored: neither mValue nor the label changes.
            if (!string.IsNullOrEmpty(value)) {
                mValue = value;
                UIWidget widget = GetComponent<UIWidget>();
                UILabel label = widget as UILabel;
                if (label != null) {
                    UIInput input = NGUITools.FindInParents<UIInput>(label.gameObject);
                    if (input != null && input.label == label) {
                        input.defaultText = value;
                    } else {
                        label.text = value;
                    }
                }
            }
        }
    }

    void Awake() {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize() {
        if (Key == 0) {
            UILabel label = GetComponent<UILabel>();
            if (label != null) {
                // Non-numeric label text leaves Key at 0, so no lookup happens.
                int.TryParse(label.text, out Key);
            }
        }

        if (Key != 0) {
            //改用默认语言表
            string text = LTLocalization.Get(Key);    
            if (text.Contains(@"\n"))            
            {
                text = text.Replace(@"\n", "\n");
            }

            Value = text;
        }
    }

    public void ReplaceText(string text) {
        if (mValue != null) {
            string template = mValue;
            // The setter stores the filled text in mValue, so the template is restored to keep
            // "{0}" for later calls.
            Value = template.Replace("{0}", text);
            mValue = template;
        }
    }

    public void ReplaceText(string[] text) {
        string template = mValue;
        int index = 1;
        // Each pass reads mValue, which the setter just replaced, so results build up. For
        // example, ["3","5"] on "[Num1]/[Num2]" gives "3/[Num2]" and then "3/5".
        for (int i = 0; i < text.Length; i++) {
            Value = mValue.Replace("[Num" + index + "]", text[i]);
            index++;
        }
        mValue = template;
    }
}
