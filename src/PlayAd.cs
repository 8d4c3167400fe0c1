/*
 * Cycles a MeshRenderer's main texture through ad textures, switching every LoopTime seconds. Init
 * rebuilds the list from the bridge's current ad info, skipping textures that are missing or
 * already listed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayAd : MonoBehaviour {
	

	private List<Texture2D> ADList;

	private MeshRenderer mMeshRenderer;

	private int index;

	public float LoopTime=5.0f;

	private float time;

	void Awake()
	{
		mMeshRenderer = GetComponent<MeshRenderer>();
		index=0;
		// Starting above LoopTime makes the first FixedUpdate with textures switch at once. index
		// is incremented first, so index 1 shows first when there are two or more.
		time=LoopTime+1;
		ADList = new List<Texture2D> ();
	}

	public void Init()
	{
		ADList.Clear ();

		ADBridge.ADList adList=AppBridge.Instance.ADBridge.NewInfo;
		if (adList != null && adList.infoList.Count > 0)
		{			
			for(int i=0;i<adList.infoList.Count;i++)
			{
				ADBridge.LoadNet net=AppBridge.Instance.ADBridge.GetTextureByResName(adList.infoList[i].resName);
				if(net!=null)
				{
					Texture2D texture=net.texture;
					if(texture!=null&&!ADList.Contains(texture))
						ADList.Add(texture);
				}
			}
		}
	}
		
	void FixedUpdate () 
	{
        if (mMeshRenderer != null && ADList != null&&ADList.Count > 0)
        {
			time+=Time.fixedDeltaTime;
			if(time>LoopTime)
			{
				time=0f;
				index++;

				if(index>=ADList.Count)
				{
					index=0;
				}
				if(ADList.Count>0&&ADList[index]!=null)
					mMeshRenderer.material.mainTexture = ADList[index];
			}

        }
	}
}
