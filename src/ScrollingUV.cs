/*
 * Scrolls the renderer material's main texture and normal map offsets over time, after a start
 * delay. Awake caches the renderer, which both later steps use. Start shrinks the main texture
 * scale to a single tile and records the moment scrolling may begin. FixedUpdate then advances
 * each enabled axis by its speed, writes the offsets to "_MainTex" and "_BumpMap" while an enabled
 * axis is still within its max, and resets an axis to zero when looping is on.
 */
using UnityEngine;

public class ScrollingUV : MonoBehaviour {

	public float TexTilingX = 1.0f;
	public float TexTilingY = 1.0f;
	public float TexMaxTilingX = 0.5f;
	public float TexMaxTilingY = 0.5f;
	public float ScrollUVSpeed = 0.001f;
	public int DelayTime = 0;
	public bool IsTexLoop = false;
	public bool IsTexOffsetX = false;
	public bool IsTexOffsetY = false;

	public float NormalMapMaxTilingX = 0.5f;
	public float NormalMapMaxTilingY = 0.5f;
	public float ScrollNormalMapSpeed = 0.002f;
	public bool IsNormalMapLoop = false;
	public bool IsNormalMapOffsetX = false;
    public bool IsNormalMapOffsetY = false;
	float TexOffsetX = 0.0f;
	float TexOffsetY = 0.0f;
	float NormalMapOffsetX = 0.0f;
	float NormalMapOffsetY = 0.0f;
	long mRunTime = 0;
	Vector2 mSingleTexSize;
	Renderer renderer = null;
    void Awake()
    {
		renderer = gameObject.GetComponent<Renderer>();
    }
	void Start () {
		//single tex size 
		mSingleTexSize = new Vector2(1.0f/TexTilingX, 1.0f/TexTilingY);
		renderer.material.mainTextureScale = mSingleTexSize;
		// DelayTime is added directly to TUtils.CurrentTimeMillis, so it counts in the same
		// milliseconds. FixedUpdate does nothing until that moment has passed.
		mRunTime = TUtils.CurrentTimeMillis + DelayTime;
	}
	
	void FixedUpdate () {
		if(mRunTime > TUtils.CurrentTimeMillis)
			return;
		if(IsTexOffsetX)
			TexOffsetX += ScrollUVSpeed * Time.deltaTime;
		if(IsTexOffsetY)
			TexOffsetY += ScrollUVSpeed * Time.deltaTime;
		
		if(IsNormalMapOffsetX)
			NormalMapOffsetX += ScrollNormalMapSpeed * Time.deltaTime;
		if(IsNormalMapOffsetY)
			NormalMapOffsetY += ScrollNormalMapSpeed * Time.deltaTime;
		
		//main tex uv's offset
		if((IsTexOffsetX && Mathf.Abs(TexOffsetX) <= TexMaxTilingX) || (IsTexOffsetY && Mathf.Abs(TexOffsetY) <= TexMaxTilingY))
		{
			// Both axes are written together. An axis that is disabled or past its max still sends
			// its stored value whenever the other axis qualifies.
			renderer.material.SetTextureOffset("_MainTex", new Vector2(TexOffsetX, TexOffsetY));
		}
		if(TexOffsetX > TexMaxTilingX && IsTexLoop)
		{
			// Past the max the material keeps its last offset. Only a positive overrun resets, and
			// each axis resets on its own.
			TexOffsetX = 0f;
		}
		if(TexOffsetY > TexMaxTilingY && IsTexLoop)
		{
			TexOffsetY = 0f;
		}
		
		//bumpmap uv's offset
		if((IsNormalMapOffsetX && Mathf.Abs(NormalMapOffsetX) <= NormalMapMaxTilingX) || (IsNormalMapOffsetY && Mathf.Abs(NormalMapOffsetY) <= NormalMapMaxTilingY))
		{
			renderer.material.SetTextureOffset("_BumpMap", new Vector2(NormalMapOffsetX, NormalMapOffsetY));
		}
		// The normal map wraps under IsNormalMapLoop, independently of IsTexLoop, and follows the
		// same per-axis, positive-only reset rule.
		if(NormalMapOffsetX > NormalMapMaxTilingX && IsNormalMapLoop)
		{
			NormalMapOffsetX = 0f;
		}
		if(NormalMapOffsetY > NormalMapMaxTilingY && IsNormalMapLoop)
		{
			NormalMapOffsetY = 0f;
		}
	}
}
