using UnityEngine;

/// <summary>
/// A sound placed on a scene object (a trap's warning sound): Play plays the object's AudioSource
/// from the start.
/// </summary>
public class DIYAudioPlay : MonoBehaviour
{
    private AudioSource mSource;

    public void Play()
    {
        if (mSource == null)
        {
            mSource = GetComponent<AudioSource>();
            if (mSource == null)
            {
                return;
            }
        }
        mSource.Stop();
        mSource.Play();
    }
}
