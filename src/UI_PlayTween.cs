using System.Collections;
using UnityEngine;

/// <summary>
/// Open and close animation of a window: BaseUIView plays the tweens on the window's object
/// forward when the window opens or shows and in reverse when it closes or hides, and is called
/// back once the longest of them has finished (on the next frame when the window has none, at
/// once when the window is inactive).
/// </summary>
public class UI_PlayTween : MonoBehaviour
{
    private UITweener[] mTweens;
    private UITweener mLongest;
    private EventDelegate.Callback mCallback;

    public void Init(EventDelegate.Callback callback)
    {
        mCallback = callback;
        mTweens = GetComponents<UITweener>();
        mLongest = null;
        for (int i = 0; i < mTweens.Length; i++)
        {
            if (mLongest == null || mTweens[i].delay + mTweens[i].duration > mLongest.delay + mLongest.duration)
            {
                mLongest = mTweens[i];
            }
        }
        if (mLongest != null)
        {
            mLongest.AddOnFinished(OnFinished);
        }
    }

    public void Play(bool isForward)
    {
        // Nothing plays on an inactive object (a window closed or hidden while already hidden):
        // there is nothing to wait for, so the window is called back at once.
        if (!gameObject.activeInHierarchy)
        {
            OnFinished();
            return;
        }
        if (mLongest == null)
        {
            StartCoroutine(FinishNextFrame());
            return;
        }
        for (int i = 0; i < mTweens.Length; i++)
        {
            mTweens[i].Play(isForward);
        }
    }

    private IEnumerator FinishNextFrame()
    {
        yield return null;
        OnFinished();
    }

    private void OnFinished()
    {
        if (mCallback != null)
        {
            mCallback();
        }
    }
}
