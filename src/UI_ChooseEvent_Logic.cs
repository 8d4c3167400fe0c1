/*
 * Runs a branching conversation with a randomly picked dialogue and then plays the result
 * animation. OpenUI picks the conversation and wires the buttons, and BegineConversine shows the
 * first warrior line. Each line is a row built by CreatConversine, and its typewriter finishing
 * calls OnShowNext, which either ends the talk or starts ShowNext. ShowNext either adds the next
 * warrior line or offers shuffled choices through ShowChoose. A clicked choice runs
 * OnPlayerAnswer, which adds the player's row and moves mStep, so the loop repeats until an entry
 * has no next index. mStep and mTypeEffect are the state shared along this path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Utils;

/// <summary>
/// 选择事件logic
/// </summary>
public class UI_ChooseEvent_Logic : BaseUIView
{
    /// <summary>
    /// The view component looked up on this GameObject in OpenUI; every method below reads its
    /// widgets.
    /// </summary>
    UI_ChooseEvent_View mView;
    OnConverstionOver mOnConverstionOver;
    int mConversationID;
    /// <summary>
    /// Index of the current entry inside conversation mConversationID; it is passed with the ID to
    /// GetDialogueByIdx and starts at 1 in BegineConversine.
    /// </summary>
    int mStep;
    /// <summary>
    /// Typewriter on the newest row; Update reads its label and the screen collider finishes it.
    /// </summary>
    TypewriterEffect mTypeEffect;
    /// <summary>
    /// True while a row is typing, so Update plays the chat sound; OnShowNext clears it.
    /// </summary>
    bool mIsSoundOpen;
    /// <summary>
    /// Character count last heard by Update; a sound plays each time the count changes.
    /// </summary>
    int mCharSize;
    bool mIsHero;
    #region UI
    public void OpenUI(Hero hero,WarriorEventFoster chooseEventFoster, UIEventListener.VoidDelegate closeDelegate, OnConverstionOver onConverstionOver)
    {
        // A null hero means the talk comes from the event foster, the blur is shown and no model
        // is loaded.
        mIsHero = hero != null;
        mIsSoundOpen = false;
        mCharSize = 0;
        mStep = 0;
        mView = gameObject.GetComponent<UI_ChooseEvent_View>();
        for (int i = 0; i < mView.ChooseBtn.Length; i++)
        {
            UIEventListener.Get(mView.ChooseBtn[i]).onClick = _OnClickChooseBtnDelegate;
        }
        
        UIEventListener.Get(mView.ResultCollider).onClick = closeDelegate;
        UIEventListener.Get(mView.QuitBtn).onClick = closeDelegate;
        UIEventListener.Get(mView.Collider).onClick = _OnStopTypeEffectDelegate;
        mOnConverstionOver = onConverstionOver;
        mView.Blur.gameObject.SetActive(hero==null);
        if (hero == null)
        {
            // Picks one conversation at random from the candidate list; Random.Range with ints
            // excludes the upper bound, so the index stays valid for a non-empty list.
            mConversationID = chooseEventFoster.DialogueIdx[UnityEngine.Random.Range(0, chooseEventFoster.DialogueIdx.Length)];
        }
        else
        {
            mConversationID = hero.DialogueIdx[UnityEngine.Random.Range(0, hero.DialogueIdx.Length)];
            // The hero model is loaded under a fresh child of this UI, so it goes away with the
            // UI.
            GameObject heroObj = new GameObject();
            heroObj.transform.SetParent(transform);
            GameUtils.LoadHero(hero,heroObj.transform,Vector3.zero,1);
        }

        // OpenUI must run before BegineConversine so the view is open when the first row is built.
        OpenUI();
        BegineConversine();
    }
    public override void ClosedUI(float delay = 0)
    {
        foreach (GameObject obj in mView.ChooseBtn)
            UIEventListener.Get(obj).onClick = null;
        UIEventListener.Get(mView.ResultCollider).onClick = null;
        gameObject.SetActive(false);
        // The base close always gets a one-second delay here, whatever delay was passed in.
        base.ClosedUI(1f);
    }

    protected override void Update()
    {
        if (mIsSoundOpen)
        {
            UILabel label = mTypeEffect.GetComponent<UILabel>();
            // The count is taken from the label's current text, so one sound plays per typing step
            // rather than per frame.
            if (label != null && label.text.ToCharArray().Length != mCharSize)
            {
                mCharSize = mTypeEffect.GetComponent<UILabel>().text.ToCharArray().Length;
                SoundBridge.Instance.PlayAudioClip(SoundBridge.Sound_Ui, "UI_herochat", false, 1f);
            }
        }
    }

    #endregion
    #region 对话逻辑
    void BegineConversine()
    {
        // Conversations start at entry 1; if it is missing, only the quit button is offered.
        mStep = 1;
        Dialogue entry = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mStep);
        if (entry != null)
        {
            CreatConversine(true, entry.DialogueText);
        }
        else
        {
            LogListener.LogError("对话有误，已结束");
            mView.QuitBtn.SetActive(true);
        }
    }
    /// <summary>
    /// Adds one chat row: warrior rows come from WarriorTemple and player rows from PlayerTemple,
    /// each cloned under the template's parent grid.
    /// </summary>
    void CreatConversine(bool isWarrior, string conversine)
    {
        GameObject temple = null;
        GameObject obj = null;
        temple = isWarrior ? mView.WarriorTemple : mView.PlayerTemple;
        UIGrid grid = temple.transform.parent.GetComponent<UIGrid>();
        obj = GameObject.Instantiate(temple);
        obj.transform.SetParent(temple.transform.parent);
        obj.transform.localScale = Vector3.one;

        // Places the row by the child count after it is added, minus two. For example, with three
        // children it sits one cellHeight below the grid origin.
        obj.transform.localPosition = Vector3.down*grid.cellHeight*(grid.transform.childCount-2);
        Transform label = obj.transform.Find("Label");
        label.GetComponent<UILabel>().text = conversine;
        mTypeEffect = label.GetComponent<TypewriterEffect>();
        // NGUI finds OnShowNext by name through this EventDelegate, so renaming that method stops
        // the conversation advancing.
        mTypeEffect.onFinished.Add(new EventDelegate(this, "OnShowNext"));
        obj.SetActive(true);
        mIsSoundOpen = true;

        // The grid slides up one cell over 0.2 s, keeping the newest row in the same spot on
        // screen.
        Vector3 offset = grid.transform.localPosition + Vector3.up * grid.cellHeight;
        iTween.MoveTo(grid.gameObject, iTween.Hash("islocal", true, "position", offset, "time", 0.2f));
    }
    /// <summary>
    /// Called when a row finishes typing; it looks at entry mStep to continue or end.
    /// </summary>
    void OnShowNext()
    {
        mIsSoundOpen = false;
        Dialogue currentEntry = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mStep);
        if (currentEntry != null)
        {
            // An empty next list, or a first next index of 0, ends the talk and reports the
            // entry's StateIdx to the callback.
            if (currentEntry.NextIdx != null && currentEntry.NextIdx.Length > 0 && currentEntry.NextIdx[0] != 0)
            {
                StartCoroutine(ShowNext(1));
            }
            else
            {
                LogListener.LogError("对话结束");
                mView.QuitBtn.SetActive(true);
                if (mOnConverstionOver != null)
                {
                    mOnConverstionOver(currentEntry.StateIdx);
                }
            }
        }
        else
        {
            LogListener.LogError("对话结算出错！" + "mConversationID = " + mConversationID + " mEntryIdx = " + mStep);
            mView.QuitBtn.SetActive(true);
        }
    }

    /// <summary>
    /// Keys are positions inside the current entry's NextIdx. Two options use ChoosePanel[0], three
    /// use ChoosePanel[1], and each button is named after its key so the click handler can parse it
    /// back.
    /// </summary>
    void ShowChoose(Dictionary<int, string> contextDic)
    {
        int count = contextDic.Count;
        if (count == 2 || count == 3)
        {
            Transform obj;
            int[] keys = new int[count];
            int index = count == 2 ? 0 : 1;
            mView.ChoosePanel[index].SetActive(true);
            contextDic.Keys.CopyTo(keys, 0);
            for (int i = 0; i < count; i++)
            {
                obj = mView.ChoosePanel[index].transform.GetChild(i);
                obj.GetComponentInChildren<UILabel>().text = contextDic[keys[i]];
                obj.name = keys[i] + string.Empty;
            }
        }
        else
        {
            LogListener.LogError("出错了Actor信息不匹配 检查id = " + mConversationID);
            return;
        }
    }
    #endregion

    #region 按钮

    void _OnClickChooseBtnDelegate(GameObject obj)
    {
        string chooseContex = obj.transform.GetComponentInChildren<UILabel>().text;
        // At step 0 the key is forced to 0; otherwise the button name set by ShowChoose gives the
        // position in NextIdx.
        if (mStep == 0)
            StartCoroutine(OnPlayerAnswer(chooseContex, 0));
        else
            StartCoroutine(OnPlayerAnswer(chooseContex, int.Parse(obj.name)));

        for (int i = 0; i < mView.ChoosePanel.Length; i++)
            mView.ChoosePanel[i].SetActive(false);
    }
    /// <summary>
    /// The entry is read before the one-second wait. mStep moves only after the player's row is
    /// created, and that row's typing must finish before OnShowNext reads mStep.
    /// </summary>
    IEnumerator OnPlayerAnswer(string str, int key)
    {
        Dialogue dialogue = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mStep);
        yield return new WaitForSeconds(1f);
        CreatConversine(false, str);
        if (key < dialogue.NextIdx.Length)
        {
            // Example: NextIdx {5,7,9} with key 2 moves mStep to 9.
            mStep = dialogue.NextIdx[key];
        }
        else
        {
            LogListener.LogError("此处有错 对话结束 检查id = " + mConversationID); ;
        }
    }
    IEnumerator ShowNext(float delay)
    {
        Dialogue dialogue = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mStep);
        if (dialogue == null)
        {
            LogListener.LogError("对话结束");
            mView.QuitBtn.SetActive(true);
            yield break;

        }
        yield return new WaitForSeconds(delay);
        // More than one next index gives a choice, capped at three options; exactly one continues
        // with a warrior line.
        if (dialogue.NextIdx.Length > 1)
        {
            int count = Mathf.Min(3, dialogue.NextIdx.Length);
            int[] keys = dialogue.NextIdx;
            Dictionary<int, string> contextDic = new Dictionary<int, string>();

            List<int> num = new List<int>();
            // Draws random positions until count distinct ones exist, a shuffled order of
            // 0..count-1, so the options appear in random order.
            while (num.Count < count)
            {
                int temp = UnityEngine.Random.Range(0, count);
                if (!num.Contains(temp))
                {
                    num.Add(temp);
                }
            }
            for (int i = 0; i < count; i++)
            {
                int random = num[i];
                // This reuses the dialogue variable, so after the loop it holds the last option's
                // entry, not the current one.
                dialogue = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, keys[random]);
                contextDic.Add(random, dialogue.DialogueText);
                // An option shows only the text before its first ASCII or full-width comma.
                if (contextDic[random].Contains(","))
                {
                    contextDic[random] = contextDic[random].Split(',')[0];
                }
                else if (contextDic[random].Contains("，"))
                {
                    contextDic[random] = contextDic[random].Split('，')[0];
                }
            }
            ShowChoose(contextDic);
        }
        else if (dialogue.NextIdx.Length > 0)
        {
            // With a single successor, the step advances at once and the new warrior row's typing
            // calls OnShowNext again.
            mStep = dialogue.NextIdx[0];
            dialogue = Dialogue.DialogueFetcher.GetDialogueByIdx(mConversationID, mStep);
            string context = dialogue.DialogueText;
            CreatConversine(true,context);
        }
        else
        {
            LogListener.LogError("对话太短，已结束检查id = " + mConversationID);
        }
    }
    #endregion
    #region 点击胜利画面界面

    /// <summary>
    /// Shows the win or fail panel, the reward, and an animated experience bar that can wrap
    /// through level-ups. The result's BoxCollider stays disabled until the animation ends.
    /// </summary>
    public IEnumerator OnEnd(bool IsWin, int oldFosterLv, int oldExp, int newFosterLv, int newExp, int rewardIdx, int rewardCount,int goldnum,int vigornum)
    {
        yield return new WaitForSeconds(1f);
        mView.ResultObj.SetActive(true);
        mView.ResultObj.GetComponentInChildren<BoxCollider>().enabled = false;
        mView.WinPanel.SetActive(IsWin);
        mView.FailPanel.SetActive(!IsWin);

        WarriorEventFoster oldFoster = (WarriorEventFoster)EventFoster.EventFosterFetcher.GetEventFosterByLevel(EventFoster.EType.Warrior, oldFosterLv);
        WarriorEventFoster newFoster = (WarriorEventFoster)EventFoster.EventFosterFetcher.GetEventFosterByLevel(EventFoster.EType.Warrior, newFosterLv);
        if (goldnum == 0)
        {
            mView.Goldnum.transform.parent.gameObject.SetActive(false);
        }

        mView.Goldnum.text = goldnum + string.Empty;
        // The bar starts at the old progress ratio, for example 80 of NextExp 100 gives 0.8.
        mView.LvProgress.value = oldExp / (float)oldFoster.NextExp;

        mView.LvLabel.text = LTLocalization.Get(920480002, oldFosterLv);
        int exp = 0;

        if (newFosterLv != oldFosterLv)
        {
            // On a level change, the gained amount is the rest of the old level plus the new
            // experience. For example, old 80 of 100 and new 30 gives 30 + 100 - 80 = 50.
            exp = newExp + oldFoster.NextExp - oldExp;
        }
        else
        {
            exp = newExp - oldExp;
        }
        mView.AddExp.text = LTLocalization.Get(920480003, exp);


        mView.AddExp.gameObject.SetActive(false);
        mView.LvLabel.transform.parent.gameObject.SetActive(false);
        mView.LvUpTex.transform.GetChild(0).gameObject.SetActive(false);
        mView.LvUpTex.SetActive(false);
        if (IsWin)
        {
            iTween.ScaleFrom(mView.WinPanel, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.5f);
            Goods reward = Goods.GoodsFetcher.GetGoodsCopy(rewardIdx);
            if (reward != null)
            {
                reward.Count = rewardCount;
                UI_Goods_Element element = null;
                GameObject obj = GUIBridge.Instance.OpenUISync(GUIBridge.UI_GoodsElement, transform);
                obj.transform.SetParent(mView.RewardsParent.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                obj.SetActive(true);

                element = obj.GetComponent<UI_Goods_Element>();
                element.SetNameEffect(new Color(113f / 255, 71f / 255, 16f / 255));
                element.SetNameInfo(Color.white, element.Name.transform.localPosition);
                element.SetValue(reward);
                iTween.ScaleFrom(obj, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                yield return new WaitForSeconds(0.2f);
            }
        }
        else
        {
            mView.Vigor.text = string.Empty + vigornum;
            iTween.ScaleFrom(mView.FailPanel, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }

        yield return new WaitForSeconds(0.5f);
        mView.LvLabel.transform.parent.gameObject.SetActive(true);
        iTween.ScaleFrom(mView.LvLabel.transform.parent.gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        float value = mView.LvProgress.value;
        // The final fill ratio is within the new level, for example 30 of 120 gives 0.25.
        float targetVlue = (float)newExp / (float)newFoster.NextExp;
        bool isLvup = newFoster.Level != oldFosterLv;
        mView.LvLabel.color = Color.yellow;
        mView.AddSprite.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        if (exp > 0)
        {
            iTween.ScaleFrom(mView.AddExp.gameObject, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            mView.AddExp.gameObject.SetActive(true);
        }
        else
        {
            //错误加成！
            LogListener.LogError("获得经验有误 addExp = " + exp);
        }
        bool beShow = true;
        // The bar rises by the frame time each frame, about one full bar per second. While levels
        // remain, it wraps from 1 to 0 and bumps the level label; then it stops at targetVlue.
        while (beShow)
        {
            if (oldFosterLv < newFoster.Level)
            {
                value += Time.deltaTime;
                mView.LvProgress.value = value;
                if (value >= 1)
                {
                    oldFosterLv++;
                    mView.LvLabel.color = Color.green;
                    mView.AddSprite.SetActive(true);
                    mView.LvLabel.text = LTLocalization.Get(920000007, oldFosterLv);
                    iTween.ScaleFrom(mView.LvLabel.gameObject, iTween.Hash("scale", Vector3.one * 2, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
                    value = 0;
                }
            }
            else
            {
                value += Time.deltaTime;
                mView.LvProgress.value = value;
                if (value >= targetVlue)
                {
                    beShow = false;
                }
            }
            yield return new WaitForSeconds(Time.deltaTime);
        }
        yield return new WaitForSeconds(0.2f);
        if (isLvup)
        {
            mView.LvUpTex.SetActive(true);
            iTween.ScaleFrom(mView.LvUpTex, iTween.Hash("scale", Vector3.one * 3, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            yield return new WaitForSeconds(0.5f);
            mView.LvUpTex.transform.GetChild(0).gameObject.SetActive(true);
        }

        mView.ResultObj.GetComponentInChildren<BoxCollider>().enabled = true;
    }
    #endregion
    #region 点击屏幕结束打字机效果
    void _OnStopTypeEffectDelegate(GameObject btn)
    {
        // Shows the whole current line at once when the screen collider is clicked.
        if (mTypeEffect != null) mTypeEffect.Finish();
    }
    #endregion

    /// <summary>
    /// Receives the StateIdx of the entry that ended the conversation.
    /// </summary>
    public delegate void OnConverstionOver(int idx);
}
