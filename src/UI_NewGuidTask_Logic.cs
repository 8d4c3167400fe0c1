/*
 * Shows up to five guide tasks as rows cloned from a template under a grid, each row clickable and
 * styled by whether its objective is met. A full refresh destroys every row but the first child
 * right away and rebuilds. Closing one task destroys its row, and Update then re-lays out the grid
 * 0.2 s later.
 */
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_NewGuidTask_Logic : BaseUIView
{
	public class NewGuidTaskInfo
	{
		public Task Task;

		public UIEventListener.VoidDelegate mGetRewardDelegate;

		public UIEventListener.VoidDelegate mGuideDelegate;
	}

	private UI_NewGuidTask_View mView;

	private float mTimer;

	private float mRepositionTime;

	private bool mNeedReposition;

	private string[] mSpriteName = new string[]
	{
		"zhiyinrenwu-di1",
		"zhiyinrenwu-di2"
	};

	/// <summary>
	/// Counts rows without the first child, which RefreshTask also keeps; gives -1 if TaskParent is
	/// missing.
	/// </summary>
	public int CurTaskCount
	{
		get
		{
			int num = 0;
			if (this.mView.TaskParent != null)
			{
				num = this.mView.TaskParent.transform.childCount;
			}
			return num - 1;
		}
	}

	public void OpenUI(List<UI_NewGuidTask_Logic.NewGuidTaskInfo> taskInfo)
	{
		this.mView = base.gameObject.GetComponent<UI_NewGuidTask_View>();
		this.mView.TaskTemple.gameObject.SetActive(false);
		this.RefreshTask(taskInfo);
		base.OpenUI();
	}

	public void RefreshTask(List<UI_NewGuidTask_Logic.NewGuidTaskInfo> taskInfo)
	{
		// DestroyImmediate is needed here: Destroy waits until frame end, so childCount would
		// never drop and the loop would not end.
		while (this.mView.TaskParent.transform.childCount > 1)
		{
			UnityEngine.Object.DestroyImmediate(this.mView.TaskParent.transform.GetChild(1).gameObject);
		}
		// Caps the list at five rows; extra tasks are not shown.
		int num = Mathf.Min(taskInfo.Count, 5);
		for (int i = 0; i < num; i++)
		{
			this.RefreshTask(taskInfo[i]);
		}
		this.mTimer = 0f;
		this.mRepositionTime = 0f;
		this.mNeedReposition = false;
	}

	protected override void Update()
	{
		base.Update();
		if (this.mNeedReposition)
		{
			this.mTimer += Time.deltaTime;
			if (this.mTimer >= this.mRepositionTime)
			{
				this.mNeedReposition = false;
				this.Reposition();
			}
		}
	}

	public override void ClosedUI(float delay = 0f)
	{
		base.gameObject.SetActive(false);
		// Hides the object at once while passing a 1 s delay to the base close, whatever delay the
		// caller gives.
		base.ClosedUI(1f);
	}

	private string SetTaskDsc(string TaskDsc, int neednum, int getnum)
	{
		string text = TaskDsc;
		return text;
	}

	/// <summary>
	/// Rows are found by name, which CreatTask sets to the task Idx; an unknown id removes nothing
	/// but still schedules a re-layout.
	/// </summary>
	public void CloseTask(int id)
	{
		if (this.mView.TaskParent.transform.Find(id.ToString() + string.Empty))
		{
			Transform transform = this.mView.TaskParent.transform.Find(id.ToString() + string.Empty);
			if (transform != null)
			{
				UnityEngine.Object.Destroy(transform.gameObject);
			}
		}
		this.mTimer = 0f;
		// Destroy completes at frame end, so the re-layout is deferred 0.2 s through Update to run
		// after the row is really gone.
		this.mRepositionTime = 0.2f;
		this.mNeedReposition = true;
	}

	private void Reposition()
	{
		this.mView.TaskParent.enabled = true;
		this.mView.TaskParent.repositionNow = true;
		this.mView.TaskParent.Reposition();
	}

	private void CreatTask(UI_NewGuidTask_Logic.NewGuidTaskInfo taskInfo)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.mView.TaskTemple.gameObject);
		gameObject.transform.SetParent(this.mView.TaskParent.transform);
		gameObject.transform.localScale = Vector3.one;
		// Starts each row below the previous ones, e.g. the third child sits 2 cell heights down,
		// before the grid re-layout.
		gameObject.transform.localPosition = Vector3.down * (float)(this.mView.TaskParent.transform.childCount - 1) * this.mView.TaskParent.cellHeight;
		gameObject.name = taskInfo.Task.Idx.ToString() + string.Empty;
		gameObject.SetActive(true);
		gameObject.tag = "UItask";
		if (taskInfo.mGuideDelegate != null)
		{
			UIEventListener.Get(gameObject).onClick = taskInfo.mGuideDelegate;
		}
		if (taskInfo.mGetRewardDelegate != null)
		{
			// Assigned after the guide handler, so when both exist the reward handler replaces it
			// on click.
			UIEventListener.Get(gameObject).onClick = taskInfo.mGetRewardDelegate;
		}
		this.SetTaskValue(taskInfo, gameObject);
	}

	private void SetTaskValue(UI_NewGuidTask_Logic.NewGuidTaskInfo taskInfo, GameObject obj)
	{
		UI_NewGuidTask_Task_View component = obj.GetComponent<UI_NewGuidTask_Task_View>();
		if (component == null)
		{
			return;
		}
		// Complete when FinishAmount reaches Objective1, e.g. 3 of 3; this picks the second
		// background, shows Tips and adds the receive effect.
		bool flag = taskInfo.Task.FinishAmount >= taskInfo.Task.Objective1;
		component.TaskBg.spriteName = ((!flag) ? this.mSpriteName[0] : this.mSpriteName[1]);
		component.Tips.SetActive(flag);
		component.TaskDesc.text = this.SetTaskDsc(taskInfo.Task.Description, taskInfo.Task.Objective1, taskInfo.Task.FinishAmount);
		component.TaskReward.text = taskInfo.Task.Name;
		if (flag)
		{
			GameObject gameObject = GUIBridge.Instance.CreatEffect("Fx_ui_receive");
			if (gameObject != null)
			{
				gameObject.transform.SetParent(obj.transform);
				gameObject.transform.localPosition = Vector3.zero;
				gameObject.transform.localScale = Vector3.one;
			}
		}
		this.Reposition();
	}

	public void RefreshTask(UI_NewGuidTask_Logic.NewGuidTaskInfo taskInfo)
	{
		this.CreatTask(taskInfo);
	}

	public Transform GetSpecialTask(int taskId)
	{
		Transform result = this.mView.TaskParent.transform.Find(taskId.ToString());
		return result;
	}
}
