/*
 * Plays Clip through SoundBridge when the event chosen in trigger happens on this object. Start,
 * OnEnable, OnClick and OnDisable each check trigger before calling Play. Play keeps the returned
 * AudioSource so Stop can halt it later.
 */
using UnityEngine;

public class UtilPlaySound : MonoBehaviour {

    /// <summary>
    /// OnClick has value 0, so a new component defaults to playing on click.
    /// </summary>
    public enum Trigger {
        // 按键开始的时候播放
        OnStart        = 1,
        
        // 按下按键的时候播放
        OnClick        = 0,

        // 自定义播放
        Custom          = 5,

        // 当组件激活时播放
        OnEnable        = 6,

        OnDisable       = 7,
    }

    /// <summary>
    /// 获取音量大小
    /// </summary>
    private float SoundValue
    {
        get
        {
            // Without a LocalAppSetting instance, the component's own Volume is returned.
            if(LocalAppSetting.Instance == null)
            {
                return Volume;
            }
            else
            {
                return LocalAppSetting.Instance.CurSoundVolume;
            }
        }
    }

    public AudioClip Clip;

    public Trigger trigger;

    [Range(0f, 1f)]
    public float Volume = 1f;

    [Range(0f, 2f)]
    public float Pitch = 1f;

    private AudioSource mSource;

    public bool isLoop = false;

    void Awake()
    {
        // Awake replaces any inspector Volume with 0.7.
        Volume = 0.7f;
    }

    void Start () {
        if(trigger == Trigger.OnStart)
            Play();
    }

    void OnEnable () {
        // isActiveAndEnabled is also checked, so playback happens only when the object is actually
        // active.
        if(trigger == Trigger.OnEnable && isActiveAndEnabled)
            Play();
    }

    void OnClick () {
        if(trigger == Trigger.OnClick)
            Play();
    }

    void OnDisable () {
        if(trigger == Trigger.OnDisable)
            Play();
    }

    public void Play()
    {
      // Each call replaces the stored source, so Stop halts only the most recent playback.
      mSource= SoundBridge.Instance.Play(Clip, isLoop, Pitch);
    }
    public void Stop()
    {
        if(mSource!=null)
        {
         mSource.Stop();
        }
    }
}
