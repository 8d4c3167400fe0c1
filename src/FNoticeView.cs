/*
 * Two view holders whose references are all set in the Inspector and which declare no methods.
 * UI_Notice_Element_View holds one notice entry's labels, textures and play tween. UI_Notice_View
 * holds window buttons, a NoticeTemplate of that element type and a UITable, NoticeListSortor.
 */
using UnityEngine;


public class UI_Notice_Element_View : MonoBehaviour {

    public GameObject InfoParent;

    public UILabel Title;

    public UILabel Content;

    public UITexture ContentBG;

    public UITexture TitleBG;

    public UIPlayTween TweenController;
}

public class UI_Notice_View : MonoBehaviour {

    public GameObject ConfirmBtn;

    public GameObject ShowOnceBtn;

    public GameObject NoticeContentPanel;

    public GameObject CheckSprite;

    public UI_Notice_Element_View NoticeTemplate;

    public UITable NoticeListSortor;
}
