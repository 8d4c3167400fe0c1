/*
 * Holds NGUI widget references for one activity entry, from title and time to content text and
 * background.
 */
using UnityEngine;

public class UI_ActivitiesElement_View : MonoBehaviour
{
    public UILabel Title;
    public UITexture TitleBg;
    public UITexture TitleTextue;
    public UILabel Time;
    public GameObject btn;
    public UILabel ContentLabel;
    public UITexture BgTexture;

}
