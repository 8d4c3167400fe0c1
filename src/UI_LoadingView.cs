using UnityEngine;
using WelbeDex.Classes;
using WelbeDex;

public class UI_LoadingView : BaseUIView
{

    private bool Beshowloading;
    private float Loopnum ;
    private float Pecentnum ;

    public UISprite LoadingBar;
    public UISlider Slider;
    public UILabel LoadingPercent;


    protected override void Update()
    {
        // Frame index advances 6 times a second from Loopnum. Eight cycles the loop back by
        // resetting Loopnum; a long frame that passes 8 is held at 8, so the loop still resets.
        // Key 0 leaves the sprite unchanged.
        UpdateLoading(Mathf.Min(8, (int)((Time.time - Loopnum) * 6)));
    }

    public void OpenUI()
    {
        base.OpenUI();
    }
    /// <summary>
    /// 8 帧
    /// </summary>
    void UpdateLoading(int key)
    {
        switch (key)
        {
            case 1:
                LoadingBar.spriteName = "loading01";
                break;
            case 2:
                LoadingBar.spriteName = "loading02";
                break;
            case 3:
                LoadingBar.spriteName = "loading03";
                break;
            case 4:
                LoadingBar.spriteName = "loading04";
                break;
            case 5:
                LoadingBar.spriteName = "loading05";
                break;
            case 6:
                LoadingBar.spriteName = "loading06";
                break;
            case 7:
                LoadingBar.spriteName = "loading07";
                break;
            case 8:
                LoadingBar.spriteName = "loading08";
                Loopnum = Time.time;
                break;
        }
        // Pecentnum is never assigned here, so it stays 0 and this branch only runs if something
        // else sets it.
        if(Pecentnum > 99f)
        {
            LoadingBar.gameObject.SetActive(false);
            Beshowloading = false;
        }
    }

    /// <summary>
    /// Also restarts the frame timer so the animation starts from the beginning each time it is
    /// shown.
    /// </summary>
    public void ShowLoading(bool bo)
    {
        Beshowloading = bo;
        LoadingBar.gameObject.SetActive(bo);
        Loopnum = Time.time;
    }
}
