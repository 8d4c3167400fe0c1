/*
 * Shows or hides a title's first child according to the main camera's distance from this object,
 * checked every frame against ShowDistance. mIsShow tracks the current state, so the child is
 * toggled only when the state changes. A child Animation, if one exists, is stopped on hiding.
 */
using UnityEngine;

public class UI_BuildingTitleView : MonoBehaviour {

	private Animation mTitleOpenAnimation;

	public float ShowDistance = 280.0f;

	private bool mIsShow = false;

	// Use this for initialization
	void Awake () {
		mTitleOpenAnimation = transform.GetComponentInChildren<Animation>();
		if(mTitleOpenAnimation!=null)
		{
			// Auto-play is turned off so the animation does not start by itself when the object is
			// enabled.
			mTitleOpenAnimation.playAutomatically = false;
		}
        // Starts as shown, so the first frame outside the range hides the child.
        mIsShow = true;
	}

	void Start () 
	{
	
	}

    void Update()
    {

        if (Camera.main == null) {
            return;
        }

        Vector3 dis = Camera.main.transform.position - this.transform.position;

        bool show = dis.magnitude <= ShowDistance;

        if(show)
        {
            if(mIsShow == false)
            {
                this.transform.GetChild(0).gameObject.SetActive(true);

                mIsShow = true;
            }
            
        }
        else 
        {
            if(mIsShow)
            {
                this.transform.GetChild(0).gameObject.SetActive(false);
                
                if (mTitleOpenAnimation != null)
                {
                    mTitleOpenAnimation.Stop();
                }
                
                mIsShow = false;
            }
        }
    }

    void OnBecameVisible()
    {
    }

    void OnBecameInvisible()
    {
    }
}
