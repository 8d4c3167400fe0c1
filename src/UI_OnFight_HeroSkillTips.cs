/*
 * Shows a short skill-name popup that follows a hero in battle. OpenUI schedules this object's
 * destruction 2.5 s ahead, looks up the hero's CameraLookAt anchor, fills in the name, profession
 * icon and background, then starts the fade coroutine. While mStart is set and an anchor was
 * found, Update moves the popup each frame to the anchor's position on screen.
 */
using UnityEngine;
using System.Collections;

using static WelbeDex.Classes.DataDesc.Serialize.Hero;
public class UI_OnFight_HeroSkillTips : MonoBehaviour {

    public UISprite SkillTips_HeroType ;

    public UILabel SkillTips_SkillName ;

    public UISprite SkillTips_Bg ;

    private Transform mHeroTrans = null;

    private bool mStart = false;

    void Update()
    {
        if (mStart && mHeroTrans != null)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(mHeroTrans.position);
            Vector3 uiPos = GUIBridge.Instance.UICamera.ScreenToWorldPoint(screenPos);
            transform.position = uiPos;

            // screenPos.z keeps the depth measured from the main camera, so the converted point
            // can lie off the UI plane; resetting local z to 0 puts it back.
            var lPos = transform.localPosition;
            transform.localPosition = new Vector3(lPos.x, lPos.y, 0);
        }
    }

    public void OpenUI(string skillname , Profession profession , Controller hero)
    {
        // This call must run before the anchor search, because it clears mHeroTrans and mStart. It
        // also queues Destroy for 2.5 s later, so every call to OpenUI ends this popup's life.
        DestroySelf();

        // If no anchor has type CameraLookAt, mHeroTrans stays null and Update never moves the
        // popup.
        for (int i = 0; i < hero.Sprite.AnchorTemplate.Length; i++)
        {
            if (hero.Sprite.AnchorTemplate[i].AnchorType == BodyMask.CameraLookAt)
            {
                mHeroTrans = hero.Sprite.AnchorTemplate[i].AnchorPoint;
                break;
            }
        }

        mStart = true;

        SkillTips_SkillName.text = skillname;

        SkillTips_HeroType.spriteName = GUIBridge.Instance.GetHeorTypeIconName(profession);

        // Professions not listed here leave the sprite of SkillTips_Bg as it was.
        switch (profession)
        {
            case Profession.Warrior:
            case Profession.Warlock:
            case Profession.Ranger:
                    {
                        SkillTips_Bg.spriteName = "putongjineng1";
                    }
                    break;
            case Profession.Runecaster:
            case Profession.Alchemist:
            case Profession.Masic:
                    {
                        SkillTips_Bg.spriteName = "putongjineng2";
                    }
                    break;
        }

        StartCoroutine(BeginAnimation());
    }

    IEnumerator BeginAnimation()
    {
        TweenAlpha ta = gameObject.AddComponent<TweenAlpha>();
        ta.duration = 0.25f;
        ta.from = 0f;
        ta.to = 1f;
        ta.PlayForward();

        // The fade-in takes 0.25 s. Fading out at 2.25 s for 0.15 s ends near 2.4 s, just before
        // the Destroy that DestroySelf queued for 2.5 s.
        yield return new WaitForSeconds(2.25f);
        ta.duration = 0.15f;
        ta.PlayReverse();
    }

    void DestroySelf()
    {
        mStart = false;
        mHeroTrans = null;
        Destroy(gameObject, 2.5f);
    }

    void OnDestroy()
    {
        mStart = false;
        mHeroTrans = null;
    }
}
