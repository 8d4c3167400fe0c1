/*
 * Activates only the object matching the chosen colour and deactivates the other two, skipping any
 * that are unassigned.
 */
using UnityEngine;

public class GVGPrefab : MonoBehaviour {
	
	public enum ObjColor
	{
		White,
		Red,
		Blue
	}

	public GameObject WhiteObj;

	public GameObject RedObj;

	public GameObject BlueObj;

	public void SetObj(ObjColor oColor)
	{
		if(WhiteObj!=null)
		{
			WhiteObj.SetActive(oColor==ObjColor.White);
		}
		if(RedObj!=null)
		{
			RedObj.SetActive(oColor==ObjColor.Red);
		}
		if(BlueObj!=null)
		{
			BlueObj.SetActive(oColor==ObjColor.Blue);
		}
	}
}
