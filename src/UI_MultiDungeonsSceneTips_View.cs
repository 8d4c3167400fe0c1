/*
 * Holds two GameObject references, mSeekStart and mSeekEnd, and nothing else.
 */
using UnityEngine;

public class UI_MultiDungeonsSceneTips_View : MonoBehaviour
{
    public GameObject mSeekStart ;

    public GameObject mSeekEnd ;
}
