using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A "?" button that explains a screen: SetValue gives it the lines of the explanation and where
/// the explanation box opens, SetDelegate makes a click on the button open or close the box.
/// </summary>
public class UI_QuestionStateElement : MonoBehaviour
{
    /// <summary>
    /// Top: the box opens where the prefab places it, above the button; Center: it opens in the
    /// middle of the screen.
    /// </summary>
    public enum QuestionLocation
    {
        Top,
        Center
    }

    public GameObject Tips;
    public UILabel TipsLabel;

    private QuestionLocation mLocation;

    public void SetValue(List<string> lines, QuestionLocation location)
    {
        mLocation = location;
        if (TipsLabel != null)
        {
            TipsLabel.text = string.Join("\n", lines.ToArray());
        }
        if (Tips != null)
        {
            Tips.SetActive(false);
        }
    }

    public void SetDelegate()
    {
        UIEventListener.Get(gameObject).onClick = _OnClickQuestion;
    }

    private void _OnClickQuestion(GameObject btn)
    {
        if (Tips == null)
        {
            return;
        }
        bool show = !Tips.activeSelf;
        if (show && mLocation == QuestionLocation.Center)
        {
            Tips.transform.position = new Vector3(0f, 0f, Tips.transform.position.z);
        }
        Tips.SetActive(show);
    }
}
