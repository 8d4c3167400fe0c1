/*
 * Pulses the alpha of the material's _TintColor between _LowerAlpha and _UpperAlpha and keeps its
 * colour. Start reads the colour and the first end times. Each FixedUpdate steps alpha by _Speed
 * toward the current bound. It switches direction once that bound is reached and its invoke time
 * has passed.
 */
using UnityEngine;

public class GlowAdditive : MonoBehaviour
{
	Material _Material;
	
	float _Alpha = 0f;
	float _R = 1f, _G = 1f, _B = 1f;
	
	public float _UpperAlpha = 0.25f;
	public float _LowerAlpha = 0.1f;
	public float _Speed = 0.003f;
	public float _InitAlpha = -1f;
	
	public bool _IsUpper = false;
	public float _UpperInvokeTime = 0f;
	public float _LowerInvokeTime = 0f;
	
	float mUpperEndTime = 0f;
	float mLowerEndTime = 0f;
	void Start()
	{
		// sharedMaterial is changed in place, so every renderer using this material pulses with
		// it.
		_Material = this.GetComponent<Renderer> ().sharedMaterial;
		if (_Material == null)
			return;
		
		Color mColor = _Material.GetColor("_TintColor");
		_R = mColor.r;
		_G = mColor.g;
		_B = mColor.b;
		_Alpha = mColor.a;
		
		// 초기 알파값
		if(_InitAlpha >= 0f) {
			_Alpha = _InitAlpha;
			_Material.SetColor("_TintColor", new Color(_R, _G, _B, _Alpha)); 
		}
		
		// 발광이 높을 때
		if(_UpperInvokeTime > 0f)
			mUpperEndTime = Time.time + _UpperInvokeTime;
		
		// 발광이 낮을 때
		if(_LowerInvokeTime > 0f)
			mLowerEndTime = Time.time + _LowerInvokeTime;
	}
	
	void FixedUpdate()
	{
		if (_Material == null)
			return;
		
		// 발광값이 높을 때
		if(_IsUpper) {
			if(_Alpha < _UpperAlpha) {
				_Alpha += _Speed;
				_Material.SetColor("_TintColor", new Color(_R, _G, _B, _Alpha));
			}
			
			if(_Alpha >= _UpperAlpha ) {
				if(Time.time >= mUpperEndTime) {
					// The end time is counted from the switch, so the ramp down counts toward
					// _LowerInvokeTime; at _Speed 0.003, going from 0.25 to 0.1 takes about 50
					// fixed steps.
					mLowerEndTime = Time.time + _LowerInvokeTime;
					_IsUpper = false;
				}
			}
		
		// 발광값이 낮을 때
		} else {
			if(_Alpha > _LowerAlpha) {
				_Alpha -= _Speed;
				_Material.SetColor("_TintColor", new Color(_R, _G, _B, _Alpha));
			}
			
			if(_Alpha <= _LowerAlpha) {
				if(Time.time >= mLowerEndTime) {
					mUpperEndTime = Time.time + _UpperInvokeTime;
					_IsUpper = true;
				}
			}
		}
	}

	void OnDestroy()
	{
		_Material = null;
	}
}
