/*
 * Keeps the player's mail cache as a lazily created singleton. Init requests the first page.
 * S2C_GetMailList merges each reply into a dictionary keyed by mail Idx and pushes the list to the
 * mail UI and the mail-icon callback. GetMailList asks for more while fewer mails are cached than
 * the server's count. OpenMailUI creates the UI on first use and hands it the claim callback,
 * which sends a request for one mail. S2C_ReceiveMail then removes the claimed mail or all mails,
 * adjusts the counters and shows any hero reward. Clear drops the cache so the next Init fetches
 * again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelbeDex.Classes.DataDesc.Serialize;
using WelbeDex.Classes.Net.Protocol;
using WelbeDex.Classes.Net.Protocol.NetPacket;
using WelbeDex.Classes.Utils;
using ElvaZoEngine.Net;
using UnityEngine;

public class CommonMailApp
{
    public delegate void OpenMailIconDelegate();
    /// <summary>
    /// Set through SetMailIconDelegates and called after each non-empty list reply and after each
    /// claim reply while the mail UI exists.
    /// </summary>
    private OpenMailIconDelegate mOpenMailIcon;

    private static CommonMailApp mInstance = null;

    private Dictionary<int, Mail> mMailDic = null;
    /// <summary>
    /// Server-side mail count. It is replaced on the first list and on page turns and added to on
    /// other list replies. It drops by one for each single claimed or expired mail and is zeroed on
    /// claim-all.
    /// </summary>
    private int mNewMailNumber = 0;
    UI_Mail_Logic mMailUILogic = null;
    public int NewMailNumber 
    { 
        get
        {
            return mNewMailNumber;
        }
    }

    public UI_Mail_Logic MailUILogic
    {
        get
        {
            return mMailUILogic;
        }
    }
    public UI_Mail_View MailUIView
    {
        get
        {
            return mMailUIView;
        }
    }
    UI_Mail_View mMailUIView = null;
    private int mPage = 0;
    /// <summary>
    /// Counts mails removed since the UI was opened. It is sent with mPage in GetMailList requests
    /// and reset on open and on claim-all.
    /// </summary>
    private short mGetMailNum = 0;
    /// <summary>
    /// Size of the first batch received, used as the page size when mPage is computed.
    /// </summary>
    private int mMailPageAmout = 0;
    private bool isFirst;
    private bool isTurnPage;

    private bool isPlayerHaveHero = false;

	/// <summary>
	/// Handlers for messages 19 (list) and 20 (claim) are registered here and again on every Init.
	/// </summary>
	private CommonMailApp()
	{
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 19, new ServPacketHander(S2C_GetMailList));
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 20, new ServPacketHander(S2C_ReceiveMail));
	}

    public static CommonMailApp Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new CommonMailApp();
            }
            return mInstance;
        }
    }


    public void Init()
    {
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 19, new ServPacketHander(S2C_GetMailList));
        NetworkApp.Instance.RegisterProtocolHandler(default(ProtocolCategory), 20, new ServPacketHander(S2C_ReceiveMail));
        // The first page (0, 0) is only requested while no list has arrived yet or after Clear.
        if (mMailDic == null)
        {
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetMailList(0,0));
        }
    }

    public void S2C_GetMailList(BinaryReader ios)
    {
        GetMailList packet = ProtocolBridge.Instance.GetMailList(ios);

        isFirst = false;
        if (mMailDic == null)
        {
            mMailDic = new Dictionary<int, Mail>();
            isFirst = true;
        }
        // A first load or a page turn replaces the count; any other reply adds to it. For example,
        // 5 followed by an extra reply of 2 gives 7.
        if (isFirst || isTurnPage)
        {
            mNewMailNumber = packet.S_Count;
            isTurnPage = false;
        }
        else // 级联
        {
            mNewMailNumber += packet.S_Count;
        }
        // Merged by Idx: a mail already cached is overwritten with the newer copy, so repeated
        // pages never duplicate entries.
        for (int i = 0; i < packet.S_MailList.Count; i++)
        {
            if (!mMailDic.ContainsKey(packet.S_MailList[i].Idx))
            {
                mMailDic.Add(packet.S_MailList[i].Idx, packet.S_MailList[i]);
            }
            else
            {
                mMailDic[packet.S_MailList[i].Idx] = packet.S_MailList[i];
            }
                      
        }
        if (isFirst)
        {
            mMailPageAmout = mMailDic.Count;
        }

        if (mMailDic != null && mMailDic.Count > 0)
        {
            if (mMailPageAmout > 0)
            {
                // Cached mails divided by the first batch size with integer division; 20 cached
                // with a batch of 10 gives page 2.
                mPage = Mathf.CeilToInt(mMailDic.Count / mMailPageAmout);
            }
            else
            {
                mPage = 0;
            } 
            if (mOpenMailIcon != null)
            {
                mOpenMailIcon();
            }
            // The UI gets a new list built from the dictionary values, so later merges don't
            // change the list it was given.
            if (mMailUILogic != null)
            {
                List<Mail> mailList = null;
                if (mMailDic != null)
                {
                    mailList = new List<Mail>(mMailDic.Values);
                }
                mMailUILogic.ShowMails(mailList, mNewMailNumber);
            }
        }
    }


    public void GetMailList()
    {
        // More is only requested while fewer mails are cached than the server count. isTurnPage
        // makes the reply replace the count instead of adding to it.
        if (mMailDic.Count < mNewMailNumber)
        {
            isTurnPage = true;
            NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.GetMailList(mPage, mGetMailNum));
        }
    }


    public void S2C_ReceiveMail(BinaryReader ios)
    {
        ReceiveMail packet = ProtocolBridge.Instance.ReceiveMail(ios);
        // Turns off the message collider state that the claim request turned on.
        GUIBridge.Instance.SetMsgColliderState(false, 2.0f);
        if (mMailUILogic == null)
        {
            return;
        }



        mMailUILogic.StopGetMailAnim();

        // Claim-all empties both the UI and the cache and zeroes both counters. A single claim
        // removes CurrentMailIdx, lowers mNewMailNumber by one and raises mGetMailNum by one.
        if (mMailUILogic.IsAll)
        {
            mMailUILogic.RemoveAllMailItem();
            mMailDic.Clear();
            mNewMailNumber = 0;
            mGetMailNum = 0;
        }
        else
        {
            if (mMailDic.ContainsKey(mMailUILogic.CurrentMailIdx))
            {
                mMailDic.Remove(mMailUILogic.CurrentMailIdx);
            }
            mNewMailNumber--;
            mGetMailNum++; 
            // If the reply names a different mail than the selected one, that mail's item stays
            // and only its time is cleared.
            if (mMailUILogic.CurrentMailIdx == packet.C_MailIdx)
            {
                mMailUILogic.RemoveMailItem(mMailUILogic.CurrentMailIdx);

            }
            else
            {
                mMailUILogic.ClearMailTime(packet.C_MailIdx);
            }
        }
        // A hero reward is shown through the current GameApp, together with the ownership flag
        // recorded when the claim was sent.
        if (packet.S_HeroIdx > 0)
        {
            // 获得英雄
            Hero heroGeted = Hero.HeroFetcher.GetHeroCopy(packet.S_HeroIdx);
            if(heroGeted != null)
            {
                (SceneBridge.Instance.BaseApp as GameApp).OnGetHero(heroGeted, isPlayerHaveHero);
            }
        }   
        GUIBridge.Instance.TopController.UpdatePlayerInfo();

        if (mOpenMailIcon != null)
        {
            mOpenMailIcon();
        }
    }

    public void SetMailIconDelegates(OpenMailIconDelegate omid)
    {
        mOpenMailIcon = omid;
    }

    public void OpenMailUI(UIEventListener.VoidDelegate backDelegate)
    {
        if (mMailUILogic == null)
        {
            // The mail UI is created once and kept; mGetMailNum restarts at 0 when it is created.
            GameObject ui = GUIBridge.Instance.OpenUISync(GUIBridge.UI_Mail, GUIBridge.UI_Root);
            if (ui != null)
            {
                mMailUIView = ui.GetComponent<UI_Mail_View>();
                mMailUILogic = ui.AddComponent<UI_Mail_Logic>();
                mMailUILogic.OpenUI(backDelegate,
                    _OnClickedReceiveOneMailButton, _OnPressedGoodsElement);
                mGetMailNum = 0;
            }
            else
            {
                LogListener.LogError("生成UI_Mail失败！");
                return;
            }
        }


        if (mMailUILogic != null)
        {
            List<Mail> mailList = null;
            if (mMailDic != null)
            {
                mailList = new List<Mail>(mMailDic.Values);
            }
            mMailUILogic.ShowMails(mailList, mNewMailNumber);
        }
    }

    void _OnClickedReceiveOneMailButton(GameObject obj)
    {
        UI_Mail_Detail element = NGUITools.FindInParents<UI_Mail_Detail>(obj);
        if (mMailUILogic == null)
        {
            return;
        }
        // Expired mail (LifeTime before server time) gets a tip and is dropped locally with no
        // request. If it was cached, the counters move as they would for a claim.
        if (element.mMail.LifeTime < GameClient.ServerTime)
        {
            GUIBridge.Instance.ShowSystemTips(Vector3.zero, LTLocalization.Get(928010044), null, false);
            if (mMailDic.Remove(element.Idx))
            {
                mNewMailNumber--;
                mGetMailNum++;
            }
            return;
        }
        int idx = element.Idx;
        mMailUILogic.IsAll = false;
        mMailUILogic.CurrentMailIdx = idx;
        
        // Recorded before the request goes out and read by S2C_ReceiveMail when the reply arrives.
        isPlayerHaveHero = IsHaveHero(element.mMail);
        NetworkApp.Instance.SendMessage(ProtocolBridge.Instance.ReceiveMail(idx));
        GUIBridge.Instance.SetMsgColliderState(true, 2.0f);
    }

    void _OnPressedGoodsElement(GameObject obj, bool state)
    {
        
    }

    /// <summary>
    /// True only when the mail names a hero (HeroId above 0) that the player's hero list already
    /// holds.
    /// </summary>
    private bool IsHaveHero(Mail chooseMail)
    {
        Hero heroChoosed = null;
        if (chooseMail.HeroId > 0)
        {
            heroChoosed = PlayerPrefsBridge.Instance.GetHeroById(chooseMail.HeroId);
        }
        return heroChoosed != null;
    }

    internal void CloseUI()
    {
        if (mMailUILogic != null)
        {
            mMailUILogic.CloseUI(0f);
        }
    }

    /// <summary>
    /// Nulling the cache makes the next Init request the first page again. mGetMailNum, the page
    /// size and the UI references are left unchanged.
    /// </summary>
    public void Clear()
    {
        if (mMailDic != null)
        {
            mMailDic.Clear();
            mMailDic = null;
        }
        mNewMailNumber = 0;
        mPage = 0;
    }
}
