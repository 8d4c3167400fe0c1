/*
 * Holds the mail window's references: list and detail panels, arrows, the two UI_WrapPage fields
 * DetileWrap and MailWrap, page and detail arrays, a count label and a Blur transform.
 */
using UnityEngine;


public class UI_Mail_View : MonoBehaviour {

    public GameObject AnimPart;

    public GameObject MailDetailPanel;

    public GameObject MailListPanel;

    public GameObject LeftArrows;

    public GameObject RightArrows;

    public UI_Mail_Detail[] Details;

    public Transform[] Pages;

    public GameObject mTemple;

    public UILabel mTotalMail;

    public UILabel[] PageNum;

    public GameObject NoMail;

    public GameObject BackBtn;

    public GameObject Bag;

    public UI_WrapPage DetileWrap;

    public UI_WrapPage MailWrap;

    public GameObject ReceiveAllMailListener;

    public Transform Blur;
}
