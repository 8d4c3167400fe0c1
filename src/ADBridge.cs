/*
 * Fetches the billboard list as JSON and downloads each entry's image, caching the results by
 * resName. Load, called directly or by the server push registered in Awake, clears the cache and
 * requests the list. LoadInfo parses the list and passes each entry to LoadTexture, which records
 * a Loading entry before it starts the image download. The download callbacks then mark that entry
 * LoadOK or LoadFail, and readers get the list from NewInfo and each image's state from
 * GetTextureByResName.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using ElvaZoEngine.Net.Http;
using ElvaZoEngine.Utils;
using ElvaZoEngine.Pojo.Json;
using WelbeDex.Classes.Net.Protocol;
/// <summary>
/// 广告牌
/// </summary>
public class ADBridge : MonoBehaviour
{

    /// <summary>
    /// 广告牌信息
    /// </summary>
    [Serializable]
    public class ADInfo
    {
        public string imgUrl;
        public string time;
        public int idx;
        public long version;
        public string content;
        public string resName;
        public string name;
        public override string ToString()
        {
            string str = string.Format("imgUrl:{0},\ntime:{1},\nidx:{2},\nversion:{3},\ncontent:{4},\nresName:{5}", imgUrl, time, idx, version, content, resName);
            return str;
        }
    }

    /// <summary>
    /// Top-level JsonUtility target: the entries must sit in a JSON array named infoList, whose
    /// items are filled through the Serializable ADInfo type.
    /// </summary>
    public class ADList
    {
        public List<ADInfo> infoList;
    }
    public class LoadNet
    {
        public enum State
        {
            UnLoad,
            Loading,
            LoadOK,
            LoadFail
        }
        public State state;
        public Texture2D texture;
        public LoadNet(State state, Texture2D texture)
        {
            this.state = state;
            this.texture = texture;
        }
    }


    private ADList mNewInfo;

    /// <summary>
    /// Keyed by resName, so two entries with the same resName share one download and one record.
    /// </summary>
    private Dictionary<string, LoadNet> mLoadTextreDic = new Dictionary<string, LoadNet>();


    void Awake()
    {
        // Category Account, id 8 triggers a full reload through S2C_UpdateNews; the message body
        // is not read.
        NetworkApp.Instance.RegisterProtocolHandler(ProtocolCategory.Account, 8, S2C_UpdateNews);
    }

    /// <summary>
    /// 收到服务器消息，官方更新了广告牌，客户端更新之
    /// </summary>
    /// <param name="ios"></param>
    private void S2C_UpdateNews(System.IO.BinaryReader ios)
    {
        TLog.Trace("收到服务器推送，更新广告牌！");
        Load();
    }

    /// <summary>
    /// 加载广告栏
    /// </summary>
    public void Load()
    {
        // Clearing first drops every record, so GetTextureByResName returns null for each image
        // until LoadTexture records it again.
        mLoadTextreDic.Clear();
        mNewInfo = null;
        string url = ServerSetting.Instance.NewsInfo;
        // LoadInfo is passed as both callbacks, so an empty response on either path leaves NewInfo
        // null.
        HttpHelper.HttpRequest.StartHttpRequest(url, ElvaZoEngine.Utils.TimeUtils.SecondTimestamp, LoadInfo, LoadInfo);
    }


    private void LoadInfo(WWWRequest www)
    {
        if (string.IsNullOrEmpty(www.Text))
        {
            return;
        }
        mNewInfo = JsonUtility.FromJson<ADList>(www.Text);
        if (mNewInfo != null)
        {
            for (int i = 0; i < mNewInfo.infoList.Count; i++)
            {
                LoadTexture(mNewInfo.infoList[i]);
            }
        }
    }

    private void LoadTexture(ADInfo info)
    {

        TLog.Trace(info.ToString());
        // A resName already present is not requested again, whatever its state; a LoadFail record
        // stays failed until the next Load clears the dictionary.
        if (!mLoadTextreDic.ContainsKey(info.resName))
        {
            TLog.Trace("开始加载图片" + info.resName);
            // The Loading record is added before the request starts, which is what makes a later
            // entry with the same resName skip its own download.
            LoadNet net = new LoadNet(LoadNet.State.Loading, null);
            mLoadTextreDic.Add(info.resName, net);
            HttpHelper.HttpRequest.StartWebTextureRequest(info.imgUrl, info.resName, info.version, LoadtextureSuccess, LoadtextureFail, true);
        }
        else if (mLoadTextreDic[info.resName].state == LoadNet.State.LoadOK)
        {
            TLog.Trace(info.resName + "已经被加载");
        }
        else if (mLoadTextreDic[info.resName].state == LoadNet.State.Loading)
        {
            TLog.Trace(info.resName + "正在加载");
        }
        else {
            TLog.Trace(info.resName + "加载失败");
        }

    }

    #region 加载广告牌图片

    private void LoadtextureSuccess(WWWRequest www)
    {
        TextureRequest textureRequest = (www as TextureRequest);
        Texture2D n = textureRequest.WebTexture;

        if (n == null)
        {
            TLog.Trace("加载图片为空！");
        }
        else
        {
            n.name = textureRequest.FileName;
            TLog.Trace("加载图片成功" + textureRequest.FileName);
            // The record can be missing if Load cleared the dictionary while this download was
            // running, so a new record is created here.
            if (mLoadTextreDic.ContainsKey(textureRequest.FileName))
            {
                mLoadTextreDic[textureRequest.FileName].texture = n;
                mLoadTextreDic[textureRequest.FileName].state = LoadNet.State.LoadOK;
            }
            else
            {
                LoadNet net = new LoadNet(LoadNet.State.LoadOK, n);
                mLoadTextreDic.Add(textureRequest.FileName, net);
            }
        }

        // Runs even when the texture is null, so GameApp re-reads the billboard textures after
        // every success callback.
        if (SceneBridge.Instance.BaseApp is GameApp)
        {
            (SceneBridge.Instance.BaseApp as GameApp).InitAdTexture();
        }
    }



    private void LoadtextureFail(WWWRequest www)
    {
        TextureRequest textureRequest = (TextureRequest)www;
        if (mLoadTextreDic.ContainsKey(textureRequest.FileName))
        {
            mLoadTextreDic[textureRequest.FileName].state = LoadNet.State.LoadFail;
        }

        TLog.Trace("加载图片失败" + textureRequest.FileName);
    }

    #endregion

    public ADList NewInfo
    {
        get { return mNewInfo; }
    }
    /// <summary>
    /// Callers must check state, because a Loading or LoadFail record has no texture; null means
    /// the resName was not requested since the last Load.
    /// </summary>
    public LoadNet GetTextureByResName(string resName)
    {
        if (mLoadTextreDic.ContainsKey(resName))
        {
            return mLoadTextreDic[resName];
        }
        else
        {
            return null;
        }
    }
    void OnDestroy()
    {
        mNewInfo = null;
        mLoadTextreDic = null;
    }
}
