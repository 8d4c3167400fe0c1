/*
 * Shows a task-completion tip with an achievement or regular title, plus a star effect for
 * achievements. After mActiveNextCbTime seconds LateUpdate lets the background take a tap. The tap
 * calls the next-tip delegate at most once, then hides and closes this tip.
 */
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_CompleteTaskTips_Logic : BaseUIView {
  private UI_CompleteTaskTips_View mView;
  private UIEventListener.VoidDelegate mNextCompletionTipsDelegate;

  private float mActiveNextCbTime; // 响应触发下一层提示的时间
  private bool mIfActiveNextCb;
  private float mTimer;

  public void OpenUI(Task task, UIEventListener.VoidDelegate nextDelegate) {
    mView = base.gameObject.GetComponent<UI_CompleteTaskTips_View>();
    mTimer = 0;
    mActiveNextCbTime = 0.5f;
    mIfActiveNextCb = false;
    mNextCompletionTipsDelegate = nextDelegate;

    if (task.Type == Task.TaskType.成就) {
      mView.Title.text = LTLocalization.Get(920180003, task.Name);
      mView.TipsInfo.text = LTLocalization.Get(920180002);
      mView.GetAchievementTips.SetActive(true);

      // The star is parented under the tip background and reset to unit scale and zero position
      // before it is shown.
      var star = GUIBridge.Instance.CreatEffect("Fx_ui_achievement_star");
      if (star != null) {
        star.SetActive(false);
        star.transform.parent = mView.TipsBg.transform;
        star.transform.localScale = Vector3.one;
        star.transform.localPosition = Vector3.zero;
        star.SetActive(true);
      }
    }
    else if (task.Type == Task.TaskType.常规) {
      mView.Title.text = LTLocalization.Get(920180005, task.Name);
      mView.TipsInfo.text = LTLocalization.Get(920180004);
    }

    mView.Desc.text = task.Description;

    base.OpenUI();
    ShowAnim();
  }
    
  /// <summary>
  /// The flag ensures the click handler is attached only once, half a second after OpenUI reset the
  /// timer.
  /// </summary>
  void LateUpdate() {
    mTimer += Time.deltaTime;
    if (mTimer >= mActiveNextCbTime 
        && mIfActiveNextCb == false) {

      mIfActiveNextCb = true;
      UIEventListener.Get(mView.TipsBg).onClick = _OnCloseCurrentShowDelegate;
    }
  }

  public override void ClosedUI(float delay = 0) {
    HideAnim();
    base.ClosedUI(0.5f);
  }

  private void _OnCloseCurrentShowDelegate(GameObject obj) {
    if (mNextCompletionTipsDelegate != null) {
      mNextCompletionTipsDelegate(null);
      // Cleared after the call so that a second tap cannot trigger the next tip again.
      mNextCompletionTipsDelegate = null;
    }
    gameObject.SetActive(false);
    base.ClosedUI(1);
  }

  public void ShowAnim() {
    var uiAnim = this.gameObject.GetComponent<UIAnimator>();
    if (uiAnim == null) {
      return;
    }
    uiAnim.ShowAnim();
  }

  public void HideAnim() {
    var uiAnim = this.gameObject.GetComponent<UIAnimator>();
    if (uiAnim == null) {
      return;
    }
    uiAnim.HideAnim(true);
  }
}
