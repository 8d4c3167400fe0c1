/*
 * Holds the multiplayer dungeon HUD's references, all set in the Inspector with no methods. They
 * cover the quit, rank, record, PK request and gift buttons, map name and score, the emoticon
 * manager, treasure map progress, the player list, mail and chat, a task panel, the season
 * countdown and a hero direction tips view.
 */
using UnityEngine;

public class UI_MultiDungeons_View : MonoBehaviour
{

    public GameObject mQuitButton;

    public UISprite mQuitButtonIcon;

    public UILabel mQuitButtonText;

    public GameObject mRankButton;

    public GameObject mRecordButton ;

    public GameObject mRequirePKButton ;

    public GameObject mSendGiftButton ;

    public GameObject mMapNameNode ;

    public UILabel mMapName;

    public GameObject mCurrentScoreNode ;

    public UILabel mCurrentScore;

    public UILabel mOfflineRecordCount ;

    /// <summary>
    /// This field is typed as the logic component UI_GifEmoticonManager_Logic, while
    /// mInteracationManagerView is a bare GameObject.
    /// </summary>
    public UI_GifEmoticonManager_Logic mEmoctionManagerView;

    public GameObject mInteracationManagerView;

    public GameObject mTreasureMapNode ;

    public UISprite mTreasureMapIcon ;

    public UILabel mTreasureMapProgress ;

    public GameObject mTreasureMapLine ;

    public GameObject mPlayerListNode;

    /// <summary>
    /// mPlayer and mInvitePlayer are both UI_MultiDunPlayer but are separate references.
    /// mNetPlayerGrid is a UIGrid that arranges its children.
    /// </summary>
    public UI_MultiDunPlayer mPlayer ;

    public UIGrid mNetPlayerGrid;

    public UIAtlas mAtlas;

    public UI_MultiDunPlayer mInvitePlayer;

    public GameObject mInvitePlayerCount ;

    public UILabel mInvitePlayerCountText ;

    public GameObject mMail;

    public GameObject mMailNotificationNode;

    public UILabel mMailNotificationCount;

    public GameObject mChatButton;//聊天按钮

    public UILabel mChatContent;



    public GameObject TaskInfoParent;

    public UILabel TaskDesc;

    public UILabel TaskCompleteInfo;

    public GameObject CheckTaskInfoBtn;

    public UISprite mCurrentTaskBackground;

    public GameObject mGetTaskRewardTips;

    public GameObject mSeasonCutdownNode;

    public UILabel mSeasonCutdownValue ;

    public UIGrid mSeekProgressGrid ;


	public GameObject Herobubble;

	public UI_AdventureView_HeroDirectionTips HeroDirectionTipsView;
}
