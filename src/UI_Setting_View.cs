/*
 * Holds the settings panel's references: the button listeners, a grid that lays them out, toggle
 * transforms, three volume sliders, state labels, the version text and the Facebook link. The
 * class has no logic. The listeners are plain GameObjects, so whatever code binds to them attaches
 * the click handlers itself.
 */
using UnityEngine;

public class UI_Setting_View : MonoBehaviour
{
    public GameObject QuitListener;
    public GameObject ExitLoginListener;
    public GameObject LegalTreatyListener;
    public GameObject HelpListener;
    public GameObject SetTokenListener;    
    /// <summary>
    /// UIGrid only lays out its children again when repositioned, so hiding or showing a button
    /// here needs a reposition call to close the gap.
    /// </summary>
    public UIGrid BtnSorter;
    public GameObject PictureBtnListener;
    public GameObject LockScreenBtnListener;
    public GameObject PushBtnListener;
    public GameObject SoundBtnListener;
    public GameObject MusicBtnListener;
    public GameObject VoiceBtnListener;

    /// <summary>
    /// There are three Move and Quality transform pairs, for charge, lock screen and push. They are
    /// Transforms, so code moves or scales them rather than swapping sprites.
    /// </summary>
    public Transform ChargeMove;
    public Transform ChargeQuality;

    public Transform LockScreenMove;
    public Transform LockScreenQuality;

    public Transform PushMove;
    public Transform PushQuality;

    /// <summary>
    /// A UISlider value runs from 0 to 1, so each volume read from these sliders is a fraction, not
    /// a percentage.
    /// </summary>
    public UISlider MusicVolumeSlider;
    public UISlider SoundVolumeSlider;
    public UISlider VoiceVolumeSlider;

    public Transform Blur;

    public UILabel DisplaySettingWord;
    public UILabel LockScreenSettingWord;
    public UILabel PushSettingWord;
    public UILabel Versions;

    public GameObject FacebookBtnListener;
    public UILabel FacebookStateLabel;
}
