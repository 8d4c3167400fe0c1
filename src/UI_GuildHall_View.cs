/*
 * A plain container of Unity-serialized references: GameObjects used as buttons or panels that can
 * be switched on and off, and labels for text. It adds no behaviour, so every change to this
 * screen happens in the code that reads these fields.
 */
using UnityEngine;

public class UI_GuildHall_View : MonoBehaviour
{
    public GameObject TipsGuildCreate;
    public UILabel TipsGuildName;
    public UILabel GuildName;
    public UILabel GuildLv;
    public GameObject Quit;
    public GameObject HRBtn;
    public GameObject HeirloomBtn;
    public GameObject ShopBtn;
    public GameObject TaskBtn;
    public GameObject DonateBtn;
    public GameObject ChampionshipBtn;
	public GameObject GuildGift;
	public UILabel GuildGiftCount;
	public GameObject GuildTask;
	public UILabel TaskTime;

    public GameObject GuildChatBtn;
    public UILabel GuildChat;
}
