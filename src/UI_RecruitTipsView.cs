/*
 * Shows the popup that follows a recruit: in fragment mode a small head icon with an "x1" count,
 * otherwise the full character art with the hero's description and localized name. OpenUI fills
 * the widgets, wires the close button and starts the Openning coroutine. Openning pops the whole
 * view in and then reveals the caption widgets in stages, with an effect attached to the image.
 * Textures load asynchronously, so the view can appear before its image is set. ClosedUI unhooks
 * the close button and hides the object.
 */
using System.Collections;
using WelbeDex.Classes.DataDesc.Serialize;
using UnityEngine;

public class UI_RecruitTipsView : BaseUIView
{
    public GameObject CloseBtn;

    public GameObject AnimPart;

    public UITexture HeroIcon;

    public UILabel Count;

    public GameObject Tips;

    public bool IsFragment;

    public UITexture HeroTexture;

    public UILabel HeroTalk;

    public UILabel Heroname;

    public GameObject GetTips;

    public Transform Blur;

    /// <summary>
    /// Fragment mode needs both IsFragment and a HeroIcon; otherwise the portrait branch runs, and
    /// if HeroTexture is also missing no hero data is written but the animation still starts. A
    /// texture is applied only when the load returns non-null, so a failed load keeps the previous
    /// image.
    /// </summary>
    public void OpenUI(Hero hero, UIEventListener.VoidDelegate closeDelegaten)
    {
        UIEventListener.Get(CloseBtn).onClick = closeDelegaten;
        if (IsFragment && HeroIcon != null)
        {
            HeroIcon.transform.parent.gameObject.SetActive(true);
            if (HeroTexture != null)
            {
                HeroTexture.transform.parent.gameObject.SetActive(false);
            }
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, delegate(Texture tex)
            {
                if (tex != null)
                {
                    HeroIcon.mainTexture = tex;
                }
            });

            HeroIcon.color = Color.white;
            if (Count != null)
            {
                Count.text = "x1";
            }
        }
        else
        {
            if (HeroTexture != null)
            {
                if (HeroIcon != null)
                {
                    HeroIcon.transform.parent.gameObject.SetActive(false);
                }
                HeroTexture.transform.parent.gameObject.SetActive(true);

                AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, hero.Icon, delegate(Texture tex)
                {
                    if (tex != null)
                    {
                        HeroTexture.mainTexture = tex;
                    }
                });

                HeroTalk.text = hero.Describe;
                // The name goes through localization key 920170002 with hero.Name as its argument
                // instead of being written directly.
                Heroname.text = LTLocalization.Get(920170002,hero.Name);
            }
        }
        StartCoroutine(Openning());
        OpenUI();
    }

    public override void ClosedUI(float delay = 0f)
    {
        // Clearing the handler stops a delegate from an earlier OpenUI from firing after the view
        // is hidden or reopened.
        UIEventListener.Get(CloseBtn).onClick = null;
        gameObject.SetActive(false);
        base.ClosedUI();
    }

    private IEnumerator Openning()
    {
        if (IsFragment)
        {
            // The effect is parented to HeroIcon and reset to local origin at unit scale so it
            // sits centred on the icon.
            GameObject eff = GUIBridge.Instance.CreatEffect("Fx_ui_hero_fragment", Vector3.zero, Quaternion.identity,
                HeroIcon.transform);
            if (eff != null)
            {
                eff.transform.localPosition = Vector3.zero;
                eff.transform.localScale = Vector3.one;
            }

            if (Tips != null)
            {
                Tips.SetActive(false);
                // ScaleFrom animates from the given scale back to the current one: the view grows
                // from zero over 0.5s, the 0.6s wait lets that finish, then Tips shrinks from
                // three times size to normal in 0.2s.
                iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype",
                                                         iTween.EaseType.easeOutBack));
                yield return new WaitForSeconds(0.6f);
                Tips.SetActive(true);
                iTween.ScaleFrom(Tips, iTween.Hash("scale", Vector3.one*3, "time", 0.2f, "easetype",
                                                   iTween.EaseType.easeOutBack));
            }
        }
        else
        {
            if (transform.GetComponent<UISprite>())
            {
                transform.GetComponent<UISprite>().atlas = null;
            }



            GameObject eff = GUIBridge.Instance.CreatEffect("Fx_ui_shine_glow_out", Vector3.zero, Quaternion.identity,
                                                            HeroTexture.transform.parent);
            if (eff != null)
            {
                eff.transform.localPosition = Vector3.zero;
                eff.transform.localScale = Vector3.one;
            }
            if (GetTips != null)
            {
                // Reveal timeline here: the view pops in at 0s, GetTips at 0.6s and the name at
                // 0.9s; both captions start hidden so each appears only at its step.
                GetTips.SetActive(false);
                Heroname.gameObject.SetActive(false);
                iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype",
                                                         iTween.EaseType.easeOutBack));
                yield return new WaitForSeconds(0.6f);
                GetTips.SetActive(true);
                iTween.ScaleFrom(GetTips, iTween.Hash("scale", Vector3.one*3, "time", 0.2f, "easetype",
                                                      iTween.EaseType.easeOutBack));
                yield return new WaitForSeconds(0.3f);
                Heroname.gameObject.SetActive(true);
                iTween.ScaleFrom(Heroname.gameObject, iTween.Hash("scale", Vector3.one*3, "time", 0.2f, "easetype",
                                                                  iTween.EaseType.easeOutBack));
            }
        }
    }
}
