/*
 * Fills a boss card with a localized title and the boss hero's name, class icon and quality stars,
 * then loads its portrait asynchronously.
 */
using UnityEngine;


using WelbeDex.Classes.DataDesc.Serialize;

public class UI_BossLevel_Element : MonoBehaviour 
{
    public UILabel Title;
    public UILabel HeroName;
    public UITexture HeroIcon;
    public Transform StarParent;
    public UISprite HeroType;

    public void SetBoss(int bossIdx)
    {
        Hero hero = Hero.HeroFetcher.GetHeroCopy(bossIdx);
        // Nothing is filled unless the hero exists and Title is assigned; otherwise the error is
        // logged.
        if (hero != null && Title != null)
        {
            Title.text = LTLocalization.Get(920990008);
            HeroName.text = hero.Name;
            HeroType.spriteName = GUIBridge.GetHeroProfIcon(hero.Type);
            for (int i = 0; i < StarParent.childCount; i++)
            {
                // Star i is shown when i is at most the quality, so quality 2 lights the first
                // three stars.
                StarParent.GetChild(i).gameObject.SetActive((i <= (int)hero.SpriteQuality));
            }
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, hero.Icon, (Texture tex) =>
            {
                // The texture arrives later, so the field is checked again inside the callback.
                if (HeroIcon != null)
                {
                    HeroIcon.mainTexture = tex;
                }
            });
        }

        else 
        {
            LogListener.LogError("hero为空 或 view为赋值bossIdx = " + bossIdx);
        }
    }
   
}
