/*
 * References for one drawn card's closed face, open face and contents.
 */
using UnityEngine;

public class UI_Drawcards_Card_View : MonoBehaviour
{
	public GameObject NoOpenCard;
	
	public GameObject OpenCard;
	
	public UILabel CardName;
	
	public UILabel CardNum;

	public UITexture CardIcon;

}
