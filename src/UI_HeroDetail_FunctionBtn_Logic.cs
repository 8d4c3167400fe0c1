/// <summary>
/// Sets up and switches a hero detail function button between locked and unlocked looks. Init takes
/// the view component on the same object and binds the click callback, so it must run before either
/// state method. Each state method shows or hides every lock icon and switches the button and its
/// collider on or off.
/// </summary>
public class UI_HeroDetail_FunctionBtn_Logic : UnityEngine.MonoBehaviour
{
    private UI_HeroDetail_FunctionBtn_View mView;
    public void Init(UIEventListener.VoidDelegate clickDelegate)
    {
        mView = this.gameObject.GetComponent<UI_HeroDetail_FunctionBtn_View>();
        // Assigning with = replaces any earlier onClick handler, so calling Init again swaps the
        // callback instead of adding a second one.
        UIEventListener.Get(mView.Btn).onClick = clickDelegate;
    }

    public void SetLockState( )
    {
        for (int i = 0; i < mView.LockIcon.Length; ++i)
        {
            mView.LockIcon[i].gameObject.SetActive(true);
        }

        GUIBridge.DeactiveBtn(mView.Btn, true, UnityEngine.Color.white);
        GUIBridge.DeactiveCollider(mView.Btn);
    }

    public void SetUnlockState( )
    {
        for (int i = 0; i < mView.LockIcon.Length; ++i)
        {
            mView.LockIcon[i].gameObject.SetActive(false);
        }

        GUIBridge.ActiveBtn(mView.Btn, true, UnityEngine.Color.white);
        GUIBridge.ActiveCollider(mView.Btn);
    }
}
