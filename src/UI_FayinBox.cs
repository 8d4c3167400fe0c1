/*
 * Plays this object's UtilPlaySound 0.8 seconds after Start through a coroutine, if that component
 * exists; Awake caches the first child Animator into mAnimator.
 */
using UnityEngine;
using System.Collections;

public class UI_FayinBox : MonoBehaviour {
    public Animator mAnimator;
    public GameObject trial;
	// Use this for initialization
	void Awake () {
        this.mAnimator = this.GetComponentInChildren<Animator>();
	}
	
	void Start () {
        StartCoroutine(this.MakeTrialVisiable());
	}

    private IEnumerator MakeTrialVisiable()
    {
        yield return new WaitForSeconds(0.8f);
        UtilPlaySound sounds = this.gameObject.GetComponent<UtilPlaySound>();
        if (sounds != null)
        {
            sounds.Play();
        }
    }


}
