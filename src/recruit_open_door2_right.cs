/*
 * Turns this door open when move_light comes within 12 units, toward local Y -90, so it swings the
 * opposite way to the left doors. Update checks the distance only in State_Stay, then switches to
 * State_Rotate and starts an elastic iTween rotation. Rotate_Complete restores the rotation saved
 * in Start and returns to State_Stay, so the door can trigger again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 传送门有范围的打开
/// </summary>
public class recruit_open_door2_right : MonoBehaviour 
{
    public GameObject move_light;

    private State state;

    private float rot_speed;		//转动速度,v = △θ / △t
    private float cur_angle;		//累计角度

    private Hashtable param;

    Quaternion old_rot;

    // Use this for initialization
    void Start () 
    {
        state = State.State_Stay;

        rot_speed = 200.0f;
        cur_angle = 0.0f;

        param = new Hashtable();
        // With islocal true, the door turns to the absolute local angles (0,-90,0) rather than by
        // -90 degrees.
        param.Add("rotation", new Vector3(0.0f, -90.0f, 0.0f));
        param.Add("speed", 80.0f);
        param.Add("islocal", true);
        param.Add("easetype", iTween.EaseType.easeOutElastic);

        // The world rotation recorded here is what Rotate_Complete restores.
        old_rot = transform.rotation;
    }
	
    //1帧执行一次更新
    void Update () 
    {
        // Checking the state first stops the tween from restarting every frame while the light
        // stays in range.
        if (state == State.State_Stay)
        {
            float imgDistance = Vector3.Distance(move_light.transform.position, transform.position);
            if (imgDistance <= 12.0f)
            {
                state = State.State_Rotate;
                iTween.RotateTo(this.gameObject, param);
            }
        }
    }

    /// <summary>
    /// 转动完成调用
    /// </summary>
    public void Rotate_Complete()
    {
        transform.rotation = old_rot;
        state = State.State_Stay;
    }
}
