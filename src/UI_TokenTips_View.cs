using UnityEngine;

/// <summary>
/// Inspector references for the account token popup: title, explanation, the token text and the
/// copy, sure, cancel and quit buttons.
/// </summary>
public class UI_TokenTips_View : MonoBehaviour
{
    public UILabel TitleLabel;
    public UILabel ExplainLabel;
    public UILabel TokenLabel;
    public GameObject CopyBtn;
    public GameObject SureBtn;
    public GameObject CancleBtn;
    public GameObject QuiteBtn;
}
