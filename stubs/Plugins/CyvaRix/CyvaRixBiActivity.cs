// Stand-in for the platform's analytics SDK that SDKBridge reaches through Unity's Java bridge
// (the Java class com.cyvarix.zdxbi.CyvaRixBiActivity): the events the game reports are written to
// the log (the bridge keeps the calls too: EngineHost.NativeCalls); nothing leaves the program.
// The sign-in report ("Login") tells the platform which game player the signed-in account plays.
// The device's attributes are this machine's.
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace com.cyvarix.zdxbi
{
    public class CyvaRixBiActivity
    {
        public void Init(AndroidJavaProxy listener, AndroidJavaObject activity, bool isDebug)
        {
            Debug.Log("CyvaRix BI: started" + (isDebug ? " (debug)" : string.Empty));
        }

        public void sendBiEvent(string action, string json)
        {
            Debug.Log("CyvaRix BI: " + action + " " + json);
            Match role = Regex.Match(json, "\"role_id\":\"(\\d+)\"");
            if (action == "Login" && role.Success) com.cyvarix.japansdk.MainActivity.PlaysRole(int.Parse(role.Groups[1].Value));
        }

        /// <summary>The device's attributes, printed as a Java map.</summary>
        public string GetAttribute()
        {
            return "{appversion=" + Application.version + ", sysversion=" + Environment.OSVersion.Version + ", platform=" + Application.platform + "}";
        }

        public void onPauseBi()
        {
            Debug.Log("CyvaRix BI: session paused");
        }

        public void onResumeBi()
        {
            Debug.Log("CyvaRix BI: session resumed");
        }
    }
}
