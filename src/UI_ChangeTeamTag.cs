using UnityEngine;

/// <summary>
/// The two states are always kept opposite.
/// </summary>
public class UI_ChangeTeamTag : MonoBehaviour {
	
	//-button node id:920230005
	public GameObject ChooseState;	
	//-button node id:920230013
	public GameObject NotChooseState;	

	public void SetTagActive(bool isActive)
	{

		ChooseState.SetActive (isActive);

		NotChooseState.SetActive (!isActive);

	}
}
