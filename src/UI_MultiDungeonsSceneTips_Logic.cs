/*
 * Toggles between the seek start and seek end panels, showing exactly one of them, and destroys
 * its own object on close, optionally after a delay in seconds.
 */
using UnityEngine;

public class UI_MultiDungeonsSceneTips_Logic : MonoBehaviour
{
    UI_MultiDungeonsSceneTips_View mView;

    public void Awake()
    {
        mView = GetComponent<UI_MultiDungeonsSceneTips_View>();
    }

    /// <summary>
    /// 显示寻宝开始界面
    /// </summary>
    public void ShowSeekStartUI()
    {
        mView.mSeekStart.SetActive(true);
        mView.mSeekEnd.SetActive(false);
    }

    /// <summary>
    /// 显示寻宝结束界面
    /// </summary>
    public void ShowSeekEndUI()
    {
        mView.mSeekStart.SetActive(false);
        mView.mSeekEnd.SetActive(true);
    }

    public void ClosedUI(float delay = 0)
    {
        Destroy(gameObject, delay);
    }
}
