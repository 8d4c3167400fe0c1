/*
 * Holds references to a mission entry's labels, lock object and chapter for other code to fill;
 * its Start and Update do nothing.
 */
using UnityEngine;
using WelbeDex.Classes.DataDesc.Serialize;

/// <summary>
/// 任务详情
/// </summary>
public class UI_Mission_Element : MonoBehaviour
{
    public UILabel MissonName;
    public UILabel MissonLevlel;
    public UILabel MissonDsc;
    public UILabel LimitChapter;
    public UILabel LimitLevel;
    public GameObject LockObj;
    [HideInInspector]
    public Chapters chapter;

    void Start()
    {

    }
    void Update()
    {

    }
}
