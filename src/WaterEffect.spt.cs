/*
 * Scrolls the main texture and normal map offsets of this object's material at constant rates, on
 * each axis that is switched on. Before that, Start scales the main texture to 1/TexTilingX by
 * 1/TexTilingY.
 */
using UnityEngine;

public class WaterEffect : MonoBehaviour {
	public bool IsTexOffsetX;
	public bool IsTexOffsetY;
	public bool IsNormalMapOffsetX;
	public bool IsNormalMapOffsetY;
	public int RunFrame = 0;
	public float ScrollUVSpeed = 0.001f;
	public float ScrollNormalMapSpeed = 0.002f;
	
	public float TexTilingX = 1f;
	public float TexTilingY = 1f;
	float TexOffsetX = 0f;
	float TexOffsetY = 0f;
	float NormalMapOffsetX = 0f;
	float NormalMapOffsetY = 0f;
	
	Vector2 singleTexSize;
	int mRunCount = 0;

    void Start()
    {
		singleTexSize = new Vector2(1f / TexTilingX, 1f / TexTilingY);
		GetComponent<Renderer>().material.mainTextureScale = singleTexSize;
    }

    void FixedUpdate()
    {
		// A positive RunFrame stops scrolling once the tick count passes it, so RunFrame 3 scrolls
		// on ticks 0 to 3, four in all; 0 scrolls forever.
		if(RunFrame > 0 && RunFrame < mRunCount) {
			return;
		}
		
		if (IsTexOffsetX) {	
			// Inside FixedUpdate Time.deltaTime gives the fixed step, so speeds are in UV units
			// per second.
			TexOffsetX += ScrollUVSpeed * Time.deltaTime;
		}
		
		if (IsTexOffsetY) {	
			TexOffsetY += ScrollUVSpeed * Time.deltaTime;
		}
		
		if (IsNormalMapOffsetX) {	
			NormalMapOffsetX += ScrollNormalMapSpeed * Time.deltaTime;
		}
		
		if (IsNormalMapOffsetY) {	
			NormalMapOffsetY += ScrollNormalMapSpeed * Time.deltaTime;
		}
		
		if(IsTexOffsetX || IsTexOffsetY)
			GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(TexOffsetX, TexOffsetY));
		
		if(IsNormalMapOffsetX || IsNormalMapOffsetY)
        	GetComponent<Renderer>().material.SetTextureOffset("_BumpMap", new Vector2(NormalMapOffsetX, NormalMapOffsetY));

		mRunCount ++;
    }
}
