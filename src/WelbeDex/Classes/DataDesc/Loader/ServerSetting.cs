using System;
using System.IO;
using LitJson;

/// <summary>
/// Where the client finds its servers, read from Data/ServerSetting.json (keys named as the
/// members). The game server stand-in reads the same file through this class.
/// </summary>
public class ServerSetting
{
    private static ServerSetting mInstance;

    public static ServerSetting Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new ServerSetting();
                if (File.Exists(FilePath))
                {
                    ConfigDatabase.Fill(JsonMapper.ToObject(File.ReadAllText(FilePath)), mInstance);
                }
                else
                {
                    LogListener.LogError("ServerSetting: no settings at " + FilePath);
                }
            }
            return mInstance;
        }
    }

    public static string FilePath
    {
        get { return Path.Combine(AppContext.BaseDirectory, "Data", "ServerSetting.json"); }
    }

    /// <summary>Host of the gate server the game connects to.</summary>
    public string GateServHost;
    /// <summary>TCP port of the gate server.</summary>
    public int GateServPort;
    /// <summary>Address of the notice board.</summary>
    public string NoticeURL;
    /// <summary>Address of the news page.</summary>
    public string NewsInfo;
    /// <summary>Address of the patch source's version manifest (ElvaZoEngine.Base.PatchManifest,
    /// read by the launcher before the local data); empty: no update check.</summary>
    public string PatchURL;
    /// <summary>Store id of the app.</summary>
    public string AppID;
    /// <summary>Store page of the app.</summary>
    public string AppStoreUrl;
    /// <summary>Download page used when the store page is not set.</summary>
    public string AppDownloadRedirect;
    /// <summary>0 while the server runs; otherwise the localization id of the message shown.</summary>
    public int ServStatus;
    /// <summary>Hours in which local notifications may fire, "from-to" (e.g. "9-22").</summary>
    public string NotificationTime;
}
