/*
 * Abstract base for platform notification senders with a lazily created shared instance; the
 * getter only ever creates the Android implementation.
 */
using UnityEngine;
using ElvaZoEngine.Utils;
using WelbeDex.Classes.UserModule;
using WelbeDex.Classes.DataDesc;
using WelbeDex.Classes.DataDesc.Serialize;

public abstract class  NativeNotification
{
    static NativeNotification mInstance;

    public static NativeNotification Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new AndroidLocalNotification();
            }

            return mInstance;
        }
    }

    public  abstract void SendNotification( Notification notification);
    public  abstract void CancelNotification();

}
