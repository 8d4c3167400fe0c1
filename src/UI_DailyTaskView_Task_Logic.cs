/*
 * Fills one daily-task row with a name, a colour-tagged progress text, reward icons, and one of
 * three button states. A bar effect is added once progress reaches the target. Update shows the
 * effects only while the row's viewport height lies inside mShowRange, and then raises their
 * render queue above the description text. ReciveRewards switches the row to the received state,
 * moves it last in its grid, and destroys its effects.
 */
using WelbeDex.Classes.DataDesc.Serialize;
using System.Collections.Generic;
using UnityEngine;

public class UI_DailyTaskView_Task_Logic : MonoBehaviour {
  public UI_DailyTask_View DailyTaskView;
  public UI_DailyTask_Logic DailyTaskLogic;

  private UI_DailyTaskView_Task_View mView;
  private List<GameObject> mEffectList;
  private Vector2 mShowRange;
  private bool mShowEffect;
  private int mEffectQueue;
  private List<UI_Goods_Element> mRewardsList;

  private Task mTask;
  public Task task { get { return mTask; } }
  public int mDialogueIdx = 0;
  private UI_Goods_Element mGoodsElement;

  public void Init() {
    mView = gameObject.GetComponent<UI_DailyTaskView_Task_View>();
    mGoodsElement = GUIBridge.Instance.CreateGoodsElement(mView.RewardsParent.transform, 1);
  }

  public void CreateTask(string taskName, string desc, int taskTarget, int taskCompleteInfo, List<Goods> rewards, string gotoDir, bool recieved, bool gotoBtnActive, Vector2 showRange, UIEventListener.VoidDelegate recieveRewardsDelegate, UIEventListener.VoidDelegate gotoUIDelegate, Task task) {
    if (mView == null) {
      mView = gameObject.GetComponent<UI_DailyTaskView_Task_View>();
    }
    mTask = task;
    // x is the upper and y the lower bound on the row's viewport y for showing effects.
    mShowRange = showRange;
    mShowEffect = true;
    // The reward elements are created once by the null check below and reused on later calls.
    mView.TaskName.text = taskName;
    mView.TaskName.MakePixelPerfect();
    // Update reads mEffectList without a null check, so CreateTask must run before the first
    // Update.
    if (mEffectList == null) {
      mEffectList = new List<GameObject>();
    }
    var activeEffect = false;
    // 设置任务描述
    if (recieved) {
      // Progress is red below the target and green at or above it, for example 3 of 5 shows a red
      // 3.
      mView.Desc.text = "[444444]" + desc + "[-]";
    }
    else if (taskCompleteInfo < taskTarget) {
      mView.Desc.text = "[444444]" + desc + "  ([-][cc0033]" + taskCompleteInfo + "[-][444444]/" + taskTarget + ")[-]";
    }
    else if (taskCompleteInfo >= taskTarget) {
      mView.Desc.text = "[444444]" + desc + "  ([-][339900]" + taskCompleteInfo + "[-][444444]/" + taskTarget + ")[-]";
      activeEffect = true;
    }
    mView.Desc.MakePixelPerfect();
    if (activeEffect) {
      // Each call that reaches the target adds another effect; earlier ones stay until ClearEff.
      var effect = GUIBridge.Instance.CreatEffect("Fx_ui_task_bar");
      if (effect != null) {
        effect.transform.parent = this.transform;
        effect.transform.localScale = Vector3.one;
        effect.transform.localPosition = Vector3.zero;
        mEffectList.Add(effect);
      }
    }
    // 设置任务奖励
    if (mRewardsList == null) {
      mRewardsList = GUIBridge.Instance.CreateGoodsElementList(mView.RewardsParent.transform, 2, 1);
    }
    if (mRewardsList != null) {
      for (int i = 0; i < mRewardsList.Count; i++) {
        mRewardsList[i].gameObject.SetActive(false);
      }
    }
    if (rewards != null && rewards.Count > 0) {
      int j = 0;
      // Elements are filled from the last one backward. With two elements and one reward, element
      // 1 shows rewards[0] and element 0 is hidden.
      for (int i = mRewardsList.Count - 1; i >= 0; i--) {
        ProcessGoodsElement(mRewardsList[i]);
        if (j <= rewards.Count - 1) {
          mRewardsList[i].SetValue(rewards[j], false);
          mRewardsList[i].gameObject.SetActive(true);
        }
        else {
          mRewardsList[i].gameObject.SetActive(false);
        }
        j++;
      }
    }
    mView.RewardsParent.Reposition();

    // 设置前往和领取按钮
    mView.GotoBtnListener.name = gotoDir;
    // Received shows the completed icon, target reached shows the receive button, and anything
    // else shows the Goto button, enabled or greyed by gotoBtnActive.
    if (recieved) {
      mView.CompletedIcon.SetActive(true);
      mView.ReciveBtnListener.SetActive(false);
      mView.GotoBtnListener.SetActive(false);
    }
    else if (taskCompleteInfo >= taskTarget) {
      mView.ReciveBtnListener.SetActive(true);
      mView.CompletedIcon.SetActive(false);
      mView.GotoBtnListener.SetActive(false);
    }
    else {
      mView.GotoBtnListener.SetActive(true);
      mView.CompletedIcon.SetActive(false);
      mView.ReciveBtnListener.SetActive(false);
      if (gotoBtnActive) {
        GUIBridge.ActiveBtn(mView.GotoBtnListener, false, Color.white);
      }
      else {
        GUIBridge.DeactiveBtn(mView.GotoBtnListener, false, Color.white);
      }
    }
    UIEventListener.Get(mView.ReciveBtnListener).onClick = recieveRewardsDelegate;
    UIEventListener.Get(mView.GotoBtnListener).onClick = gotoUIDelegate;
  }

