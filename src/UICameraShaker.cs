using UnityEngine;
using System.Collections;
public class UICameraShaker : MonoBehaviour {

	public GameObject mObject;
	public float mTotalTime;
	public float xMagnitude;
	public float yMagnitude;
	public float zMagnitude;

	private bool shouldShake = false;
	
	public void ShakeGameObject(){
		var iTweenArgs = new Hashtable();
		iTweenArgs.Add("amount", new Vector3(xMagnitude, yMagnitude, zMagnitude));  
		// Shakes in local space, so a parented object moves around its own spot within the parent.
		iTweenArgs.Add("islocal", true);
		iTweenArgs.Add("time", mTotalTime);
		iTween.ShakePosition(mObject, iTweenArgs );
	}

	void Update () {
	}

	void OnGUI(){
		if (GUILayout.Button("震动"))
		{
			ShakeGameObject();
		}
	}
	
}
