/*
 * Turns an expedition-task request into a locally built bot, and watches existing expedition bots
 * while the on-hook UI is up. Init must run before the first Update, because each frame
 * dereferences the on-hook controller. CreatCrusadeMission checks the refresh cooldown against
 * server time and picks easy or normal difficulty by chance. It then draws a regular task from the
 * building's level and the level below, fills it with random name indices and hero ids, and stores
 * the result in mCrusadeBot before blocking input until the server replies. The team-forming
 * handlers share mCrusadeBot and mChangeTeamPara in order: a selection finds the bot, a hero
 * choice records the bot Idx and card index, and a confirm reads them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrusadeTaskUIController : MonoBehaviour
{
    private GameApp mGameApp;
    private OnHookUIController mOnHookUIController;
    private WelbeDex.Classes.DataDesc.CrusadeBotting mCrusadeBot;
    /// <summary>
    /// Pair of [bot Idx, chosen card index], written by _ChooseCrusadeHeroBack; it stays null until
    /// a hero has been chosen, so a confirm has to come after a choice.
    /// </summary>
    private int[] mChangeTeamPara = null;
    /// <summary>
    /// Starting at 1 rather than 0 means the first scan runs one frame after the UI turns active (1
    /// is not greater than 1, so one deltaTime is added first), not a full second later.
    /// </summary>
    private float mCourseTimer = 1f;
    void Awake()
    {
    }
    void Update()
    {
        // Called every frame; the timer inside throttles the actual notification scan.
        OnUpdateCrusadeTeam();
    }
    public void Init(GameApp app, OnHookUIController onHookUIController)
    {
        mGameApp = app;
        this.mOnHookUIController = onHookUIController;
    }

    //添加rusadeBot
    public void CreatCrusadeMission(GameObject btn)
    {
        // A refresh time later than the current server time means the cooldown is still running,
        // so no task is built.
        if (PlayerPrefsBridge.Instance.RefreshCrusadeBottingTime > GameClient.ServerTime)
        { LogListener.LogError("刷新CD未到，不能生成新的任务"); return; }
        List<WelbeDex.Classes.DataDesc.Notification> messageList = PlayerPrefsBridge.Instance.GetNotificationList(WelbeDex.Classes.DataDesc.Notification.NType.N_EXPEDITION);
        mCrusadeBot = new WelbeDex.Classes.DataDesc.CrusadeBotting();
        // -1 marks a bot built on the client that the server has not yet assigned an Idx to.
        mCrusadeBot.Idx = -1;
        for (int i = 0; i < messageList.Count; i++)
        {
            // An expedition notification still carrying Idx -1 is taken as an earlier add that has
            // not been answered, so a second one is refused.
            if (messageList[i].Idx == mCrusadeBot.Idx)
            { LogListener.LogError("上一个添加任务的消息，服务器还没返回"); return; }
        }
        //根据权重选择随机任务难度，客户端决定简单任务概率，就可以决定英雄的质量，然后重新排精灵随机；
        //也可直接配置是否为简单任务，但是随机精灵要客户端做，此处为随机难度
        bool isEasyTask = GameSetting.Instance.CrusadeEasyProbability > UnityEngine.Random.Range(0, 100);
        // Random.Range with ints returns 0..99, so a probability setting of 30 makes 30 of 100
        // values pass: 0 never gives easy and 100 always does.
        WelbeDex.Classes.DataDesc.Serialize.CrusadeTask.Difficulty taskDifficulty = isEasyTask ? WelbeDex.Classes.DataDesc.Serialize.CrusadeTask.Difficulty.EASY : WelbeDex.Classes.DataDesc.Serialize.CrusadeTask.Difficulty.NORMAL;
        //找到玩家的战术等级，然后匹配任务等级为等级-1或等于自己的任务；
        WelbeDex.Classes.DataDesc.Serialize.Building building = PlayerPrefsBridge.Instance.GetBuilding(WelbeDex.Classes.DataDesc.Serialize.Building.Type.BELLATOR);
        //匹配到的任务
        List<WelbeDex.Classes.DataDesc.Serialize.CrusadeTask> allTask = WelbeDex.Classes.DataDesc.Serialize.CrusadeTask.CrusadeTaskFetcher.GetCrusadeTaskByLevel(building.Level);

        // Above level 1, tasks one level lower are pooled with the current level's; at level 1
        // only level-1 tasks are used.
        if (building.Level > 1)
        {
            allTask.AddRange(WelbeDex.Classes.DataDesc.Serialize.CrusadeTask.CrusadeTaskFetcher.GetCrusadeTaskByLevel(building.Level - 1));
        }
        List<WelbeDex.Classes.DataDesc.Serialize.CrusadeTask> allMatchedTask = new List<WelbeDex.Classes.DataDesc.Serialize.CrusadeTask>();
        for (int i = 0; i < allTask.Count; i++)
        {
            // Only tasks that match the rolled difficulty and are of the REGULAR type can be
            // chosen.
            if (allTask[i]._Difficulty == taskDifficulty&&allTask[i]._Type== WelbeDex.Classes.DataDesc.Serialize.CrusadeTask.Type.REGULAR)
            {
                allMatchedTask.Add(allTask[i]);
            }
        }
        WelbeDex.Classes.DataDesc.Serialize.CrusadeTask crusadeTask=null;
        //匹配到的任务
        if (allMatchedTask.Count > 0)
        {
            // Uniform pick among the matches; with none, the else branch logs the level and
            // difficulty and returns without assigning a task.
            crusadeTask = allMatchedTask[UnityEngine.Random.Range(0, allMatchedTask.Count)];
            allMatchedTask.Clear();
            allMatchedTask = null;

        }

        else { LogListener.LogError("没有找到匹配的任务！\n当前玩家" + building.Name+ "等级" + building.Level + "随机任务难度" + taskDifficulty); return ; }

        //随机精灵
        List<int> tempHeroIndex = new List<int>();
        int heroIndex = 0;
        // One random name index per AI join slot, rerolled until it is not already taken, so the
        // name table needs at least AiJoinTime.Length entries for this loop to end.
        for (int i = 0; i < crusadeTask.AiJoinTime.Length; i++)
        {
            heroIndex = UnityEngine.Random.Range(0, WelbeDex.Classes.DataDesc.Serialize.RandomName.RandomNameFetcher.GetLength());
            while (tempHeroIndex.Contains(heroIndex))
            {
                heroIndex = UnityEngine.Random.Range(0, WelbeDex.Classes.DataDesc.Serialize.RandomName.RandomNameFetcher.GetLength());
            }
            tempHeroIndex.Add(heroIndex);
        }

        //随机AI的职业
        int playerLevel = crusadeTask.Level;
        // Candidate quality offsets run from 1 to 5 inclusive.
        int limitQuility = 1;
        int limitQuilityLine = 5;
        WelbeDex.Classes.DataDesc.Serialize.Hero theHero = null;//对应图鉴英雄
        List<WelbeDex.Classes.DataDesc.Serialize.HeroGuide> guidedHeros = WelbeDex.Classes.DataDesc.Serialize.HeroGuide.HeroGuidFetcher.GetAllHeroGuid();

        //随机英雄：随机品质下的某职业英雄
        WelbeDex.Classes.DataDesc.Serialize.Hero.Profession tempProfession;
        List<int> tempHeroIdArr = new List<int>();
        // Sized by AiJoinTime.Length but filled per profession, so Professions.Length must not
        // exceed AiJoinTime.Length.
        int[] randomHeroId = new int[crusadeTask.AiJoinTime.Length];
        for (int i = 0; i < crusadeTask.Professions.Length; i++)
        {
            tempProfession = crusadeTask.Professions[i];
            // Every guide entry is checked, so a profession with several recruitable heroes
            // contributes five candidates per hero.
            for (int j = 0; j < guidedHeros.Count; j++)
            {
                theHero = WelbeDex.Classes.DataDesc.Serialize.Hero.HeroFetcher.GetHeroCopy(guidedHeros[j].RecruitHeroIdx);
                if (theHero != null && theHero.Type == tempProfession)
                {
                    // Integer division drops the last digit: an _Idx of 10234 gives 10230, and the
                    // inner loop then adds 10231 through 10235.
                    int zeroQuality = (theHero._Idx / 10) * 10;//0档次品质是确定的，找0档品质
                    for (int k = limitQuility; k <= limitQuilityLine; k++)
                    {
                        tempHeroIdArr.Add(zeroQuality + k);
                    }
                }
            }
            // With no candidates, the slot keeps its default 0 and only an error is logged.
            if (tempHeroIdArr.Count > 0)
            { randomHeroId[i] = tempHeroIdArr[UnityEngine.Random.Range(0, tempHeroIdArr.Count)]; }
            else { LogListener.LogError("没有找到匹配的英雄 profession = " + tempProfession + " limitQuility = " + limitQuility); }
            // Clearing the list between professions keeps one profession's candidates out of the
            // next draw.
            tempHeroIdArr.Clear();
        }
        tempHeroIdArr = null;
        mCrusadeBot.CrusadeTask = crusadeTask;
        // Row i holds the hero id in column 0 and the random name index in column 1, for the i-th
        // profession.
        mCrusadeBot.AiInfo = new int[crusadeTask.Professions.Length, 2];
        for (int i = 0; i < crusadeTask.Professions.Length; i++)
        {
            //图鉴中的ID
            mCrusadeBot.AiInfo[i, 0] = randomHeroId[i];
            mCrusadeBot.AiInfo[i, 1] = tempHeroIndex[i];
        }
        tempHeroIndex.Clear();
        tempHeroIndex = null;
        //派发状态等待服务器返回数据；
        GUIBridge.Instance.SetMsgColliderState(true);
    }
    void S2C_AddCrusadeBot(System.IO.BinaryReader ios)
    {
    }

	#region // 组队相关

	public void OnSelectCrusadeHeroDelegate(GameObject btn)
    {
        // The team-forming panel is found above the pressed button; its TaskInfo.Idx identifies
        // which bot to edit.
        UI_Expedition_FormTeam formTeamUI = NGUITools.FindInParents<UI_Expedition_FormTeam>(btn);
        List<WelbeDex.Classes.DataDesc.Notification> messageList = PlayerPrefsBridge.Instance.GetNotificationList(WelbeDex.Classes.DataDesc.Notification.NType.N_EXPEDITION);
        //解析cardIndex
        int cardIndex;
        UI_Hero_Element ele = NGUITools.FindInParents<UI_Hero_Element>(btn);
        int.TryParse(ele.name, out cardIndex);
        //根据crusadeBotIdx 找到消息
        int tempIdx = formTeamUI.TaskInfo.Idx;
        WelbeDex.Classes.DataDesc.CrusadeBotting tempCrusadeBot = null;
        for (int i = 0; i < messageList.Count; i++)
        {
            if (tempIdx == messageList[i].Idx)
            {
                // Expedition notifications are assumed to be CrusadeBotting instances; a different
                // type would fail this cast.
                tempCrusadeBot = (WelbeDex.Classes.DataDesc.CrusadeBotting)messageList[i];
                break;
            }
        }
        if (tempCrusadeBot == null)
        { LogListener.LogError("玩家数据中没有crusadeBotIdx = " + tempIdx + " 的远征任务"); return; }
        // Kept so that _ChooseCrusadeHeroBack can read the bot's Idx.
        mCrusadeBot = tempCrusadeBot;
        WelbeDex.Classes.DataDesc.Serialize.CrusadeTask tempTask = mCrusadeBot.CrusadeTask;
    }
    private void _ChooseCrusadeHeroBack(UnityEngine.Object obj)
    {
        //解析cardIndex
        int cardIndex;
        // Reads the number after the first underscore, e.g. "Card_3" gives 3. A non-numeric part
        // leaves 0, and a name with no underscore throws.
        int.TryParse(obj.name.Split('_')[1], out cardIndex);
        // mCrusadeBot must already be set by a selection or a creation, or this dereference fails.
        WelbeDex.Classes.DataDesc.Serialize.CrusadeTask tempTask = mCrusadeBot.CrusadeTask;
        mChangeTeamPara = new int[2];
        //crusadeBotId
        mChangeTeamPara[0] = mCrusadeBot.Idx;
        ////cardIndex选中卡牌索引
        mChangeTeamPara[1] = cardIndex;
        // Both the on-hook view and the top bar are hidden while a hero is being chosen.
        mOnHookUIController.HideOnHookUI(); GUIBridge.Instance.TopController.MyVeiw.HideUI();
    }
    private void _OnQuiteCrusadeChooseHero(GameObject btn)
    {
        //返回上一级
        mOnHookUIController.ShowOnHookUI();
    }
    private void _OnConfirmCrusadeBotHero(GameObject btn)
    {
        //确定卡牌
        int tempCrusadeInHootIdx = 0;
        // Reads the pair stored by _ChooseCrusadeHeroBack.
        int tempCrusadeBotIdx = mChangeTeamPara[0];
        int tempCardIndex = mChangeTeamPara[1];
        if (tempCrusadeInHootIdx < 0)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010113));
            return;
        }
        GUIBridge.Instance.SetMsgColliderState(true);
    }

	private void S2C_SetCrusadeBotHero(System.IO.BinaryReader ios)
    {
    }
	#endregion
    #region 收取物品相关

    public void OnReceiveCrusadeDelegate(GameObject btn)
    {
        //找到taskIdx
        UI_Expedition_FormTeam formTeamUI = btn.GetComponent<UI_Expedition_FormTeam>();
        // The component may sit on the button itself or on one of its parents, so both places are
        // checked.
        if (formTeamUI == null)
        { formTeamUI = NGUITools.FindInParents<UI_Expedition_FormTeam>(btn); }
        if (formTeamUI != null)
        {
            int botIdx = formTeamUI.TaskInfo.Idx;
        }
        else
        { LogListener.LogError("远征任务收取：没有找到父物体身上存在 UI_Expedition_FormTeam 组件"); }
    }
    private void S2C_ReceiveCrusadeBot(System.IO.BinaryReader ios)
    {
    }

    #endregion
    //战术部
    private void OnUpdateCrusadeTeam()
    {
        //如果UI活着并且没有显示远征tag则显示远征状态
        if (mOnHookUIController.IsUIActive)
        {
            // Scans once the timer passes one second, then resets it to 0 and lets it build up
            // again with deltaTime.
            if (mCourseTimer > 1.0f)
            {
                mCourseTimer = 0f;
                List<WelbeDex.Classes.DataDesc.Notification> _list = PlayerPrefsBridge.Instance.GetNotificationList(WelbeDex.Classes.DataDesc.Notification.NType.N_EXPEDITION);
                // Nothing to check when no expedition notifications exist.
                if(_list == null || _list.Count <= 0)
                { return; }
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i] != null)
                    {
                        var value = (WelbeDex.Classes.DataDesc.CrusadeBotting)_list[i];
                        // A bot is reported as timed out only when its StartTime is above 10000,
                        // its PlayerPos is negative, and its start time has been reached by server
                        // time.
                        if (value.StartTime > 10000 && value.PlayerPos < 0 && value.StartTime <= GameClient.ServerTime)
                        { _OnCrusadeWaitingTimeOver(value.Idx); }
                    }
                }
            }
            else
                mCourseTimer += Time.deltaTime;
        }
    }
    //定时器，根据任务的CD，具体事EndTime或tStartTime，还是等于0，然后传信息给界面层;
    private void _OnCrusadeWaitingTimeOver(int botid)
    {
        //界面显示等待超时
        GUIBridge.Instance.SetMsgColliderState(true);
    }

	private void S2C_CancelCrusadeBot(System.IO.BinaryReader ios)
    {
    }

	//析构部分,1逻辑层

	//界面层，关闭窗口
    public void ClosedCrusadeTaskUIUI()
    {
        mCrusadeBot = null;
    }
    void OnDestroy()
    {
        // Releasing the bot and both references when the object is destroyed.
        ClosedCrusadeTaskUIUI();
        mOnHookUIController = null;
        mGameApp = null;
    }
}
