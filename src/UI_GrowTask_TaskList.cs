/*
 * Builds the task list. CreateTaskList turns each task and its progress value into a row cloned
 * from one task-element template, and fills the row's text, rewards and buttons through
 * UI_DailyTaskView_Task_Logic. It then stacks the rows in three groups under the Sorter grid. A
 * progress of -1 is a state of its own: it counts as finished, is passed to the row as a flag, and
 * sorts last. The method returns the number of finished tasks, and A2R turns 1 to 10 into Roman
 * numeral characters.
 */
using UnityEngine;
using System.Collections.Generic;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public class UI_GrowTask_TaskList : MonoBehaviour 
{
	public UI_DailyTask_Logic TaskManager; 		//成长任务管理器
	public UIGrid Sorter;						//排序器
	public UIScrollView ScrollView;			//滚动视图器
	public GameObject Title;

	/// <summary>
	/// Set by CreateTaskList to the number of rows whose progress reached the objective without
	/// being -1.
	/// </summary>
	private int mUnreciveCount;					// 未领取任务数量

	public int CreateTaskList(Dictionary<Serialize.Task, int> taskListInfo, List<GameApp.LobbyFunction> unlockFuncList, UIEventListener.VoidDelegate getTaskRewardDelegate, UIEventListener.VoidDelegate guideDelegate, UIEventListener.BoolDelegate pressIconDelegate) 
	{
		List<int> unlockFunIdx = new List<int>();

		Vector2 mKnightIconPos = new Vector2(0.43f, 0.79f);

		int finishCount = 0;	//任务完成数量


		List<Task> taskKeys = new List<Task>(taskListInfo.Keys);
		List<GameObject> completeTask = new List<GameObject>();
		List<GameObject> acitveTask = new List<GameObject>();
		List<GameObject> reciveTask = new List<GameObject>();
		// Use the template 
		UI_DailyTaskView_Task_Logic taskLogic;
		// The opened element is both the first row and the source the other rows are cloned from.
		// If opening fails, the method returns -1 before building anything.
		GameObject taskTemplate = GUIBridge.Instance.OpenUISync(GUIBridge.UI_TaskElement, this.transform);
		
		if(taskTemplate == null){
			LogListener.LogError("生成taskTemplate出错！");
			return -1;
		}
		taskLogic = taskTemplate.GetComponent<UI_DailyTaskView_Task_Logic>();
		if(taskLogic == null) {
			taskLogic = taskTemplate.AddComponent<UI_DailyTaskView_Task_Logic>();
		}
		taskLogic.Init();

		int nofinishCount = 0; 

		bool isShowGetTaskRewardBtn = false;
		
		Serialize.Goods tmpRewrd = null;
		GameObject curTask = null;
		List<Serialize.Goods> rewardList = new List<Serialize.Goods>();
		for(int i = 0; i < taskKeys.Count; i++) {
			int complete = taskListInfo[taskKeys[i]];
			
			// A task is finished when progress reaches Objective1 or equals -1. With objective 5,
			// progress of 5 or -1 counts and 4 does not.
			bool isComplete = complete >= taskKeys[i].Objective1 || complete == -1;			finishCount += isComplete ? 1:0;
			if(i == 0) {
				curTask = taskTemplate;
			} else {
				curTask = GameObject.Instantiate(taskTemplate) as GameObject;
			}
			curTask.transform.parent = this.Sorter.transform;
			curTask.transform.localScale = Vector3.one;
			curTask.transform.localPosition = Vector3.zero;
			
			// Rows with progress -1 go last, rows at or over the objective go first, and
			// unfinished rows go between them.
			if(complete == -1) {
				completeTask.Add(curTask);
			} else if(isComplete) {
				acitveTask.Add(curTask);
			} else {
				reciveTask.Add(curTask);
			}
			curTask.name = taskKeys[i].Idx.ToString();
			
			taskLogic = curTask.GetComponent<UI_DailyTaskView_Task_Logic>();
			if(taskLogic == null) {
				taskLogic = curTask.AddComponent<UI_DailyTaskView_Task_Logic>();
			}
			taskLogic.DailyTaskLogic = TaskManager;
			taskLogic.DailyTaskView = this.TaskManager.gameObject.GetComponent<UI_DailyTask_View>();
			bool gotoBtnActive =  TaskManager.TaskGotoBtnAcitve(taskKeys[i].Goto, unlockFuncList);
			// The reward chest index must resolve to a Chest. Each AppearanceIdx entry above zero
			// becomes one reward, paired with the AppearanceAmount at the same index; entries of
			// zero or less, or with no goods record, are skipped. The same rewardList instance is
			// cleared and refilled for every task.
			Serialize.Chest rewardChest = Serialize.Goods.GoodsFetcher.GetGoodsCopy(taskKeys[i].RewardChestIdx) as Serialize.Chest;
			rewardList.Clear();
			for(int j = 0; j < rewardChest.AppearanceIdx.Length; j++) {
				if(rewardChest.AppearanceIdx[j] > 0) {
					tmpRewrd = WelbeDex.Classes.DataDesc.Serialize.Goods.GoodsFetcher.GetGoodsCopy(rewardChest.AppearanceIdx[j]);
					if(tmpRewrd != null) {
						tmpRewrd.Count = rewardChest.AppearanceAmount[j];
						rewardList.Add(tmpRewrd);
					}
				}
			}
			
			
			taskLogic.CreateTask(taskKeys[i].Name, taskKeys[i].Description, 
			                taskKeys[i].Objective1, 
			                complete, 
			                rewardList,
			                taskKeys[i].Goto,
			                complete == -1,
			                gotoBtnActive, 
			                mKnightIconPos,
			                getTaskRewardDelegate, 
			                guideDelegate,
			                taskKeys[i]);
			
			taskLogic.SetRewardsDelegate(pressIconDelegate);
			// Only the first unfinished task in dictionary key order keeps its goto button; every
			// later unfinished one has it deactivated.
			if(complete >= 0 & complete < taskKeys[i].Objective1) {
				nofinishCount ++;
				if(nofinishCount > 1) {
					taskLogic.DeactiveGotoBtn();
				}
			}
			if(!isShowGetTaskRewardBtn) {
				if(taskLogic.ReciveBtnActive) {
					isShowGetTaskRewardBtn = true;
				}
			}
			
			curTask.SetActive(true);
		}
		
		// Rows are placed one cellHeight apart going down and given matching sibling indices. With
		// cellHeight 100 and two rows that reached the objective, those rows sit at 0 and -100 and
		// the first unfinished row at -200.
		int curSort = 0;
		for(int i = 0; i < acitveTask.Count; i++) {
			acitveTask[i].transform.localPosition = Vector3.down * this.Sorter.cellHeight * curSort;
			acitveTask[i].transform.SetSiblingIndex(curSort);
			curSort ++;
		}
		for(int i = 0; i < reciveTask.Count; i++) {
			reciveTask[i].transform.localPosition = Vector3.down * this.Sorter.cellHeight * curSort;
			reciveTask[i].transform.SetSiblingIndex(curSort);
			curSort ++;
		}		
		for(int i = 0; i < completeTask.Count; i++) {
			completeTask[i].transform.localPosition = Vector3.down * this.Sorter.cellHeight * curSort;
			completeTask[i].transform.SetSiblingIndex(curSort);
			curSort ++;
		}
		
		this.Sorter.enabled = true;
		
		mUnreciveCount = acitveTask.Count;
		return finishCount;
	}
	
	/// <summary>
	/// Maps 1 to 10 to single Roman numeral characters. Any other value logs a message and returns
	/// an empty string.
	/// </summary>
	public string A2R(int arabicNum) {
		string rArcbic = string.Empty;
		switch(arabicNum) {
		case 1: rArcbic = "Ⅰ"; break;
		case 2: rArcbic = "Ⅱ"; break;
		case 3: rArcbic = "Ⅲ"; break;
		case 4: rArcbic = "Ⅳ"; break;
		case 5: rArcbic = "Ⅴ"; break;
		case 6: rArcbic = "Ⅵ"; break;
		case 7: rArcbic = "Ⅶ"; break;
		case 8: rArcbic = "Ⅷ"; break;
		case 9: rArcbic = "Ⅸ"; break;
		case 10: rArcbic = "Ⅹ"; break;
		default: rArcbic = string.Empty;LogListener.Log("非法数字 " + arabicNum); break;
		}
		return rArcbic;
	}
	
	public int UnreciveCount {
		set{mUnreciveCount = value;}
		get{return mUnreciveCount;}
	}

}
