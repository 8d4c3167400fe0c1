/*
 * Holds one task row's name, description, reward grid, receive and go-to buttons, and completed
 * icon; no logic.
 */
using UnityEngine;

public class UI_DailyTaskView_Task_View : MonoBehaviour
{
	public UILabel TaskName;
	public UILabel Desc;
	public UIGrid RewardsParent;
	public GameObject ReciveBtnListener;
	public GameObject GotoBtnListener;
	public GameObject CompletedIcon;
}
