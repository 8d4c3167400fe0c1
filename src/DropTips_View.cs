/*
 * Exposes one inspector-assigned label for other scripts to fill.
 */
using UnityEngine;

public class DropTips_View : MonoBehaviour
{
    public UILabel DropTips;
}
