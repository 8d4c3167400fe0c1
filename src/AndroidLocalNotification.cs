/*
 * Schedules and cancels Android local notifications by calling static methods on a Java helper
 * class through Unity's AndroidJavaClass. The override turns a Notification's absolute alarm time
 * into a delay from server time and replaces a delay that has already run out with a fixed one. It
 * schedules only when the resulting hour falls inside the window read from
 * ServerSetting.NotificationTime. The overload flattens the sound, vibrate and lights flags and
 * the colour into primitive values for the Java call.
 */
using System;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.UserModule;
using ElvaZoEngine.Pojo.Json;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.DataDesc.Serialize;

public class AndroidLocalNotification : NativeNotification
{
    private static string mFullClassName = "com.LanmeNex.nativehelper.UnityNotificationManager";
    private static string mMainActivityClassName = "com.unity3d.player.UnityPlayerActivity";

    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle
    };

    public AndroidLocalNotification()
    {
    }

    public  override  void SendNotification( Notification notification )
    {

        long sendTime = notification.AlarmTime - GameClient.ServerTime;
        if (sendTime <= 0)
        {
            // When the alarm time is now or already past, a fixed delay of 14400000 is used
            // instead, in the same units as ServerTime.
            sendTime = 14400000L;
        }
        DateTime dateTime = TUtils.FormatTimeToDataTime(sendTime + GameClient.ServerTime);
        // NotificationTime is read as "start-end" hours: "8-22" gives 8 and 22, so hours 8 through
        // 21 pass and 22 does not. With fewer than two parts, or parts that fail to parse, the
        // bounds stay 0 and nothing is sent.
        string[] timeScope = ServerSetting.Instance.NotificationTime.Split('-');
        int noticeStartTime = 0;
        int noticeEndTime = 0;

        if (timeScope.Length > 1)
        {
            int.TryParse(timeScope[0], out noticeStartTime);
            int.TryParse(timeScope[1], out noticeEndTime);
        }
        if (dateTime.Hour >= noticeStartTime && dateTime.Hour < noticeEndTime)
        {
            SendNotification((int)notification.Type, sendTime, notification.Message, Color.white, true, true, true, "", NotificationExecuteMode.Inexact);
        }
    }

    public void SendNotification( int id, long delay, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", NotificationExecuteMode executeMode = NotificationExecuteMode.Inexact )
    {
        AndroidJavaClass mClass = new AndroidJavaClass(mFullClassName);

        if (mClass != null)
        {
            string appName = Application.productName;
            // The message goes in twice. Flags become 1 or 0, and the colour is packed as r*65536
            // + g*256 + b, so white (255,255,255) becomes 16777215.
            mClass.CallStatic("SetNotification", id, delay, appName, message, message, sound ? 1 : 0, vibrate ? 1 : 0, lights ? 1 : 0, bigIcon, "notify_icon_small", bgColor.r * 256 * 256 + bgColor.g * 256 + bgColor.b, (int)executeMode);
        }
        else
        {
            LogListener.LogError("初始化推送class失败！！！！");
        }
    }

    public  override  void CancelNotification()
    {
        AndroidJavaClass mClass = new AndroidJavaClass(mFullClassName);

        if (mClass != null)
        {
            mClass.CallStatic("CancelAll");
            // After CancelAll, each id from 0 to 7 is also cancelled one by one, matching ids that
            // come from casting Notification.Type.
            for (Notification.NType i = 0; (int)i <= 7; i++)
            {
                mClass.CallStatic("CancelNotification", (int)i); 
            }
        }
    }
}
