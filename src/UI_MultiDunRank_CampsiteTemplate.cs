/*
 * Fills one campsite ranking row: the icon texture loads asynchronously from the chapter bundle
 * while the name and three number labels are set at once, and a marker shows whether this is the
 * player's own campsite.
 */
using UnityEngine;

public class UI_MultiDunRank_CampsiteTemplate : MonoBehaviour
{
    public UITexture CampsiteIcon;
    public UILabel CampsiteName;
    public UILabel CampsiteLevel;
    public GameObject PlayerInsideIdentifie;
    public UILabel BossPower;
    public UILabel UpScore;
    public UILabel DownScore;

    public void Init(string campsiteName, string campsiteIcon, int campsiteLevel, int bossPower, int upScore, int downScore, bool isCurCampsite)
    {
        // The callback assigns only a non-null texture, so a failed load keeps whatever the
        // UITexture showed before.
        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Chapter, campsiteIcon, tex =>
        {
            if (tex != null)
            {
                CampsiteIcon.mainTexture = tex;
            }
        });
        CampsiteName.text = campsiteName;

        CampsiteLevel.text = campsiteLevel.ToString();
        BossPower.text = bossPower.ToString();
        UpScore.text = upScore.ToString();
        DownScore.text = downScore.ToString();

        PlayerInsideIdentifie.SetActive(isCurCampsite);
    }
}
