/*
 * Holds a quit object, tab views, a scroll view and a task grid; no logic.
 */
using UnityEngine;

public class UI_DailyTask_View : MonoBehaviour
{	
	public GameObject Quit;
	public UI_TitleTab_View[] TaskTag;
	public UIScrollView DailyTaskList;
	public UIGrid DailyTaskParent;	
}
