// Stand-in for NGUI's NGUITools (Tasharen Entertainment's NGUI asset): the helpers the game
// calls — looking up a component among an object's parents, the camera that sees a layer, layer
// assignment and the shared UI sound source.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// The source that UI sounds play through, shared by every call of PlaySound; made on the
    /// main camera (where the audio listener is) the first time a sound plays, unless one is
    /// assigned.
    /// </summary>
    public static AudioSource audioSource;

    /// <summary>
    /// Plays the clip once through the shared UI source at the given volume and pitch and
    /// returns that source; null when there is no clip, the volume is too low or there is no
    /// main camera to listen.
    /// </summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (clip == null || volume <= 0.01f) return null;

        if (audioSource == null)
        {
            Camera cam = Camera.main;
            if (cam == null) return null;
            AudioSource[] sources = cam.GetComponents<AudioSource>();
            audioSource = sources.Length > 0 ? sources[0] : cam.gameObject.AddComponent<AudioSource>();
        }

        audioSource.pitch = pitch;
        audioSource.PlayOneShot(clip, volume);
        return audioSource;
    }

    /// <summary>
    /// The first component of type T on the object or, failing that, on its nearest parent that
    /// has one; null when none has.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : FindInParents<T>(go.transform);
    }

    /// <summary>The first component of type T on the transform's object or its nearest parent that has one.</summary>
    public static T FindInParents<T>(Transform trans) where T : Component
    {
        Transform t = trans;
        while (t != null)
        {
            T[] comps = t.GetComponents<T>();
            if (comps.Length > 0) return comps[0];
            t = t.parent;
        }
        return null;
    }

    /// <summary>
    /// The camera whose culling mask shows the layer: a UI camera first, then the main camera,
    /// then any enabled camera; null when none does.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;

        for (int i = 0; i < UICamera.list.Count; ++i)
        {
            Camera uc = UICamera.list[i].cachedCamera;
            if (uc != null && (uc.cullingMask & layerMask) != 0) return uc;
        }

        Camera cam = Camera.main;
        if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;

        Camera[] cameras = Camera.allCameras;
        for (int i = 0; i < cameras.Length; ++i)
        {
            cam = cameras[i];
            if (cam != null && cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
        }
        return null;
    }

    /// <summary>Puts the object and everything under it on the layer.</summary>
    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, imax = t.childCount; i < imax; ++i)
            SetLayer(t.GetChild(i).gameObject, layer);
    }
}
