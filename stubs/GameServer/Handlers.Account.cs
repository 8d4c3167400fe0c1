// Stand-in for the game server's sign-in and system requests (see Program.cs).
using System;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol.HandleMessage;
using WelbeDex.Classes.Utils;
using NetPacket = WelbeDex.Classes.Net.Protocol.NetPacket;

namespace GameServer
{
    /// <summary>
    /// The request handlers: one static method per request packet class, taking the session and
    /// the decoded request. A handler fills the request's reply fields (the request is then the
    /// reply) or returns another packet to answer with, queues pushes on the session, and throws
    /// a Refusal to turn the request down.
    /// </summary>
    public static partial class Handlers
    {
        /// <summary>
        /// Checks the token the client holds. A valid one signs the connection in and pushes the
        /// player's state (a new connection knows nothing yet).
        /// </summary>
        static void VerifyToken(Session s, NetPacket.VerifyToken p)
        {
            PlayerState st = s.Store.ByIdx(p.PlayerIdx);
            p.S_Verify = st != null && !string.IsNullOrEmpty(st.Token) && p.Token == st.Token;
            p.Token = p.S_Verify ? st.Token : string.Empty;
            if (p.S_Verify && (!s.SignedIn || s.State != st))
            {
                // The same token is the same device coming back: its old connection is let go.
                s.SignIn(st);
                st.PushAll(s);
            }
        }

        /// <summary>A platform account has agreed to the legal treaty once it has signed in here.</summary>
        static void VerifyAccount(Session s, NetPacket.VerifyAccount p)
        {
            PlayerState st = s.Store.ByThird(0, p.ThirdUname);
            p.S_VerifyAccount = st != null && st.Agreed;
        }

        /// <summary>
        /// Platform sign-in (after the treaty was agreed): an account not seen before starts a new
        /// player. The player's state goes out before the reply, which carries a new session token;
        /// a connection the player was signed in on before is kicked.
        /// </summary>
        static void LoginPlatform(Session s, NetPacket.LoginPlatform p)
        {
            PlayerState st = s.Lock(s.Store.ByThird(p.ThirdIdx, p.ThirdUname));
            p.S_IsNew = st == null;
            if (p.S_IsNew)
            {
                st = s.Lock(s.Store.Add());
                st.NewPlayer();
                st.Account = null;
                st.Password = null;
            }
            st.ThirdIdx = p.ThirdIdx;
            st.ThirdUname = p.ThirdUname;
            st.Agreed = true;
            st.Token = Guid.NewGuid().ToString("N");
            p.S_Token = st.Token;
            s.SignIn(st, true);
            st.PushAll(s);
        }

        static void Logout(Session s, NetPacket.Logout p)
        {
            s.SignIn(null);
        }

        /// <summary>Creates the account with a new player (an account whose player was deleted starts over).</summary>
        static void RegistUser(Session s, NetPacket.RegistUser p)
        {
            if (string.IsNullOrEmpty(p.Username) || string.IsNullOrEmpty(p.Password))
            {
                throw PlayerState.Refuse("empty user name or password");
            }
            PlayerState st = s.Store.ByAccount(p.Username);
            if (st != null && st.Player != null)
            {
                throw new Refusal(LocalizeUtils.LoginUI_Warning_ChongFuDengLu, "user " + p.Username + " exists");
            }
            st = s.Lock(st ?? s.Store.Add());
            st.NewPlayer();
            st.Account = p.Username;
            st.Password = p.Password;
            st.ThirdIdx = 0;
            st.ThirdUname = null;
            st.Token = null;
        }

