/*
 * Builds the world map from the level markers under the "UI_WorldMap" child, one section per
 * child, and classifies and locks each level by its numeric chapter id against the player's saved
 * progress. Init must run first: it fills the section list and dictionary that every other method
 * reads, and it wires each level's click and screen enter/leave callbacks. Level UI widgets are
 * pooled: a level that leaves the screen returns its widget to the pool for reuse. Multi-level
 * lists are built lazily per chapter type and cached, and GetMultiLevelState records the type that
 * GetMultiLevelStateByQuality later reads. Update refreshes the focused section's levels whenever
 * the drag camera moves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaZoEngine.Localization;
using ElvaZoEngine.Launcher;
using WelbeDex.Logic;
using WelbeDex.Classes.DataDesc;
using LTCommand;
using WelbeDex.Classes.DataDesc.Detail;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.GameCore;
using WelbeDex.Classes.GameCore.master_server;
using WelbeDex.Classes.GameCore.msg_client;
using WelbeDex.Classes.GameCore.player;
using ElvaZoEngine;

public class WorldMapUIController : MonoBehaviour
{
    private UIDraggableCamera mDragCamera;
    private List<Transform> mSectionList;
    /// <summary>
    /// Maps each section transform to its level markers in child order, without duplicates; an
    /// index into mSectionList selects the entry.
    /// </summary>
    private Dictionary<Transform, List<LevelInfo>> mSectionDic;
    /// <summary>
    /// Levels per chapter type, sorted by quality, built on first request in GetMultiLevelByType
    /// and kept until OnDestroy.
    /// </summary>
    private Dictionary<Chapters.ChaptersType, List<LevelInfo>> mMultiLevelDic;
	/// <summary>
	/// One localized lock message per cached level, in the order the levels were found across the
	/// sections.
	/// </summary>
	private Dictionary<Chapters.ChaptersType, List<string>> mMultiLevelLockInfo;
	/// <summary>
	/// Set by GetMultiLevelState and read by GetMultiLevelStateByQuality.
	/// </summary>
	private Chapters.ChaptersType mCurChaptersType = 0;
	private GameObject mLevelUITemplate;

    /// <summary>
    /// Index into mSectionList of the focused section; changed by SetCameraFocus and by the
    /// left/right handlers.
    /// </summary>
    private int mCurSectionPos = 0;

    /// <summary>
    /// Section idx to chest idx; only the first positive chest idx seen for a section is kept.
    /// </summary>
    private Dictionary<int, int> mSectionChestIdx;
    private int[] mMainRoomInfo;

    /// <summary>
    /// Chapter ids that show material tips, and the material id to show; both are taken from
    /// SceneBridge in Init.
    /// </summary>
    private int[] mMaterialLevelID;
    private int mMaterialID;

    /// <summary>
    /// Number of sections whose name starts with "S"; left/right navigation wraps within 0 to this
    /// count minus one.
    /// </summary>
    private int mMainSectionCount;
    /// <summary>
    /// Highest open boss chapter id. It stays 0 until FocusOnActivity sets it, so boss levels show
    /// as locked before then.
    /// </summary>
    private int mBossChapterIdx;

    public int[] MainRoomInfo
    {
        get
        {
            return mMainRoomInfo;
        }
    }

    public int SelectSection
    {
        get
        {
            return mCurSectionPos;
        }
    }


    public int SectionLength
    {
        get
        {
            // The count is reported only after Init has built the dictionary; before that it is 0.
            if (mSectionDic != null)
            {
                return mMainSectionCount;
            }
            return 0;
        }
    }

    private List<UI_LevelUI_Logic> mLevelUIList = new List<UI_LevelUI_Logic>();

    /// <summary>
    /// Chapter id bands: below MinChanllengeIdx a main level, below MinTreasureIdx a challenge or
    /// multi level (split at MinMultiIdx), below BossIdx a treasure level, and BossIdx or above a
    /// boss level.
    /// </summary>
    private readonly int BossIdx = 155000000;
    private readonly int MinTreasureIdx = 154000000;
    private readonly int MinMultiIdx = 153100000;
    private readonly int MinChanllengeIdx = 152000000;
    private readonly int MinMainIdx = 151000000;

    public void Init(int[] roomInfo, UIEventListener.VoidDelegate onClickLevelMap)
    {
        // Collects the sections and their levels, hooks each level to the drag camera, records
        // chest ids, and sets every level's type, state and click handler.
        mMainRoomInfo = roomInfo;
        mDragCamera = gameObject.GetComponentInChildren<UIDraggableCamera>();

        Transform sectionContainer = transform.Find("UI_WorldMap");
        // The material guide is read once and then cleared in SceneBridge, so it applies only to
        // this map build.
        if (SceneBridge.MaterialGuideIdx != null)
        {
            mMaterialID = SceneBridge.MaterialIdx;
            mMaterialLevelID = SceneBridge.MaterialGuideIdx;
            SceneBridge.MaterialGuideIdx = null;
            SceneBridge.MaterialIdx = 0;
        }

        mMainSectionCount = 0;

        mSectionList = new List<Transform>();
        mSectionDic = new Dictionary<Transform, List<LevelInfo>>();
	    mSectionChestIdx = new Dictionary<int, int>();
	    for (int i = 0; i < sectionContainer.childCount; ++i)
        {
            Transform section = sectionContainer.GetChild(i);
            List<LevelInfo> levellist = new List<LevelInfo>();

            for (int j = 0; j < section.childCount; j++)
            {
                LevelInfo level = section.GetChild(j).GetComponent<LevelInfo>();
                // A marker is listed once even if it is found again, and its chest idx is recorded
                // only for the first level of that section.
                if (level != null && !levellist.Contains(level))
                {
                    levellist.Add(level);
                    //记录章节宝箱idx
	                if (level.Chapter != null && level.Chapter.SectionChestIdx > 0 && !mSectionChestIdx.ContainsKey(level.Chapter.SectionIdx))
	                {
		                mSectionChestIdx.Add(level.Chapter.SectionIdx, level.Chapter.SectionChestIdx);
	                }
                }

                // Any child with a UIDragCamera drags the shared camera, so the whole section can
                // be used to scroll.
                UIDragCamera dragcamera = section.GetChild(j).GetComponent<UIDragCamera>();
                if (dragcamera != null)
                {
                    dragcamera.draggableCamera = mDragCamera;
                }
            }

            // Every section is stored and set up, but only sections starting with "S" count toward
            // SectionLength and navigation.
            if (section.name.StartsWith("S"))
            {
                mMainSectionCount++;
            }
            else
            {
                LogListener.LogWarning("非主线章节 section.name = " + section.name);
            }

            mSectionList.Add(section);
            mSectionDic.Add(section, levellist);
            //设置各个关卡的状态
            SetSectionLevelState(levellist, onClickLevelMap);
        }
    }

    private List<LevelInfo>  GetSectionLevelsByPos(int pos)
    {
        // Returns null when Init has not run or pos is past the end of the list.
        if (mSectionList != null && mSectionDic != null && mSectionList.Count > pos &&
            mSectionDic.ContainsKey(mSectionList[pos]))
        {
            return mSectionDic[mSectionList[pos]];
        }
        return null;
    }

    private void SetSectionLevelState(List<LevelInfo> levellist, UIEventListener.VoidDelegate onClickLevelMap)
    {
        // Sets each level's type and state from its chapter id, taken from the second
        // "_"-separated part of its object name, compared against saved main progress. It also
        // sets cameras, screen callbacks and the click handler. It is called again by
        // FocusOnActivity after the chapters are reassigned.
        int mainIdx = PlayerPrefsBridge.Instance.MainChapterIdx;
        int chanlengeIdx = PlayerPrefsBridge.Instance.ChallengeChapterIdx;

        if (levellist == null)
        {
            return;
        }

        for (int i = 0; i < levellist.Count; i++)
        {
            int curChapter;

            // For example, a name "Level_151000003" gives 151000003. If that part is not a number,
            // TryParse leaves 0 and the chapter lookup then decides whether the level is skipped.
            int.TryParse(levellist[i].name.Split('_')[1], out curChapter);
            var ck = Chapters.ChaptersFetcher.GetChaptersCopy(curChapter);
            if (ck == null)
            {
                LogListener.LogError("ID有误 查询Chapter失败 idx = " + curChapter);
                continue;
            }
            if (curChapter < MinChanllengeIdx)
            {
                levellist[i].SetLevelType(LevelInfo.LevelType.MainLevel);
                // For example, with mainIdx 151000005: 151000003 is Passed (or CanBot if its
                // chapter is botting), 151000005 is Explore, and 151000007 is Locked.
                if (curChapter < mainIdx)
                {
                    if (ck.IsBotting)
                    {
                        levellist[i].SetLevelState(LevelInfo.LevelState.CanBot);
                    }
                    else
                    {
                        levellist[i].SetLevelState(LevelInfo.LevelState.Passed);
                    }
                }
                else if (curChapter > mainIdx)
                {
                    levellist[i].SetLevelState(LevelInfo.LevelState.Locked);
                }
                else
                {
                    levellist[i].SetLevelState(LevelInfo.LevelState.Explore);
                }
            }
            else if (curChapter < MinTreasureIdx)
            {
                if (curChapter < MinMultiIdx)
                {
                    levellist[i].SetLevelType(LevelInfo.LevelType.ChanllegenLevel);
                }
                else
                {
                    levellist[i].SetLevelType(LevelInfo.LevelType.MultiLevel);
                }

                // Challenge and multi levels open once their prerequisite chapter is below the
                // player's main progress.
                if (ck.FrontIdxIdx < mainIdx)
                {
                    levellist[i].SetLevelState(LevelInfo.LevelState.Explore);
                    if (levellist[i].Type == LevelInfo.LevelType.MultiLevel)
                    {
                        // A multi id strictly above MinMultiIdx takes the place of its
                        // prerequisite level: it moves to that marker's position and hides it. For
                        // example, 153100002 with FrontIdxIdx 151000010 replaces the marker whose
                        // LevelIdx is 151000010 in section ck.SectionIdx. An id of exactly
                        // MinMultiIdx is not moved.
                        if (curChapter > MinMultiIdx)
                        {
                            LevelInfo multiinfo = GetLevelByIdx(ck.SectionIdx, ck.FrontIdxIdx);
                            if (multiinfo != null)
                            {
                                levellist[i].transform.position = multiinfo.transform.position;
                                multiinfo.gameObject.SetActive(false);
                            }
                            else
                            {
                                levellist[i].gameObject.SetActive(false);
                                Utils.TLog.Trace("章节信息有误！前置章节不存在！", "idx:{0}", curChapter);
                            }
                        }
                    }
                }
                else
                {
                    levellist[i].SetLevelState(LevelInfo.LevelState.Locked);
                    if (levellist[i].Type == LevelInfo.LevelType.MultiLevel)
                    {
                        // A locked multi level is hidden rather than shown as locked.
                        levellist[i].gameObject.SetActive(false);
                    }
                }

                if (levellist[i].Type == LevelInfo.LevelType.ChanllegenLevel)
                {
                    // The icon shows the first forced hero, or 0 when the chapter forces none.
                    int indx = ck.ForceHero == null || ck.ForceHero.Length <= 0 ? 0 : ck.ForceHero[0];
                    levellist[i].SetHeroIcon(indx);
                }
            }
            else if (curChapter < BossIdx)
            {
                int treasureIdx = PlayerPrefsBridge.Instance.TreasureChapterIdx;
                levellist[i].SetLevelType(LevelInfo.LevelType.TreasureLevel);
                if (ck.FrontIdxIdx < mainIdx)
                {
                    // Once open, treasure levels are judged against treasure progress: below it
                    // Passed, equal to it Explore, above it NoFree.
                    if (curChapter < treasureIdx)
                    { levellist[i].SetLevelState(LevelInfo.LevelState.Passed); }
                    else if (curChapter == treasureIdx)
                    {
                        levellist[i].SetLevelState(LevelInfo.LevelState.Explore);
                    }
                    else
                    {
                        levellist[i].SetLevelState(LevelInfo.LevelState.NoFree);
                    }
                }
                else
                {
                    levellist[i].SetLevelState(LevelInfo.LevelState.Locked);
                }
            }
            else
            {

                levellist[i].SetLevelType(LevelInfo.LevelType.BossLevel);
                // Boss levels below or equal to the level set by FocusOnActivity are open.
                if (ck.Idx <= mBossChapterIdx)
                {
                    levellist[i].SetLevelState(LevelInfo.LevelState.Explore);
                }
                else
                {
                    levellist[i].SetLevelState(LevelInfo.LevelState.Locked);
                }
            }

            Camera cam = mDragCamera.GetComponent<Camera>();
            levellist[i].SetMainAndUICamera(cam, GUIBridge.Instance.UICamera);
            levellist[i].RegisterEnterScreenDelegate(_OnLevelInfoEnterScreenDelegate, _OnLevelInfoLeaveScreenDelegate);
            // Every level shares the one click handler passed to Init or FocusOnActivity.
            UIEventListener.Get(levellist[i].gameObject).onClick = onClickLevelMap;
        }
    }

    public LevelInfo SetCameraFocus(int sectionPos, int chapter,bool isIdx = true)
    {
        LevelInfo level = null;
        // Moves the drag camera onto a level of the section and bounds dragging to that section.
        // chapter is a chapter id when isIdx is true and a list position otherwise. Returns null
        // without moving when the section index is out of range.
        if (mSectionList != null && mSectionDic!= null && mSectionList.Count > sectionPos && mSectionDic.ContainsKey(mSectionList[sectionPos]))
        {
            var cameraMove = mDragCamera.GetComponent<SpringPosition>();
            if (null == cameraMove)
            {
                cameraMove = mDragCamera.gameObject.AddComponent<SpringPosition>();
            }
            mCurSectionPos = sectionPos;
            mDragCamera.rootForBounds = mSectionList[sectionPos];
            if (isIdx)
            {
                level = GetLevelByIdx(sectionPos, chapter);
            }
            else
            {
                level = GetLevelByPos(sectionPos, chapter);
            }
            

            // An unmatched id falls back to the first level of the section.
            if (level == null)
            {
                //修正 如果sectionid和chapter不匹配 指向section的第一个chapter
                LogListener.LogError("sectionid和chapter不匹配,未找到对应的Level,已默认指向当前章节第一个");
                level = GetLevelByPos(sectionPos, 0);
            }
            mDragCamera.transform.position = level.transform.position;
            Vector3 pos = mDragCamera.transform.localPosition;
            // Only x and y follow the level; depth is fixed at -1750.
            mDragCamera.transform.localPosition = new Vector3(pos.x, pos.y, -1750f);
            if (cameraMove != null)
            {
                // Removing the SpringPosition after the direct placement keeps any spring motion
                // from moving the camera away from the level.
                GameObject.Destroy(cameraMove);
            }
        }
        return level;
    }


    public LevelInfo GetLevelByIdx(int sectionPos, int chapterIdx)
    {
        // Searches the section's levels in order for a matching LevelIdx; it logs an error and
        // returns null when the section is invalid or no level matches.
        if (mSectionList != null && mSectionDic != null && mSectionList.Count > sectionPos && mSectionDic.ContainsKey(mSectionList[sectionPos]))
        {
            List<LevelInfo> list = mSectionDic[mSectionList[sectionPos]];
            for (int i = 0,imax = list.Count; i < imax; i++)
            {
                if (list[i].LevelIdx == chapterIdx)
                {
                    return list[i];
                }
            }
        }
        LogListener.LogError("检查代码，未找到匹配的章节！");
        return null;
    }

    public LevelInfo GetLevelByPos(int sectionPos, int chapterPos)
    {
        // Indexes the section's list directly, so chapterPos must be within that list.
        if (mSectionList != null && mSectionDic != null && mSectionList.Count > sectionPos && mSectionDic.ContainsKey(mSectionList[sectionPos]))
        {
            List<LevelInfo> list = mSectionDic[mSectionList[sectionPos]];
            return list[chapterPos];
        }
        LogListener.LogError("检查代码，未找到匹配的章节！");
        return null;
    }


    private List<LevelInfo> GetMultiLevelByType(Chapters.ChaptersType ctype)
    {
		// Collects every level in every section whose chapter type matches, sorts them by quality,
		// and caches the list together with its lock messages. Later calls for the same type
		// return the cached list, even if the chapters have changed since.
		if (mMultiLevelDic == null)
		{
			mMultiLevelDic = new Dictionary<Chapters.ChaptersType, List<LevelInfo>>();
			mMultiLevelLockInfo = new Dictionary<Chapters.ChaptersType, List<string>>();
		}
		List<LevelInfo> readyObject;
		if (mMultiLevelDic.ContainsKey(ctype))
		{
			readyObject = mMultiLevelDic[ctype];
		}
		else
		{
			readyObject = new List<LevelInfo>();
			List<LevelInfo> levellist;
			List<string> lockInfoList = new List<string>();
			for (int i = 0; i < mSectionList.Count; i++)
			{
				levellist = GetSectionLevelsByPos(i);
				if (levellist != null && levellist.Count > 0)
				{
					for (int j = 0; j < levellist.Count; j++)
					{
						if (levellist[j].Chapter != null && ctype == levellist[j].Chapter.Type)
						{
							readyObject.Add(levellist[j]);
							// Only the last three digits of the prerequisite id are passed to the
							// message, for example 151000012 gives 12.
							int lockIdx = levellist[j].Chapter.FrontIdxIdx % 1000;
							lockInfoList.Add(LTLocalization.Get(0x36DBE291, lockIdx));
						}
					}
				}
			}
			readyObject.Sort(SortByQuality);
			mMultiLevelDic.Add(ctype, readyObject);
			mMultiLevelLockInfo.Add(ctype, lockInfoList);
		}
		return readyObject;
    }

	private int SortByQuality(LevelInfo level1, LevelInfo level2)
	{
		// Orders by ascending ChapterQuality; equal qualities return -1, and a level with no
		// chapter sorts after.
		if (level1.Chapter != null && level2.Chapter != null)
		{
			if (level1.Chapter.ChapterQuality <= level2.Chapter.ChapterQuality)
			{
				return -1;
			}
			return 1;
		}
		return 1;
	}

	public bool[] GetAllMultiLevelState()
	{
		// For PVP, FriendlyFight and BossBattle in that order, each slot is true when at least one
		// level of that type has its prerequisite below main progress.
		bool[] result = new bool[3];
		var list = GetMultiLevelByType(Chapters.ChaptersType.PVP);
		result[0] = false;
		int chapterIdx = PlayerPrefsBridge.Instance.MainChapterIdx;
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null && list[i].Chapter != null && list[i].Chapter.FrontIdxIdx < chapterIdx)
				{
					result[0] = true;
					break;
				}
			}
		}
		list = GetMultiLevelByType(Chapters.ChaptersType.FriendlyFight);
		result[1] = false;
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null && list[i].Chapter != null && list[i].Chapter.FrontIdxIdx < chapterIdx)
				{
					result[1] = true;
					break;
				}
			}
		}
		list = GetMultiLevelByType(Chapters.ChaptersType.BossBattle);
		result[2] = false;
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] != null && list[i].Chapter != null && list[i].Chapter.FrontIdxIdx < chapterIdx)
				{
					result[2] = true;
					break;
				}
			}
		}
		return result;
	}

	public bool[] GetMultiLevelState(Chapters.ChaptersType ctype)
    {
		// Records ctype for GetMultiLevelStateByQuality, then marks each quality-sorted level open
		// when its prerequisite is below main progress. Slots with no level stay false.
		mCurChaptersType = ctype;
		List <LevelInfo> ll = GetMultiLevelByType(ctype);
		bool[] result = new bool[4];

        int chapterIdx = PlayerPrefsBridge.Instance.MainChapterIdx;
        for (int i = 0; i < ll.Count; i++)
        {
            if (ll[i] != null && ll[i].Chapter != null)
            {
                result[i] = ll[i].Chapter.FrontIdxIdx < chapterIdx;
            }
        }

        return result;
    }

	public Chapters GetMultiLevelStateByQuality(DescObject.Quality quality)
	{
		// Relies on a prior GetMultiLevelState call to set mCurChaptersType and build its cache
		// entry. The quality value is used as the index into the sorted list.
		Chapters.ChaptersType ctype = mCurChaptersType;
		List<LevelInfo> ll = mMultiLevelDic[ctype];
		if (ll.Count > (int)quality && ll[(int)quality] != null)
		{
			return ll[(int)quality].Chapter;
		}
		return null;
	}

	public string[] GetMultiLevelLockInfo(Chapters.ChaptersType ctype)
	{
		// Returns a copy of the cached messages, or null if that type has not been cached by
		// GetMultiLevelByType.
		if (mMultiLevelLockInfo != null)
		{
			if (mMultiLevelLockInfo.ContainsKey(ctype))
			{
				string[] resFalse = new string[mMultiLevelLockInfo[ctype].Count];
				for (int i = 0; i < mMultiLevelLockInfo[ctype].Count; i++)
				{
					resFalse[i] = mMultiLevelLockInfo[ctype][i];
				}
				return resFalse;
			}
		}
		return null;
	}

	public Chapters OnClickLeft()
	{
		// Steps back one main section and wraps from the first to the last; for example, with 3
		// main sections, position 0 becomes 2.
		if (mCurSectionPos > 0)
		{
			mCurSectionPos--;
		}
		else
		{
			mCurSectionPos = mMainSectionCount - 1;
		}
		int chapterIdx = 1;
		// Because isIdx is false, 1 is a list position, so focus goes to the second level of the
		// section.
		LevelInfo level = SetCameraFocus(mCurSectionPos, chapterIdx,false);
		if (level != null)
		{
			return level.Chapter;
		}
		return null;
	}

	public Chapters OnClickRight()
	{
		// Steps forward and wraps from the last main section back to 0.
		if (mCurSectionPos < mMainSectionCount - 1)
		{
			mCurSectionPos++;
		}
		else
		{
			mCurSectionPos = 0;
		}

		int chapterIdx = 1;
		LevelInfo level = SetCameraFocus(mCurSectionPos, chapterIdx, false);
		if (level != null)
		{
			return level.Chapter;
		}
		return null;
	}

    public int GetSectionChestIdx(int sectionIdx)
    {
        // Returns -1 when the section has no recorded chest.
        if (mSectionChestIdx.Count > 0 && mSectionChestIdx.ContainsKey(sectionIdx))
        {
            return mSectionChestIdx[sectionIdx];
        }
        return -1;
    }
    private void Update()
    {
        // Work happens only on frames where the camera has moved. A section change first calls
        // OnCameraDrag on the old section's levels, then switches to the new list; each move
        // notifies every level of the current section and checks whether any has a bot entry.
        if (mDragCamera != null)
        {
            if (!mDragCamera.transform.position.Equals(LastPos))
            {
                if (mLastSection != SelectSection || mCurLevelList == null)
                {
                    //重置上次的
                    if (mCurLevelList != null)
                    {
                        for (int i = 0; i < mCurLevelList.Count; i++)
                        {
                            mCurLevelList[i].OnCameraDrag();
                        }
                    }
                    mCurLevelList = GetSectionLevelsByPos(SelectSection);
                    mLastSection = SelectSection;
                }
                if (mCurLevelList != null)
                {
                    ContainsBot = false;
                    for (int i = 0; i < mCurLevelList.Count; i++)
                    {
                        mCurLevelList[i].OnCameraDrag();
                        if (!ContainsBot)
                        {
                            ContainsBot = PlayerPrefsBridge.Instance.GetChapterBotByIdx(mCurLevelList[i].LevelIdx) != null;
                        }
                    }
                }
                LastPos = mDragCamera.transform.position;
            }
        }

        // While a bot exists in the focused section, the level timers are refreshed every fifth
        // frame rather than every frame.
        if (ContainsBot && mCurLevelList != null)
        {
            if (Time.frameCount % 5 == 0)
            {
                for (int i = 0; i < mCurLevelList.Count; i++)
                {
                    mCurLevelList[i].UpdateTime();
                }
            }    
        }



        
    }

    /// <summary>
    /// Camera position seen last; starting at zero means the first frame with a non-zero camera
    /// position runs the refresh.
    /// </summary>
    private Vector3 LastPos = Vector3.zero;
    private int mLastSection = 0;
    private bool ContainsBot = false;
    private List<LevelInfo> mCurLevelList;


    private void _OnLevelInfoEnterScreenDelegate(GameObject go)
    {
        // Gives the level its UI widget when it scrolls into view, and shows the material tip if
        // its id is in the guide list.
        LevelInfo levelInfoTemp = go.GetComponent<LevelInfo>();
        if (levelInfoTemp == null)
        {
            return;
        }
        levelInfoTemp.SetLevelUI(this);

        //素材引导
        if (levelInfoTemp.LevelUI != null && mMaterialLevelID != null)
        {
            for (int index = 0; index < mMaterialLevelID.Length; index++)
            {
                if (mMaterialLevelID[index] == levelInfoTemp.LevelIdx)
                {
                    levelInfoTemp.LevelUI.ShowMaterialTips(mMaterialID);
                    break;
                }
            }
        }
    }

    private void _OnLevelInfoLeaveScreenDelegate(GameObject go)
    {
        // Takes the widget from the level before returning it to the pool, so the level no longer
        // refers to a pooled widget.
        LevelInfo levelInfo = go.GetComponent<LevelInfo>();
		 
        UI_LevelUI_Logic levelUI = levelInfo.LevelUI;
        if (levelUI != null)
        {
            levelInfo.LevelUI = null;
            DeallocLevelUI(levelUI);
        }
    }

    public UI_LevelUI_Logic AllocLevelUI()
    {
        // Reuses the first pooled widget if there is one; otherwise it clones a template that is
        // loaded once and kept inactive. Returns null if loading or cloning fails, and activates
        // the widget before returning it.
        UI_LevelUI_Logic levelUI = null;
        if (mLevelUIList.Count > 0)
        {
            levelUI = mLevelUIList[0];
            mLevelUIList.RemoveAt(0);
        }
        else {

            //加载模板
            if (mLevelUITemplate == null)
            {
				mLevelUITemplate = GUIBridge.Instance.OpenUISync(GUIBridge.UI_LevelUIPrefab, transform);
				if (mLevelUITemplate == null) { return null; }
				mLevelUITemplate.SetActive(false);
            }

            GameObject newLevelUIGO = GameObject.Instantiate(mLevelUITemplate) as GameObject;
            if (newLevelUIGO == null) { return null; }
            // Clones are placed under the UI root with neutral rotation and unit scale.
            newLevelUIGO.transform.parent = GUIBridge.UI_Root;
            newLevelUIGO.transform.localRotation = Quaternion.identity;
            newLevelUIGO.transform.localScale = Vector3.one;
            levelUI = newLevelUIGO.AddComponent<UI_LevelUI_Logic>();
        }

        if (levelUI != null) { levelUI.gameObject.SetActive(true); }

        return levelUI;
    }

    private void DeallocLevelUI(UI_LevelUI_Logic levelUI)
    {
        // Deactivates and renames the widget, and adds it to the pool only once even if it is
        // released twice.
        if (levelUI != null) {
            levelUI.name = "UnactivatedLevel";
            levelUI.gameObject.SetActive(false);

            if (!mLevelUIList.Contains(levelUI))
            {
                mLevelUIList.Add(levelUI);
            }
        }
    }

    //显示切换关卡UI
    public void SetLevelUIAnim(bool isShow)
    {
        // Scales the focused section's widgets in from zero, or out to zero, over 0.2 seconds. On
        // show, each level is also given its UI again.
        List<LevelInfo> listAll = GetSectionLevelsByPos(mCurSectionPos);
        if (listAll == null || listAll.Count <= 0)
        {
            return;
        }

		for (int i = 0; i < listAll.Count; i++) {
			UI_LevelUI_Logic levelUI = listAll[i].LevelUI;
			if (levelUI != null) {
				if (isShow) {
					GUIBridge.Instance.UIAnimScale(levelUI.gameObject, Vector3.zero, Vector3.one, 0.0f, 0.2f, iTween.EaseType.easeOutBounce);
					listAll[i].SetLevelUI(this);
				}
				else {
					GUIBridge.Instance.UIAnimScale(levelUI.gameObject, Vector3.one, Vector3.zero, 0.0f, 0.2f, iTween.EaseType.easeOutBounce);
				}
			}
		}
    }

    //聚焦于活动关卡
    public void FocusOnActivity(List<Chapters> list,int curChapter, UIEventListener.VoidDelegate onClickLevelMap)
    {
        LogListener.Log("当前活动关卡 curChapter = " + curChapter);
        // Fills the last section with the given chapters in order and hides its surplus markers.
        // It then opens bosses up to curChapter, recomputes states for that section, and focuses
        // the camera on its first level.
        mBossChapterIdx = curChapter;
        // The last section in the dictionary is treated as the activity section.
        var levellist = mSectionDic[mSectionList[mSectionDic.Count - 1]];
        for (int i = 0; i < levellist.Count; i++)
        {
            if (list.Count > i && list[i] != null)
            {
                levellist[i].ReSetChapter(list[i]);
                levellist[i].gameObject.SetActive(true);
            }
            else
            {
                levellist[i].ReSetChapter(null);
                levellist[i].gameObject.SetActive(false);
            }
        }
        SetSectionLevelState(levellist, onClickLevelMap);
        SetCameraFocus(mSectionDic.Count - 1, 0,false);
    }

    //销毁场景
    void OnDestroy()
    {
        // Destroys the template and every pooled widget and clears all caches; widgets still held
        // by levels are not in the pool.
        if (mLevelUITemplate != null)
        {
            GameObject.Destroy(mLevelUITemplate);
            mLevelUITemplate = null;
        }

        if (mLevelUIList != null)
        {
			for (int a = 0; a < mLevelUIList.Count; a++)
			{
				if (mLevelUIList[a] != null)
				{
					mLevelUIList[a].UIDestroy();
					GameObject.Destroy(mLevelUIList[a].gameObject);
				}
			}
            mLevelUIList.Clear();
        }

        if (mSectionDic != null)
        {
            mSectionDic.Clear();
        }

        if (mSectionList != null)
        {
            mSectionList.Clear();
        }

        if (mMultiLevelDic != null)
        {
            mMultiLevelDic.Clear();
        }

		if (mMultiLevelLockInfo != null)
		{
			mMultiLevelLockInfo.Clear();
		}

        if (mCurLevelList != null)
        {
            mCurLevelList.Clear();
        }

        mDragCamera = null;
    }
}
