/*
 * Computes the same alarm time and allowed-hour check as the Android sender, but schedules and
 * cancels nothing; the constructor calls CancelNotification.
 */
using System;
using UnityEngine;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.UserModule;
using ElvaZoEngine.Pojo.Json;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.DataDesc.Serialize;

public class IOSLocalNotification : NativeNotification
{
    public IOSLocalNotification()
    {
        CancelNotification();
    }

    public override void SendNotification( Notification notification )
    {
        long sendTime = notification.AlarmTime - GameClient.ServerTime;
        // Unlike the Android sender, sendTime ends up as an absolute time here: ServerTime plus
        // the fixed offset when the alarm is past, otherwise AlarmTime itself.
        if( sendTime <= 0 )
        {
            sendTime = GameClient.ServerTime + 14400000L;
        }
        else
        {
            sendTime = notification.AlarmTime;
        }
        DateTime dateTime = TUtils.FormatTimeToDataTime(sendTime);
        
        string[] timeScope = ServerSetting.Instance.NotificationTime.Split('-');
        int noticeStartTime = 0;
        int noticeEndTime = 0;

        if( timeScope.Length > 1 )
        {
            int.TryParse(timeScope[0], out noticeStartTime);
            int.TryParse(timeScope[1], out noticeEndTime);
        }
        if (dateTime.Hour >= noticeStartTime && dateTime.Hour < noticeEndTime)
        {
        }
    }

    public override void CancelNotification()
    {
    }
}
