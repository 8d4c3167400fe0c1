/*
 * Holds two mirrored sets of references for the pre-match screen, Top and Bottom. Each side has a
 * tag, a stage, a name, and per-hero arrays of names, icons, levels, types and star rows. The
 * arrays are independent of each other, so their lengths must match in the Inspector.
 */
using UnityEngine;

public class UI_PVPReady_View : MonoBehaviour {

    public UILabel TopTag;
    public UILabel TopStage;
    public UILabel TopName;

    public UILabel[] TopHeroName;
    public UITexture[] TopHeroIcon;
    public UILabel[] TopHeroLv; 
    public UISprite[] TopHeroType;
    public Transform[] TopHeroStars;

    public UILabel BottomTag;
    public UILabel BottomStage;
    public UILabel BottomName;

    public UILabel[] BottomHeroName;
    public UITexture[] BottomHeroIcon;
    public UILabel[] BottomHeroLv;
    public UISprite[] BottomHeroType;
    public Transform[] BottomHeroStars;

}
