/*
 * Tab widget with a chosen and a not-chosen look that share one click handler and one count text,
 * plus a locked state that disables the not-chosen button.
 */
using UnityEngine;

public class UI_Tag : MonoBehaviour
{
    public GameObject ChooseState;
    public UILabel ChooseStageTitle;
    public UILabel ChooseStageNum;

    public GameObject NotChooseState;
    public UILabel NotChooseStageTitle;
    public UILabel NotChooseStageNum;

    public UISprite LockIcon;


    /// <summary>
    /// Color.white times a factor scales all four channels, so this grey also has alpha 203/255,
    /// about 0.8; the outline grey is 32/255 in every channel, alpha included.
    /// </summary>
    private Color mLockLabelColor = Color.white * 203f / 255;
    private Color mLockLabelOutLineColor = Color.white * 32f / 255;
    private Color mUnlockLabelColor = new Color(225f / 255, 181f / 255, 124f / 255);
    private Color mUnlockLabelOutLineColor = new Color(111f / 255, 68f / 255, 14f / 255);

    public void SetDelegate(UIEventListener.VoidDelegate clickDelegate)
    {
        UIEventListener.Get(NotChooseState).onClick = clickDelegate;
        UIEventListener.Get(ChooseState).onClick = clickDelegate;
    }

    public void ActiveChooseState()
    {
        ChooseState.SetActive(true);
        NotChooseState.SetActive(false);
    }

    public void ActiveNotChooseState()
    {
        ChooseState.SetActive(false);
        NotChooseState.SetActive(true);
    }

    public void UpdateNum(string numInfo)
    {
        // Both labels get the text so the count is right whichever state is shown next.
        ChooseStageNum.text = numInfo;
        NotChooseStageNum.text = numInfo;
    }

    public void SetTagLockState()
    {
        LockIcon.gameObject.SetActive(true);
        // Locking forces the not-chosen look, shifts its title to x 10 and disables that button
        // and its collider; ChooseState is left inactive, so neither state takes clicks.
        ChooseState.SetActive(false);
        NotChooseState.SetActive(true);

        Vector3 temp = NotChooseStageTitle.transform.localPosition;
        temp.x = 10;
        NotChooseStageTitle.transform.localPosition = temp;

        GUIBridge.DeactiveBtn(NotChooseState, false, Color.white);
        GUIBridge.DeactiveCollider(NotChooseState);
    }

    public void SetTagUnlockState()
    {
        LockIcon.gameObject.SetActive(false);
        ChooseState.SetActive(false);
        NotChooseState.SetActive(true);

        // Re-enables only the not-chosen button; the title offset set while locked is left as it
        // is.
        GUIBridge.ActiveBtn(NotChooseState, false, Color.white);
        GUIBridge.ActiveCollider(NotChooseState);
    }
    
}
