/*
 * Holds the references for one VIP rights row, which UI_VIP_PageElement.SetVip fills; its methods
 * are empty.
 */
using UnityEngine;

public class UI_VIP_VipElement : MonoBehaviour
{

    public UILabel DscLabel;
    public UILabel CountLabel;
    public Transform Add;
    public UISprite AddTime;
    public Transform NewRight;
    void Start()
    {

    }
    void Update()
    {
    }
    void OnGetChildrenMessage(GameObject obj)
    {

    }
}
