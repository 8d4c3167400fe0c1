/*
 * Fills one row of the building queue with index, icon, name, a progress bar and the time left,
 * and wires the check button to the given delegate. The button object's name is set to a category
 * string chosen from the building type. Update keeps the progress and time text current from
 * server time until the bar reaches 1. SetValue must run first, because Update does nothing while
 * the view is unset.
 */
using UnityEngine;

public class UI_BuildingQueue_Logic : MonoBehaviour
{
    private UI_BuildingQueue_View mView;
    private long mStartBuildTime;
    private long mTotalBuildTime;

    public UI_BuildingQueue_Logic()
    {
    }

    public void SetValue(int index, string icon, string name, WelbeDex.Classes.DataDesc.Serialize.Building.Type type,long[] buildTimeInfo, UIEventListener.VoidDelegate checkDelegate)
    {
        this.mView = this.gameObject.GetComponent<UI_BuildingQueue_View>();
        if ((UnityEngine.Object) this.mView == (UnityEngine.Object) null)
            return;
        this.mView.Index.text = index.ToString() + string.Empty;
        this.mView.BuildingIcon.spriteName =icon;
        this.mView.BuildingName.text = name;
        // buildTimeInfo needs at least two entries: [0] is the start time and [1] the total build
        // duration.
        this.mStartBuildTime =buildTimeInfo[0];
        this.mTotalBuildTime =buildTimeInfo[1];
        // Progress is elapsed over total; for example start 1000, total 600 and server time 1300
        // give 300 / 600 = 0.5.
        this.mView.ProcessSlider.value =(float) (GameClient.ServerTime -this.mStartBuildTime) / (float)this.mTotalBuildTime;
        // The end time passed is start plus total, 1600 in that example, so the text shows what
        // remains from the current server time.
        this.mView.BuildTimeInfo.text = GUIBridge.ConvertToTimeString(this.mStartBuildTime + this.mTotalBuildTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
        UIEventListener.Get(this.mView.CheckInfoBtn).onClick =  checkDelegate;
        // Types not listed in the switch keep this default name.
        string str = "World";
        switch (type)
        {
            case (WelbeDex.Classes.DataDesc.Serialize.Building.Type) 0:
                str = "World";
                break;
            case (WelbeDex.Classes.DataDesc.Serialize.Building.Type) 4:
                str = "Kitchen";
                break;
            case (WelbeDex.Classes.DataDesc.Serialize.Building.Type) 1:
                str = "Barracks";
                break;
            case (WelbeDex.Classes.DataDesc.Serialize.Building.Type) 2:
                str = "Vigor";
                break;
            case (WelbeDex.Classes.DataDesc.Serialize.Building.Type) 5:
                str = "Dungeons";
                break;
            case (WelbeDex.Classes.DataDesc.Serialize.Building.Type) 3:
                str = "Gold";
                break;
        }
        this.mView.CheckInfoBtn.name = str;
    }

    public void Update()
    {
        // Once the bar reaches 1 the row stops refreshing, so the progress and time text stay as
        // last set.
        if (!((UnityEngine.Object) this.mView != (UnityEngine.Object) null) || !((UnityEngine.Object) this.mView.ProcessSlider != (UnityEngine.Object) null) || this.mView.ProcessSlider.value >= 1.0)
            return;
        this.mView.ProcessSlider.value =(float) (GameClient.ServerTime -this.mStartBuildTime) / (float)this.mTotalBuildTime;
        this.mView.BuildTimeInfo.text = GUIBridge.ConvertToTimeString(this.mStartBuildTime + this.mTotalBuildTime, GameClient.ServerTime, false, GUIBridge.TimeFormat.HHMMSS);
    }
}
