/*
 * Represents one level tile on the world map. Awake takes the chapter index from the part of the
 * GameObject name after '_' and loads that Chapters entry. A controller supplies the state, type,
 * cameras and the enter and leave delegates. OnCameraDrag tests the tile's viewport position and
 * fires a delegate when the tile crosses into or out of view. SetLevelUI takes a UI_LevelUI_Logic
 * from the controller and fills it according to type and state. UpdateTime then refreshes the
 * botting countdown until its end time passes.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

public class LevelInfo : MonoBehaviour {
	public enum LevelState {
		Locked = 0,
		Explore = 1,
		Passed = 2,
		CanBot = 3,
		NoFree = 4,
	};

	public enum LevelType {
		MainLevel = 0,
		MultiLevel = 1,
		ChanllegenLevel = 2,
		TreasureLevel = 3,
		BossLevel = 4,
	};

	public GameObject[] Grounds;
	public Texture2D PassedIcon;
	public UITexture HeroIcon;

	private LevelState mState;
	private LevelType mType;
	private UI_LevelUI_Logic mLevelUI;
	private Camera mMainCamera;
	private Camera mUICamera;
	private bool mInScreen;
	private float mProgress; //探索进度
	private long mEndTime;//挂机进度
	private long mNeedTime;

	private UIEventListener.VoidDelegate enterScreenDelegate;
	private UIEventListener.VoidDelegate leaveScreenDelegate;

	private int mChapterIdx;
	private Chapters mChapter;
	void Awake()
	{
		// For a name such as "Tile_12", element 1 is "12", so mChapterIdx becomes 12; a failed
		// parse leaves it at 0.
		string[] strlist = name.Split('_');
		if(strlist.Length > 1)
			int.TryParse(strlist[1], out mChapterIdx);
		else
			LogListener.LogError("地块名字有误 levelname = " + name);
		// The lookup still runs when the name had no index, using index 0.
		mChapter = Chapters.ChaptersFetcher.GetChaptersCopy (mChapterIdx);
		if(mChapter == null)
			LogListener.LogError("查找Chapters配置失败 mChapterIdx = " + mChapterIdx);
	}

	public void ReSetChapter(Chapters chapter)
	{
		if (chapter != null) 
		{
			mChapter = chapter;
			mChapterIdx = chapter.Idx;
			// Keeps the text before the first '_' and rewrites the suffix, so the name stays in
			// step with the index; e.g. "Tile_3" with chapter 7 becomes "Tile_7".
			string[] strlist = gameObject.name.Split('_');
			gameObject.name = strlist[0] + "_" + chapter.Idx;
        }
        else
        {
			mChapter = null;
			mChapterIdx = 0;
			string[] strlist = gameObject.name.Split('_');
			gameObject.name = strlist[0] + "_" + 0;
        }
	}
	// Use this for initialization
	void Start () {
		mInScreen = false;
	}

	/// <summary>
	/// botover stops refreshes once the end time has passed. count starts at 0.5, so the first
	/// eligible call refreshes at once.
	/// </summary>
	private bool botover = false;
	private float count = 0.5f;
	public void UpdateTime()
	{
		if (!botover && mLevelUI != null && mState == LevelState.CanBot) 
		{
			if(count >= 0.1f)
			{
				if(mEndTime - GameClient.ServerTime > 0){
					// Example: mNeedTime 3600000 with 900000 left gives 1 - 0.25 = 0.75.
					float progress = 1 - (float)(mEndTime - GameClient.ServerTime) / mNeedTime;
					string leftTime = GUIBridge.ConvertToTimeString(mEndTime,GameClient.ServerTime,false,GUIBridge.TimeFormat.HHMMSS);
                    mLevelUI.UpdateStayAloneProgress(progress, leftTime);
                    botover = false;
                }
                else
                {
					mLevelUI.UpdateStayAloneProgress(1f, string.Empty);
                    botover = true;
				}
				// count is reset after each refresh and grows by deltaTime on later calls, so
				// refreshes come about every 0.1 s.
				count = 0f;
			}
			else
				count += Time.deltaTime;
		}
	}

	public void OnCameraDrag()
	{
		if (mMainCamera == null)
			return;

		// Viewport coordinates run from 0 to 1 on screen. The box is widened by 0.2 on each side
		// horizontally and 0.1 vertically, so tiles just off the edge still count as in view.
		Vector3 pos = mMainCamera.WorldToViewportPoint (transform.position);

		bool screenIn = ((pos.x >= -0.2f && pos.x <= 1.2f) 
            && (pos.y >= -0.1f && pos.y <= 1.1f));
		// Delegates fire only on a change. Entering needs no UI to be held yet, and leaving needs
		// one to be held. mInScreen is updated either way.
		if (screenIn != mInScreen) 
		{
			if (screenIn && LevelUI == null)
			{
				if (enterScreenDelegate != null)
					enterScreenDelegate (gameObject);
            }
            else if (!screenIn && LevelUI != null)
            {
				if (leaveScreenDelegate != null)
					leaveScreenDelegate (gameObject);
			}

			mInScreen = screenIn;
		}
	}

    public void DestroyUI()
    {
		// Unlike OnDestroy, this drops the UI reference and stops its tweens but does not destroy
		// the UI object.
		mMainCamera = null;
		mUICamera = null;

		if (mLevelUI != null)
		{
            iTween.Stop(mLevelUI.gameObject);
            mLevelUI= null;
		}
	}

	public void SetMainAndUICamera(Camera main, Camera uiCamera)
	{
		mMainCamera = main;
		mUICamera = uiCamera;
	}

	public void RegisterEnterScreenDelegate(UIEventListener.VoidDelegate enterScreen, UIEventListener.VoidDelegate leaveScreen)
	{
		enterScreenDelegate = enterScreen;
		leaveScreenDelegate = leaveScreen;
	}

	public void SetLevelUI(WorldMapUIController controller)
	{
		if (controller == null || !gameObject.activeSelf) 
			return;

		// Main levels that are passed or locked, and boss levels that are locked, get no UI. The
		// other types always go on.
		if(mType == LevelType.MainLevel)
		{
			if(State == LevelState.Passed || State == LevelState.Locked)
				return;
		}
		if(mType == LevelType.BossLevel)
            //暂时只处理Boss挂机的情况
		{
			if(State == LevelState.Locked)
				return;
		}

		if (LevelUI == null)
		{
			// The LevelUI setter passes the cameras held at this moment, so SetMainAndUICamera
			// must come first.
			LevelUI = controller.AllocLevelUI();
		}

		// AllocLevelUI may give back null, in which case nothing is shown.
		if (mLevelUI == null)
			return;

        mLevelUI.gameObject.SetActive(true);
        mLevelUI.name = "Level_" + gameObject.name;
        LevelUI.HideMaterialTips();

        // Locked and NoFree show the lock whatever the level type.
        if (State == LevelState.Locked || State == LevelState.NoFree)
        {
            mLevelUI.ShowLocked();
        }
		else if(mType == LevelType.MainLevel)
        {
            if (State == LevelState.CanBot)
            {
                WelbeDex.Classes.DataDesc.ChapterBotting bottingdesc = null;
                // Searches the local chapter notifications for this level's index. The first match
                // supplies the end time and the first hero position.
                System.Collections.Generic.List<WelbeDex.Classes.DataDesc.Notification> tmpList = PlayerPrefsBridge.Instance.GetNotificationList(WelbeDex.Classes.DataDesc.Notification.NType.LOCALCHAPTERNOTIFICATIONTYPE);
                if (tmpList != null && tmpList.Count > 0)
                {
                    for (int i = 0; i < tmpList.Count; i++)
                    {
                        if (tmpList[i].Idx == LevelIdx)
                        {
                            bottingdesc = (WelbeDex.Classes.DataDesc.ChapterBotting)tmpList[i];
                            break;
                        }
                    }
                }
                if (bottingdesc != null)
                {
                    StartStayAlone(bottingdesc.EndTime, bottingdesc.HeroPos[0]);
                }
                else
                {
                    // With no record found, an end time of 0 and hero position -1 mean no
                    // countdown text and no hero icon.
                    StartStayAlone(0, -1);
                }
            }
            else if (State == LevelState.Explore)
            {
                SetExploreInfo(controller.MainRoomInfo);
            }
        }
        else if(mType == LevelType.ChanllegenLevel)
        {
            if(mState == LevelState.Passed)
            {
                string passTips = LTLocalization.Get(920450005);
                mLevelUI.ShowPassTips(passTips);
            }
            else
            {
                ShowCanChallengeTips();
            }
        }
        else if (mType == LevelType.MultiLevel || mType == LevelType.TreasureLevel)
        {
            if(mState == LevelState.Explore)
            {
                SetMultiLevelExplor();
            }
            else if (mType == LevelType.TreasureLevel && mState == LevelState.Passed)
            {
                string passTips = LTLocalization.Get(928090023);
                mLevelUI.ShowPassTips(passTips);
            }
        }
        else if(mType == LevelType.BossLevel)
        {
            // Boss levels in any unlocked state show both the exploration header and the challenge
            // tips.
            SetMultiLevelExplor();
            ShowCanChallengeTips();
        }
	}

    private void SetMultiLevelExplor()
    {
        if (Chapter == null || mLevelUI == null)
            return;

        mLevelUI.ShowMultiExplor(Chapter.Name, Chapter.UiLevel);
    }

    private void ShowCanChallengeTips()
    {
        if (Chapter == null)
            return;
        int dropidx = 0;
        int needcount = 0;
        // The first row of UiDropIdx supplies the drop index and the needed count; without one,
        // both stay 0.
        if (Chapter.UiDropIdx != null && Chapter.UiDropIdx.GetLength(0) > 0)
        {
            dropidx = Chapter.UiDropIdx[0, 0];
            needcount = Chapter.UiDropIdx[0, 1];
        }
        string name = Chapter.Name;
        if (Chapter.Type == Chapters.ChaptersType.BossChapter)
        {
            //设置Boss名
            name = LTLocalization.Get(928090025);
        }

        mLevelUI.ShowCanChallengeTips(dropidx, needcount, name, Chapter.UiLevel);
    }

	private void SetExploreInfo(int[] roomInfo)
	{
		if (Chapter == null)
			return;

		// Only the first entry of DungeonsIdx is used for the dungeon name.
		Dungeons dungeons = Dungeons.DungeonsFetcher.GetDungeonsCopy (Chapter.DungeonsIdx [0]);
		if (dungeons == null)
			return;

		// Element 1 is divided by element 0; e.g. {10, 4} gives 0.4.
		mProgress = (float)roomInfo [1] / roomInfo [0];
		if (mLevelUI != null)
        {
            mLevelUI.ShowExplore(mProgress, Chapter.UiLevel, dungeons.Name);
		}
	}

	private void StartStayAlone(long endTime, int heropos)
	{
		if (Chapter == null)
			return;
		Dungeons dungeons = Dungeons.DungeonsFetcher.GetDungeonsCopy (Chapter.DungeonsIdx [0]);
		if (dungeons == null)
			return;


		// Multiplied by 1000 as a long, in the units in which progress compares it with mEndTime
		// minus ServerTime.
		mNeedTime = Chapter.BottingTime * 1000L;

		string layer = Chapter.UiLevel;
		string dungeonName = dungeons.Name;

		mEndTime = endTime;
        // Only a future end time re-arms UpdateTime; an end time already past leaves botover as it
        // was.
        if (mEndTime > GameClient.ServerTime)
        {
            botover = false;
        }

		mProgress = 1 - (float)(mEndTime - GameClient.ServerTime) / mNeedTime;
		string leftTime = string.Empty;
        if (mEndTime > 0)
        {
            leftTime = GUIBridge.ConvertToTimeString(mEndTime, GameClient.ServerTime,false, GUIBridge.TimeFormat.HHMMSS);
        }
		string icon = string.Empty;
		if(heropos >= 0)
		{
			Hero hero = PlayerPrefsBridge.Instance.GetHeroByPos(heropos);
			if(hero != null)
				icon = hero.Icon;
		}

        if (mLevelUI != null)
        {
            mLevelUI.ShowStayAlone(layer, dungeonName, icon, leftTime, mProgress);
		}
	}

	public void SetLevelState(LevelState state)
	{
		mState = state;

		// Locked tiles tint every ground texture cyan (0,1,1), and other states reset them to
		// white. Null entries are logged and skipped.
		for (int i = 0; i < Grounds.Length; i++) 
		{
            if (Grounds[i] == null)
            {
                LogListener.LogError(name + "关卡UI有错！Grounds[i] = null");
                continue;
            }

			UITexture tx = Grounds[i].GetComponent<UITexture>();
			if(tx != null){
				if(mState == LevelState.Locked){
					tx.color = new Color(0, 1, 1, 1);
				}else{
					tx.color = new Color(1, 1, 1, 1);
				}
			}
		}


		// A passed tile swaps its own UITexture to PassedIcon and resizes it to the texture's
		// pixel size.
		if (state == LevelState.Passed && PassedIcon != null) 
		{
			//set texture
			UITexture tx = GetComponent<UITexture>();
			tx.mainTexture = PassedIcon;
			tx.MakePixelPerfect();
		}
	}

	public void SetHeroIcon(int heroidx)
	{
		if(HeroIcon == null)
			return ;
		Hero hero = Hero.HeroFetcher.GetHeroCopy(heroidx);
		if(hero == null)
			HeroIcon.alpha = 0;
        else
        {
			// The texture arrives asynchronously, so the callback checks HeroIcon again before
			// assigning. The tint below is applied at once.
			AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait,hero.Icon , (tex)=>{
				if(HeroIcon != null)
					HeroIcon.mainTexture = tex;
			});
            if (State == LevelState.Locked)
				HeroIcon.color = new Color(0, 1, 1, 1);
            else
				HeroIcon.color = Color.white;
        }
	}
	public LevelState State {
		get {
			return mState;
		}
	}

	public void SetLevelType(LevelType type)
	{
		mType = type;
	}
	public LevelType Type
	{
		get
		{
			return mType;
		}
	}

	public UI_LevelUI_Logic LevelUI {
		get {
			return mLevelUI;
		}
		set {
            mLevelUI = value;
            // A non-null UI gets the cameras and Grounds[0] as its anchor, so Grounds needs at
            // least one entry.
            if(mLevelUI != null)
                mLevelUI.SetCameraAndBlock (mMainCamera, mUICamera, Grounds [0].transform);
        }
	}

	public int LevelIdx {
		get {
			return mChapterIdx;
		}
	}

	public Chapters Chapter {
		get {
			return mChapter;
		}
	}
	void OnDestroy()
	{
        // Destroys the UI object immediately, unlike DestroyUI.
        if (mLevelUI != null)
		    DestroyImmediate(mLevelUI.gameObject);
		mChapter = null;
		mMainCamera = null;
		mUICamera = null;
		enterScreenDelegate = null;
		leaveScreenDelegate = null;

		if(HeroIcon != null)
			HeroIcon.mainTexture = null;
    }
}
