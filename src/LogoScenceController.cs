/*
 * Shows the logo for 6.3 seconds of frame time, then fades the cut-scene UI with its TweenAlpha
 * and, one second later, loads the "GameLaucher" scene asynchronously; the cut-scene UI survives
 * that scene change.
 */
using UnityEngine;
using System.Collections;

public class LogoScenceController : MonoBehaviour
{
    public GameObject CutScenceUI;
    private float ShowLogoTime = 6.3f;
    private float timer = 0f;
    private bool IsShowLogoOver =false;
	// Use this for initialization
	void Start ()
	{
	    IsShowLogoOver = false;
        // Keeping CutScenceUI across the load lets the fade continue while the next scene loads.
        DontDestroyOnLoad(CutScenceUI);
	}
	
	// Update is called once per frame
	void Update () {
	   if(!IsShowLogoOver)
       {
           if(ShowLogoTime > timer)
           {
               // Time accumulates per frame, so the delay follows rendered time.
               timer +=Time.deltaTime;
           }
           else
           {
               IsShowLogoOver = true;
               TweenAlpha ta = CutScenceUI.GetComponentInChildren<TweenAlpha>();
               ta.PlayForward();
	           // The flag is set first, so the fade and the load start only once.
	           StartCoroutine(LoadGamelucher());
           }
       }
	}

    IEnumerator LoadGamelucher()
    {
        yield return new WaitForSeconds(1f);
        AsyncOperation async = Application.LoadLevelAsync("GameLaucher");
        while (async.progress < 0.9f)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    void OnDestroy()
    {
        CutScenceUI = null;
    }
}
