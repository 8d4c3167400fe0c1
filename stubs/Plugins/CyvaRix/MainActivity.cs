// Stand-in for the platform's native Android SDK that SDKBridge reaches through Unity's Java
// bridge (the Java class com.cyvarix.japansdk.MainActivity, with the listener proxy
// com.cyvarix.japansdk.EnventCallBack): sign-in with the device's platform account, transfer codes
// that move a game player onto another platform account, copying to the clipboard and the app's
// restart. Nothing leaves the machine: the device's account (a guest account made on the first
// sign-in) is kept in a file under Application.persistentDataPath; of the platform's own records,
// the transfer codes issued are kept in a file of the machine's temp folder, shared by every device
// (Player) on it as the platform's server would be, and the game player each account plays (as the
// BI sign-in report tells it) in memory for the program's run. The SDK answers as the Java one does: init,
// login and logout through the listener proxy, the codes through UnitySendMessage to the
// "ElmeroSDK" object.
using System;
using System.Collections.Generic;
using System.IO;
using com.unity3d.player;
using UnityEngine;

namespace com.cyvarix.japansdk
{
    public class MainActivity
    {
        /// <summary>The object that receives the SDK's messages (the SDK build's scene holds it).</summary>
        const string Receiver = "ElmeroSDK";

        /// <summary>File under persistentDataPath holding the device's account: "uid|uname".</summary>
        const string AccountFile = "CyvaRixAccount";

        /// <summary>The platform's records: the game player each account plays, and the file of
        /// the transfer codes not yet used, a line "code|player" each.</summary>
        static readonly Dictionary<int, int> sRoles = new Dictionary<int, int>();
        static readonly string sCodesFile = Path.Combine(Path.GetTempPath(), "CyvaRixTransferCodes");

        /// <summary>The signed-in account (0 and null when none is).</summary>
        static int sUid;
        static string sUname;

        AndroidJavaProxy mListener;

        public void init(AndroidJavaObject activity, AndroidJavaProxy listener)
        {
            mListener = listener;
            mListener.Invoke("InitCallBack", new object[] { true });
        }

        public void login()
        {
            SignIn();
            mListener.Invoke("LogCallBack", new object[] { "login " + sUname });
            mListener.Invoke("LoginCallBack", new object[] { true });
        }

        /// <summary>Signs the account out; without one signed in there is nothing to do (false).</summary>
        public void logout()
        {
            bool signedIn = sUid != 0;
            sUid = 0;
            sUname = null;
            mListener.Invoke("LogoutCallBack", new object[] { signedIn });
        }

        public string GetUid()
        {
            return sUid == 0 ? null : sUid.ToString();
        }

        public string GetUname()
        {
            return sUname;
        }

        /// <summary>Issues a transfer code for the signed-in account's player: "code|uname|uid".</summary>
        public void GetToken()
        {
            string code = Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
            int role;
            sRoles.TryGetValue(sUid, out role);
            File.AppendAllText(sCodesFile, code + "|" + role + "\n");
            UnityPlayer.UnitySendMessage(Receiver, "GetTokenCallBack", code + "|" + sUname + "|" + sUid);
        }

        /// <summary>A transfer code entered: the device's account signs in and takes the code's
        /// player, "code|player|uid"; a code the platform did not issue (or one used) is refused.</summary>
        public void SetToken(string code)
        {
            List<string> codes = new List<string>(File.Exists(sCodesFile) ? File.ReadAllLines(sCodesFile) : new string[0]);
            string issued = codes.Find(line => line.StartsWith(code + "|"));
            if (issued == null)
            {
                UnityPlayer.UnitySendMessage(Receiver, "SetTokenCallBack", "unknown transfer code");
                return;
            }
            codes.Remove(issued);
            File.WriteAllLines(sCodesFile, codes);
            int role = int.Parse(issued.Substring(code.Length + 1));
            SignIn();
            sRoles[sUid] = role;
            UnityPlayer.UnitySendMessage(Receiver, "SetTokenCallBack", code + "|" + role + "|" + sUid);
        }

        /// <summary>The process starts again: the signed-in session ends with it.</summary>
        public void RestartApp()
        {
            sUid = 0;
            sUname = null;
            EngineHost.Restart();
        }

        public void CopyTextToClipboard(string text)
        {
            TextEditor editor = new TextEditor();
            editor.text = text;
            editor.SelectAll();
            editor.Copy();
        }

        /// <summary>The BI sign-in report: the signed-in account plays that game player.</summary>
        internal static void PlaysRole(int role)
        {
            if (sUid != 0) sRoles[sUid] = role;
        }

        /// <summary>Signs in the device's account, made as a guest account on the first sign-in.</summary>
        static void SignIn()
        {
            string path = Path.Combine(Application.persistentDataPath, AccountFile);
            if (!File.Exists(path))
            {
                int uid = new System.Random().Next(100000, int.MaxValue);
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(path, uid + "|guest" + uid);
            }
            string[] account = File.ReadAllText(path).Split('|');
            sUid = int.Parse(account[0]);
            sUname = account[1];
        }
    }
}
