using UnityEngine;

/// <summary>
/// The gift marks of a friend row: the gift received from the friend and the gift sent to them.
/// A greyed mark is one already taken or already sent; pressing a mark shows its tip while held.
/// </summary>
public class UI_PlayerFriend_GiftSprit : MonoBehaviour
{
    public UISprite GetGift;
    public UISprite SendGift;
    public GameObject GetTips;
    public GameObject SendTips;

    private static readonly Color Grey = new Color(0.5f, 0.5f, 0.5f);

    /// <summary>
    /// Shows or hides the received-gift mark.
    /// </summary>
    public void SetSpritShow(bool isShow)
    {
        if (GetGift != null)
        {
            GetGift.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// getGrey: the received gift is already taken; sendGrey: a gift was already sent today.
    /// </summary>
    public void SetSpritGrey(bool getGrey, bool sendGrey)
    {
        if (GetGift != null)
        {
            GetGift.color = getGrey ? Grey : Color.white;
        }
        if (SendGift != null)
        {
            SendGift.color = sendGrey ? Grey : Color.white;
        }
    }

    /// <summary>
    /// Makes each mark show its tip while it is pressed.
    /// </summary>
    public void SetSpritDelegate()
    {
        if (GetGift != null)
        {
            UIEventListener.Get(GetGift.gameObject).onPress = _OnPressGetGift;
        }
        if (SendGift != null)
        {
            UIEventListener.Get(SendGift.gameObject).onPress = _OnPressSendGift;
        }
    }

    private void _OnPressGetGift(GameObject go, bool isPressed)
    {
        if (GetTips != null)
        {
            GetTips.SetActive(isPressed);
        }
    }

    private void _OnPressSendGift(GameObject go, bool isPressed)
    {
        if (SendTips != null)
        {
            SendTips.SetActive(isPressed);
        }
    }
}
