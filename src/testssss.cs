/*
 * Debug MonoBehaviour that fetches a JSON list of advertisement entries over HTTP when its
 * on-screen button is pressed, then starts a texture download for each entry's image. Load sends
 * the request, LoadInfo parses the reply into mNewInfo and walks its entries, and LoadTexture uses
 * mLoadTextreDic, keyed by resName, so each file name is requested at most once per instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using ElvaZoEngine.Net.Http;

public class testssss : MonoBehaviour
{
    [System.Serializable]
    public class ADInfo
    {
        /// <summary>
        /// 图片链接
        /// </summary>
        public string imgUrl;

        /// <summary>
        /// 截至日期
        /// </summary>   
        public string time;

        /// <summary>
        /// 序号
        /// </summary>   
        public int idx;

        /// <summary>
        /// 版本号
        /// </summary>
        public long version;

        /// <summary>
        /// 广告内容
        /// </summary>
        public string content;

        /// <summary>
        /// 文件名
        /// </summary>
        public string resName;

        public override string ToString()
        {
            string str = string.Format("imgUrl:{0},\ntime:{1},\nidx:{2},\nversion:{3},\ncontent:{4},\nresName:{5}", imgUrl, time, idx, version, content, resName);
            return str;
        }
    }

    public class ADList
    {
        public List<ADInfo> infoList;
    }

    private ADList mNewInfo;
    public UITexture texture;

    /// <summary>
    /// 已加载的广告链接列表
    /// </summary>
    Dictionary<string, Texture> mLoadTextreDic = new Dictionary<string, Texture>();

    private void OnGUI()
    {
        if (GUILayout.Button("11111"))
        {
            Load();
        }
    }

    /// <summary>
    /// 加载广告页
    /// </summary>
    private void Load()
    {
        // mNewInfo is set only after a non-empty reply is parsed, so until then every press sends
        // another request, and afterwards presses do nothing.
        if (mNewInfo == null)
        {
            string strUrl = "http://cdn.game.example/GameRes/News/NewsInfo.html";
            // The same method is passed as both the success and the failure callback, so both
            // outcomes end in LoadInfo, which ignores empty text.
            HttpHelper.HttpRequest.StartHttpRequest(strUrl, LoadInfo, LoadInfo);
        }
    }

    /// <summary>
    /// 加载广告信息
    /// </summary>
    /// <param name="www"></param>
    public void LoadInfo(WWWRequest www)
    {
        Debug.LogError(www.Text);
        if (String.IsNullOrEmpty(www.Text))
        {
            return;
        }

        // JsonUtility fills the infoList field by name, and ADInfo needs its Serializable
        // attribute for the list entries to be read.
        mNewInfo = JsonUtility.FromJson<ADList>(www.Text);
        for (int i = 0; i < mNewInfo.infoList.Count; i++)
        {
            LoadTexture(mNewInfo.infoList[i]);
        }
    }

    /// <summary>
    /// 加载图片资源
    /// </summary>
    /// <param name="info"></param>
    public void LoadTexture(ADInfo info)
    {
        Debug.Log(info.ToString());
        if (!mLoadTextreDic.ContainsKey(info.resName))
        {
            Debug.Log("开始加载图片" + info.resName);
            // The key is reserved with a null value before the download starts, so a repeated
            // resName is skipped even while the first request is still pending.
            mLoadTextreDic.Add(info.resName, null);
            HttpHelper.HttpRequest.StartWebTextureRequest(info.imgUrl, info.resName, info.version, LoadtextureSuccess, LoadtextureFail, true);

        }
        else
        {
            Debug.Log(info.resName + "已经被加载");
        }
    }

    public void LoadtextureSuccess(WWWRequest www)
    {

    }

    public void LoadtextureFail(WWWRequest www)
    {
        Debug.LogError("加载图片失败");
    }
}