        /// <summary>
        /// User-name sign-in. The player's state goes out before the reply (with a new session
        /// token); after it the server confirms the token as VerifyToken does, which is what moves
        /// a client without the platform SDK on into the game. A connection the player was signed
        /// in on before is kicked. An account that the start arguments made a GM (--gm) signs in
        /// with GM level 1.
        /// </summary>
        static void Login(Session s, NetPacket.Login p)
        {
            PlayerState st = s.Store.ByAccount(p.Username);
            if (st == null || st.Player == null)
            {
                throw new Refusal(LocalizeUtils.LoginUI_Warning_YongHuBuCunZai, "no user " + p.Username);
            }
            if (st.Password != p.Password)
            {
                throw new Refusal(LocalizeUtils.LoginUI_Warning_MiMaCuoWu, "wrong password for " + p.Username);
            }
            if (Program.GmAccounts.Contains(p.Username))
            {
                st.Player.GMLevel = 1;
            }
            st.Token = Guid.NewGuid().ToString("N");
            p.S_Token = st.Token;
            s.SignIn(st, true);
            st.PushAll(s);
            s.PushAfter(new NetPacket.VerifyToken { PlayerIdx = st.Player.Idx, Token = st.Token, S_Verify = true });
        }

        /// <summary>Keeps the transfer code the player was given for moving the account.</summary>
        static void SetToken(Session s, NetPacket.SetToken p)
        {
            s.State.TransferToken = p.Token;
        }

        /// <summary>Moves the platform account onto the player whose transfer code it shows.</summary>
        static void ChangAccount(Session s, NetPacket.ChangAccount p)
        {
            PlayerState st = s.Lock(s.Store.ByIdx(p.PlayerIdx));
            if (st == null || string.IsNullOrEmpty(st.TransferToken) || p.Token != st.TransferToken)
            {
                throw PlayerState.Refuse("transfer code does not match");
            }
            foreach (PlayerState other in s.Store.Players)
            {
                if (other != st && other.ThirdIdx == p.ThirdIdx)
                {
                    s.Lock(other).ThirdIdx = 0;
                    other.ThirdUname = null;
                }
            }
            st.ThirdIdx = p.ThirdIdx;
            st.ThirdUname = p.Uname;
            st.TransferToken = null;
        }

        /// <summary>A ping is answered with the clock.</summary>
        static void SnapshotTime(Session s, NetPacket.SnapshotTime p)
        {
            p.ServerTime = PlayerState.Now;
        }

        /// <summary>Deletes the player; the client then leaves the game.</summary>
        static void Rebirth(Session s, NetPacket.Rebirth p)
        {
            s.State.Player = null;
            s.State.Token = null;
            s.SignIn(null);
        }

        static void LogRecord(Session s, NetPacket.LogRecord p)
        {
            string line = PlayerState.Now + " " + p.Name + " " + p.Value;
            if (s.SignedIn)
            {
                s.State.Log.Add(line);
            }
            Console.WriteLine("GameServer: log " + line);
        }

        /// <summary>Opens an order for a recharge entry.</summary>
        static void CreatePayOrder(Session s, NetPacket.CreatePayOrder p)
        {
            if (Recharge.RechargeFether.GetRechargeCopy(p.Idx) == null)
            {
                throw PlayerState.Refuse("no recharge " + p.Idx);
            }
            p.S_Channel = p.Channel;
            p.S_OrderIdx = p.Idx;
        }

        /// <summary>
        /// A store receipt (the store only gives one for a purchase it completed): the diamonds of
        /// the recharge entry sold as that product are credited as bought diamonds, its bonus as
        /// free ones; the entry is then bought.
        /// </summary>
        static void VerifyPayOrder(Session s, NetPacket.VerifyPayOrder p)
        {
            PlayerState st = s.State;
            Recharge recharge = ConfigDatabase.Instance.GetList<Recharge>().Find(r => r.StoreIdx == p.ProductID);
            if (recharge == null || string.IsNullOrEmpty(p.Receipt))
            {
                throw PlayerState.Refuse("no recharge sold as " + p.ProductID);
            }
            st.Player.Diamond += recharge.Diamond;
            st.Player.FreeDiamond += recharge.BonusDiamond;
            st.Recharged.Add(recharge.Idx);
            st.PushDiamond(s);
            p.S_IsShowTips = true;
        }
    }
}
