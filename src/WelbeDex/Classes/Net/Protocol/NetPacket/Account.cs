using WelbeDex.Classes.Net.Const;

namespace WelbeDex.Classes.Net.Protocol.NetPacket
{
    /// <summary>
    /// First message of a connection: the player's idx and token. The reply says whether the
    /// token is still valid and carries the token to keep.
    /// </summary>
    public class VerifyToken : SendPacket
    {
        public int PlayerIdx;
        public string Token;

        public bool S_Verify;

        public VerifyToken() : base(ProtocolCategory.Web, (short)EventWeb.VERIFY_TOKEN) { }
    }

    /// <summary>
    /// Asks whether a platform account has agreed to the legal treaty (false on its first login).
    /// </summary>
    public class VerifyAccount : SendPacket
    {
        public string ThirdUname;

        public bool S_VerifyAccount;

        public VerifyAccount() : base(ProtocolCategory.Web, (short)EventWeb.VERIFY_ACCOUNT) { }
    }

    /// <summary>
    /// Platform sign-in with the SDK account and the device's details. The reply carries the
    /// session token and whether the account was created now; the player's state follows as
    /// snapshot pushes.
    /// </summary>
    public class LoginPlatform : SendPacket
    {
        public int ThirdIdx;
        public string ThirdUname;
        public string Platform;
        public string OsVersion;
        public string Uidfv;
        public string Idfa;
        public string DeviceId;
        public string Channel;
        public string MacAddress;
        public string Telephone;

        public string S_Token;
        public bool S_IsNew;

        public LoginPlatform() : base(ProtocolCategory.Web, (short)EventWeb.LOGIN) { }
    }

    /// <summary>
    /// Platform sign-out.
    /// </summary>
    public class Logout : SendPacket
    {
        public Logout() : base(ProtocolCategory.Web, (short)EventWeb.LOGOUT) { }
    }

    /// <summary>
    /// Account sign-in with user name and password.
    /// </summary>
    public class Login : SendPacket
    {
        public string Username;
        public string Password;
        public string Ip;

        public string S_Token;

        public Login() : base(ProtocolCategory.Login, 4) { }
    }

    /// <summary>
    /// Creates an account with user name and password.
    /// </summary>
    public class RegistUser : SendPacket
    {
        public string Username;
        public string Password;
        public string Channel;
        public int Type;

        public RegistUser() : base(ProtocolCategory.Login, 7) { }
    }

    /// <summary>
    /// Binds the platform token to the player (account transfer code).
    /// </summary>
    public class SetToken : SendPacket
    {
        public string Token;
        public string Uname;
        public string ThirdIdx;

        public SetToken() : base(ProtocolCategory.INFO, 142) { }
    }

    /// <summary>
    /// Moves the platform account onto another player with that player's transfer token.
    /// </summary>
    public class ChangAccount : SendPacket
    {
        public string Token;
        public int PlayerIdx;
        public int ThirdIdx;
        public string Uname;

        public ChangAccount() : base(ProtocolCategory.INFO, 143) { }
    }

    /// <summary>
    /// Server clock in Unix milliseconds; pushed by the server and the answer to a ping.
    /// </summary>
    public class SnapshotTime : SendPacket
    {
        public long ServerTime;

        public SnapshotTime() : base(ProtocolCategory.System, NetProtocol.C_S.SnapshotTime) { }
    }

    /// <summary>
    /// A system notice for the roll ticker.
    /// </summary>
    public class Notices : SendPacket
    {
        public string Content;

        public Notices() : base(ProtocolCategory.Chat, (short)EventChat.SYSTEM_MSG) { }
    }

    /// <summary>
    /// The news list changed: the client reads it again from ServerSetting.NewsInfo (no payload).
    /// </summary>
    public class UpdateNews : SendPacket
    {
        public UpdateNews() : base(ProtocolCategory.Account, 8) { }
    }

    /// <summary>
    /// Asks the player to rate the app, at the next chance the client takes (no payload).
    /// </summary>
    public class EvaluateApp : SendPacket
    {
        public EvaluateApp() : base(ProtocolCategory.Operation, NetProtocol.C_S.EvaluateApp) { }
    }

    /// <summary>
    /// Deletes the player; the reply ends the session.
    /// </summary>
    public class Rebirth : SendPacket
    {
        public Rebirth() : base(ProtocolCategory.GameScene, 8) { }
    }

    /// <summary>
    /// A click or setting change for the server's log.
    /// </summary>
    public class LogRecord : SendPacket
    {
        public string Name;
        public string Value;

        public LogRecord() : base(ProtocolCategory.App, 0x0048) { }
    }

    /// <summary>
    /// Creates a purchase order for a recharge entry; the reply names the order's recharge idx.
    /// </summary>
    public class CreatePayOrder : SendPacket
    {
        public int Channel;
        public int Idx;

        public int S_Channel;
        public int S_OrderIdx;

        public CreatePayOrder() : base(ProtocolCategory.ST_CityApp, 140) { }
    }

    /// <summary>
    /// Hands a store receipt to the server for checking.
    /// </summary>
    public class VerifyPayOrder : SendPacket
    {
        public string ProductID;
        public string TransactionID;
        public string Store;
        public string Receipt;

        public bool S_IsShowTips;

        public VerifyPayOrder() : base(ProtocolCategory.ST_CityApp, 141) { }
    }
}
