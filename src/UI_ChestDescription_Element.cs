/*
 * Turns on the star container at the index equal to the chest's quality and clears the title
 * label.
 */
using UnityEngine;

public class UI_ChestDescription_Element : MonoBehaviour {

	//-button node id:933300008
	public GameObject[] starsContainers;	
	//-button node id:933300010
	public UILabel titleLabel;	

	public void SetValue(WelbeDex.Classes.DataDesc.Serialize.Chest chest)
    {
        starsContainers[(int)chest.GoodsQuality].SetActive(true);
        titleLabel.text = "";
    }

}
