using System;

namespace WelbeDex.Classes.DataDesc
{
    /// <summary>
    /// The reminder that the vigor is full again. EndTime is the server time (ms) at which the
    /// vigor is back to its maximum (the player's ReceiveVigorTime); it is the alarm time.
    /// </summary>
    public class VigorNotification : Notification
    {
        public VigorNotification()
        {
            Type = NType.Vigor;
            Message = LTLocalization.Get(WelbeDex.Classes.Utils.LocalizeUtils.VigorNotification_QuanShuiYiMan);
        }

        public long EndTime
        {
            get { return AlarmTime; }
            set { AlarmTime = value; }
        }
    }
}
