/*
 * Holds the guild chat window's references: send and quit buttons, the input box and
 * remaining-character label, the sub-chat roots and panels, the scroll bar, and one tag per chat
 * channel arranged by a grid.
 */
using UnityEngine;
using WelbeDex;

public class UI_GuildChat_View:MonoBehaviour
{
    public GameObject SendContentBtn;
    public GameObject QuitBtn;
    public UIInput ChatContent;
    public UILabel RemainInputableChar;
    //公会和世界聊天绑定面板与,组队,指令共用一个,通过动态赋值来更换不同显示.
	public GameObject[] SubChatParent;
    public GameObject[] SubChatPanel;

    public UI_SubChat_View SubChatTemplate;

	public UITexture FrameBg;
	public UIScrollBar ScrollBar;

	public UI_GuildChat_Logic.InputFrame ChatInputFrame;

    public UI_GuildChatTag WorldChatTag;
    public UI_GuildChatTag GuildChatTag;
    public UI_GuildChatTag CommandTag;
    public UI_GuildChatTag CampsiteChatTag;

    public UIGrid TagSortor;
}
