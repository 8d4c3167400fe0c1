/*
 * Plays audio clips through NGUITools at the volume from LocalAppSetting, optionally looped, and
 * can load a clip from a bundle by key and name before playing it. Stop halts the audio source
 * that NGUITools holds.
 */
using UnityEngine;
using ElvaZoEngine;
using ElvaZoEngine.External;


public class SoundBridge {

  private static SoundBridge mInstance;

  /// <summary>
  /// Created lazily on first access.
  /// </summary>
  public static SoundBridge Instance {
    get {
      if (mInstance == null)
        mInstance = new SoundBridge();
      return mInstance;
    }
  }

  public static string Sound_Dungeons = "sound_dungeons";
  public static string Sound_Bg = "sound_bg";
  public static string Sound_Character = "sound_character";
  public static string Sound_Skill = "sound_skills";
  public static string Sound_Ui = "sound_ui";
  public static string Sound_Heros = "sound_heros";
  public static string Sound_HeroSkills = "sound_heroskills";

  public static string Hero_Intro = "Intro_";
  public static string Hero_Skill = "Skill_";


  public AudioSource Play(AudioClip clip, bool isLoop = false, float pitch = 1f) {
    // Defaults to full volume when the setting object is missing. A volume of 0.01 or below plays
    // nothing and returns null.
    float volume  =1;
    if (LocalAppSetting.Instance != null )
        volume = LocalAppSetting.Instance.CurSoundVolume;
    else {
        LogListener.LogError("LocalAppSetting.Instance 为空====");
    }
    if (clip != null && volume > 0.01f) {
      //NGUITools.PlaySound 有一个静态 成员 audioSource 所以所有的声音源 来说都是static
      AudioSource source = NGUITools.PlaySound(clip, volume, pitch);

      if (source != null) {
        source.loop = isLoop;
        // For looping, the source is stopped and restarted with the clip assigned directly, so
        // that it loops this clip.
        if (isLoop) {
          //bug fix here
          source.Stop();
          source.clip = clip;
          source.Play();
        }
      }

      return source;
    }
    return null;
    
  }




  public void PlayAudioClip(string key,string value, bool isLoop = false,float pitch = 1f) {
      // Playback happens in the load callback. A null clip is skipped, and the source that plays
      // is not returned to the caller.
      AssetsBridge.Instance.AsyncSpawnBunlde<AudioClip>(key, value, (delegate(AudioClip clip) {
          if (clip != null) {
              Play(clip, isLoop, pitch);
          }
      }));
  }

    public void Stop(){
        if(NGUITools.audioSource!=null){
            NGUITools.audioSource.Stop();
        }
    }
}