  public void ClearEff() {
    // 清理
    if (mEffectList != null) {
      for (int i = 0; i < mEffectList.Count; i++) {
        if (mEffectList[i] != null) {
          mEffectList[i].SetActive(false);
          UnityEngine.Object.Destroy(mEffectList[i]);
        }
      }
      mEffectList.Clear();
    }
  }

  public void ReciveRewards() {
    mView.ReciveBtnListener.SetActive(false);
    UIEventListener.Get(mView.ReciveBtnListener).onClick = null;
    mView.CompletedIcon.SetActive(true);
    mView.GotoBtnListener.SetActive(false);
    // Keeps the text before the first '(', which drops the progress count; a '(' inside the
    // description would cut there too.
    mView.Desc.text = mView.Desc.text.Split('(')[0];
    // Moves the row to the end and asks the parent grid, if any, to lay out again.
    this.transform.SetAsLastSibling();
    var grid = this.transform.parent.GetComponent<UIGrid>();
    if (grid != null) {
      grid.repositionNow = true;
    }
    ClearEff();
  }

  public void Update() {
    var viewpointPos = GUIBridge.Instance.UICamera.WorldToViewportPoint(this.transform.position);
    // Effects show only strictly inside the range and hide on or beyond either bound.
    if (viewpointPos.y < mShowRange.x
      && viewpointPos.y > mShowRange.y) {
      for (int i = 0; i < mEffectList.Count; i++) {
        if (mEffectList[i] != null) {
          mEffectList[i].SetActive(true);
        }
      }
      this.mShowEffect = true;
    }
    else if (viewpointPos.y >= mShowRange.x
               || viewpointPos.y <= mShowRange.y) {
      for (int i = 0; i < mEffectList.Count; i++) {
        if (mEffectList[i] != null) {
          mEffectList[i].SetActive(false);
        }
      }
      this.mShowEffect = false;
    }

    // Runs every frame while effects are visible; SetEffectQueue returns early once the first
    // modifier already holds the stored queue.
    if (mShowEffect) {
      SetEffectQueue();
    }
  }

  public void SetRewardsDelegate(UIEventListener.BoolDelegate pressIconDelegate) {
    for (int i = 0; i < mRewardsList.Count; i++) {
      UIEventListener.Get(mRewardsList[i].gameObject).onPress = pressIconDelegate;
    }
  }

  public bool ReciveBtnActive { get { return mView.ReciveBtnListener.activeSelf; } }

  public void DeactiveGotoBtn() {
    GUIBridge.DeactiveBtn(mView.GotoBtnListener, false, Color.white);
  }

  private void ProcessGoodsElement(UI_Goods_Element goodsElement) {
    // Reward icons get a fixed count font size, unit scale and a hidden name.
    goodsElement.CountLabel.fontSize = 28;
    goodsElement.transform.localScale = Vector3.one;
    goodsElement.Name.gameObject.SetActive(false);
  }

  public void SetEffectQueue() {
    if ((mEffectList != null 
        && mEffectList.Count > 0)) {

      if (mEffectList[0] != null) {
        var r = mEffectList[0].GetComponentsInChildren<RenderQueueModifier>(true);
        if (r[0].renderQueue == this.mEffectQueue) {
          return;
        }
      }

      var widget = this.mView.Desc.GetComponent<UIWidget>();
      if (widget == null || widget.drawCall == null) {
        return;
      }
      // The stored value is one more than the description's draw call queue, and the modifiers
      // below are given that value, so the effects draw above the text.
      mEffectQueue = widget.drawCall.renderQueue + 1;

      for (int i = 0; i < mEffectList.Count; i++) {
        if (mEffectList[i] == null) {
          continue;
        }
        var r = mEffectList[i].GetComponentsInChildren<RenderQueueModifier>(true);
        if (r != null && widget.drawCall != null) {
          for (int j = 0; j < r.Length; j++) {
            r[j].SetRenderQueue(mEffectQueue);
          }
        }
      }
    }
  }
}
