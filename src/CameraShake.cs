/*
 * Runs three timed effects from FixedUpdate after StartShake: a sequence of camera shakes, hiding
 * and later reshowing one object, and applying scene fog and later restoring it. Each effect has
 * its own state enum and timer, and StartShake resets them. FixedUpdate advances the timers by
 * fixedDeltaTime. Shakes are iTween ShakePosition calls on the main camera, and the iTween
 * completion callback moves the sequence to its next entry.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{

	public enum State
	{
		None,	//不在震动，相当于停止，初始化为停止
		Start, 	//开始
		Shaking, //震动
		End, //结束
	}

	#region  抖动摄像机

	//抖动范围
	public Vector3[] Rang;
	//抖动持续时间
	public float[] time;

	/// <summary>
	/// Delay in seconds before shake num begins. Rang, time and wait are read with the same index,
	/// so time and wait need at least as many entries as Rang.
	/// </summary>
	public float[] wait;

	private float cameradelta;

	private State mState = State.None;

	/// <summary>
	/// Index of the current shake entry. StartShake resets it to 0 only when no sequence is
	/// running.
	/// </summary>
	private int num = 0;

	#endregion


	#region 隐藏场景

	public enum ScenceState
	{
		None,//不在隐藏，也不在显示状态
        Hide,//隐藏
		Show,//显示
		Over
	}
	private ScenceState sState=ScenceState.None;

	public GameObject HideObj;

	//隐藏时间点
	public float HideTime;

	//显示时间点
	public float ShowTime;

	private float hidelta;

	#endregion

	#region 战斗像其他类型变化

	/// <summary>
	/// 雾
	/// </summary>
	public enum FogState
	{
		None,
		Show,
		Hide,
		Over
	}
	public PrefabLightmapData.FogInfo Fog;

	private PrefabLightmapData.FogInfo OldFog;

    public float FogShowTime;

    public float FogHideTime;

	private float fogdelta;

    private FogState fState = FogState.None;


	#endregion


	private void Shake()
	{
		if (mState == State.Shaking)
			return;
        // Stops any tween already on the camera so a new shake does not stack on top of it.
        iTween.Stop(UnityEngine.Camera.main.gameObject); 
		Hashtable hs = new Hashtable();
		hs.Add("amount", this.Rang[num]);
		hs.Add("time", this.time[num]);
		hs.Add("islocal", true);
		// iTween calls oncomplete on this object by name when the shake ends, which is the only
		// way out of Shaking.
		hs.Add("oncompletetarget", this.gameObject);
		hs.Add("oncomplete", "oncomplete");
		iTween.ShakePosition(Camera.main.gameObject, hs);
		mState = State.Shaking;
	}
	/// <summary>
	/// Moves to the next entry. With three entries, num is 3 after the third shake completes, so
	/// the state becomes End and FixedUpdate starts no more shakes.
	/// </summary>
	private void oncomplete()
	{
		num++;
		if (num < Rang.Length)
		{
			mState = State.Start;
		}
		else
		{
			mState = State.End;
		}
	}
	/// <summary>
	/// 改变背景环境
	/// </summary>
	/// <param name="isRevert">If set to <c>true</c> is revert.</param>
	public void ChangeFog(bool isRevert)
	{
		// Restores the OldFog saved by StartShake without checking its fog flag.
		if (isRevert)
		{
			RenderSettings.fogColor = OldFog.fogColor;

			RenderSettings.fogMode = OldFog.fogMode;

			RenderSettings.fogStartDistance = OldFog.fogStartDistance;

			RenderSettings.fogEndDistance = OldFog.fogEndDistance;

		}
		else
		{
			// Scene fog is left unchanged unless Fog.fog is set.
			if (Fog.fog)
			{
				RenderSettings.fogColor = Fog.fogColor;

				RenderSettings.fogMode = Fog.fogMode;

				RenderSettings.fogStartDistance = Fog.fogStartDistance;

				RenderSettings.fogEndDistance = Fog.fogEndDistance;
			}
		}
	}
	/// <summary>
	/// 开始震动
	/// </summary>
	/// <param name="hideobj">Hideobj: 需要控制显示隐藏的物体</param>
	public void StartShake(GameObject hideobj,PrefabLightmapData.FogInfo orignFog)
	{
		// During a running sequence, num and state are kept, so the shakes carry on rather than
		// restart. The hide and fog timers restart regardless.
		if (mState == State.None || mState == State.End)
		{
			num = 0;
			mState = State.Start;
		}
		if (hideobj != null)
		{
			HideObj = hideobj;
		}
		hidelta = 0;
		sState=ScenceState.Hide;

		OldFog = orignFog;

		fogdelta=0f;
        fState = FogState.Show;


	}


	void FixedUpdate()
	{
		if (mState == State.Start)
		{
			cameradelta += Time.fixedDeltaTime;
			// cameradelta stops counting while Shaking and is zeroed when a shake starts, so each
			// wait is measured from the end of the previous shake.
			if (cameradelta > wait[num])
			{
				Shake();
				cameradelta = 0;
			}
		}
		// Both points are measured from StartShake. With HideTime 1 and ShowTime 3, the object
		// hides just after 1s and shows just after 3s. If ShowTime is below HideTime, it shows one
		// step after hiding.
		if(sState==ScenceState.Hide||sState==ScenceState.Show)
		{
		  if(HideObj!=null)
			{
				hidelta+=Time.fixedDeltaTime;
				if(hidelta>ShowTime && sState==ScenceState.Show)
				{
					HideObj.SetActive(true);
					sState=ScenceState.Over;
				}
				else if(hidelta>HideTime && sState==ScenceState.Hide)
				{
					HideObj.SetActive(false);
					sState=ScenceState.Show;
				}
			}
		}
        // Fog follows the same pattern: it applies after FogShowTime and reverts after
        // FogHideTime, both counted from StartShake.
        if (fState == FogState.Show || fState == FogState.Hide)
        {
            fogdelta += Time.fixedDeltaTime;
            if (fogdelta > FogHideTime&&fState==FogState.Hide)
            {
                ChangeFog(true);
                fState = FogState.Over;
            }
            else if(fogdelta>FogShowTime&&fState==FogState.Show)
            {
                ChangeFog(false);
                fState = FogState.Hide;
            }
        }

	}
}
