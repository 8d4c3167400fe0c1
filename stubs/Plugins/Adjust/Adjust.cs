// Stand-in for the Adjust attribution SDK for Unity (com.adjust.sdk): Adjust and AdjustEvent.
// Nothing leaves the program: started, the SDK stands for one install with a device id of its own
// for this run; tracked events are only written to the log. There is no Google Play here, so the
// Google advertising id is reported as missing (null), as the SDK reports it without Play services.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.adjust.sdk
{
    public class Adjust : MonoBehaviour
    {
        static string sAdid;

        /// <summary>Starts the SDK: this install gets its device id.</summary>
        public void StartAdjust()
        {
            if (sAdid == null) sAdid = Guid.NewGuid().ToString("N");
        }

        /// <summary>The install's Adjust device id; null until the SDK has started.</summary>
        public static string getAdid()
        {
            return sAdid;
        }

        /// <summary>Hands the device's Google advertising id to the callback: null, as there is no Google Play here.</summary>
        public static void getGoogleAdId(Action<string> onDeviceIdsRead)
        {
            if (onDeviceIdsRead != null) onDeviceIdsRead(null);
        }

        /// <summary>Takes an event to report; it is only logged.</summary>
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null) return;
            Debug.Log("Adjust: event " + adjustEvent.eventToken + (sAdid == null ? " (SDK not started)" : string.Empty) + adjustEvent.DescribeParameters());
        }
    }

    /// <summary>An event to report, with its callback parameters.</summary>
    public class AdjustEvent
    {
        internal string eventToken;
        Dictionary<string, string> mCallbackParameters = new Dictionary<string, string>();

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void addCallbackParameter(string key, string value)
        {
            mCallbackParameters[key] = value;
        }

        internal string DescribeParameters()
        {
            if (mCallbackParameters.Count == 0) return string.Empty;
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> p in mCallbackParameters) parts.Add(p.Key + "=" + p.Value);
            return " " + string.Join(" ", parts);
        }
    }
}
