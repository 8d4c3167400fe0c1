/*
 * Swings a door open once a moving light comes within 6 units of it, playing a sound as it turns.
 */
using System.Collections;
using UnityEngine;

public class UI_Recruit_OpenDoor : MonoBehaviour
{
	public enum State
	{
		State_Stay,
		State_Rotate,
		State_AlMove
	}

	public GameObject move_light;

	private State state;

    private UtilPlaySound mSound;

	/// <summary>
	/// Each enable resets the door to its closed yaw of -90 degrees and re-arms the distance check.
	/// </summary>
	private void OnEnable()
	{
		state = State.State_Stay;
		base.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
	    if (mSound == null)
	    {
	        mSound = GetComponent<UtilPlaySound>();
	    }
	}

	private void Update()
	{
		if (state == State.State_Stay && move_light != null)
		{
			float num = Vector3.Distance(move_light.transform.position, base.transform.position);
			if (num <= 6f)
			{
				// Leaving State_Stay makes the trigger fire only once per enable.
				state = State.State_Rotate;
				Hashtable args = new Hashtable();
				args.Add("rotation", Vector3.zero);
				args.Add("speed", 80f);
				args.Add("islocal", true);
				args.Add("easetype", iTween.EaseType.easeOutElastic);
				iTween.RotateTo(base.gameObject, args);
				if (mSound != null)
				{
				    mSound.Play();
				}
			}
		}
	}
}
