/*
 * Shows animated emoticons that follow 3D scene objects, with at most one emoticon for each target
 * transform, tracked in mEmoctionList. Each public entry point fetches the view component if mView
 * is not yet set. New emoticons are cloned from the view's templates and placed above the target
 * through a conversion from the main camera to the UI camera. An emoticon closes through
 * CloseEmotion, which it receives as a callback, and OnDestroy tears down any that remain.
 */
using UnityEngine;
using System.Collections.Generic;
using Engine.Utility;

public class UI_GifEmoticonManager_Logic : MonoBehaviour
{
    private UI_GifEmoticonManager_View mView;

    /// <summary>
    /// Maps each target transform to its live emoticon. Created in Awake, so Awake must run before
    /// CreateEmoticon or CloseEmotion.
    /// </summary>
    private Dictionary<Transform,UI_GifEmoticon> mEmoctionList;

    void Awake()
    {
        mEmoctionList = new Dictionary<Transform, UI_GifEmoticon>();
        if (mView == null)
        {
            mView = gameObject.GetComponent<UI_GifEmoticonManager_View>();
        }
    }

    public void HideEmoticonList()
    {
        if (mView == null)
        {
            mView = gameObject.GetComponent<UI_GifEmoticonManager_View>();
        }
        mView.EmoticonParent.SetActive(false);
        mView.EmoticonBg.SetActive(false);
    }

    public void ShowEmoticonList()
    {
        if (mView == null)
        {
            mView = gameObject.GetComponent<UI_GifEmoticonManager_View>();
        }
        mView.EmoticonParent.SetActive(true);
        mView.EmoticonBg.SetActive(true);
    }

    public void InitEmoticon(UIEventListener.VoidDelegate sendDelegate)
    {
        if (mView == null)
        {
            mView = gameObject.GetComponent<UI_GifEmoticonManager_View>();
        }
        // Every template gets the send handler and starts its animation, so the picker list plays
        // live.
        for (int i = 0; i < mView.EmoticonList.Length; i++)
        {
            if (mView.EmoticonList[i].AnimIcon != null)
                UIEventListener.Get(mView.EmoticonList[i].AnimIcon.gameObject).onClick = sendDelegate;

            mView.EmoticonList[i].PlayEmoticon();
        }
    }

    public void CreateEmoticon(string emoticonStr, Transform target)
    {
        // int.Parse throws on text that is not a number. An index past the template list is
        // ignored.
        int index = int.Parse(emoticonStr);

        UI_GifEmoticon.Emoticon emoticonType = (UI_GifEmoticon.Emoticon)index;
        if (index >= mView.EmoticonList.Length)
            return;

        // Sending the same emoticon to the same target again does nothing. A different one
        // replaces the old one first, so Add never meets a duplicate key.
        if (mEmoctionList.ContainsKey(target))
        {
            if (mEmoctionList[target].Type == emoticonType)
                return;
            else
                CloseEmotion(target.gameObject);
        }

        UI_GifEmoticon emoticon = GameObject.Instantiate(mView.EmoticonList[index]) as UI_GifEmoticon;
        emoticon.transform.parent = this.transform;
        emoticon.transform.localScale = Vector3.one;
        // The emoticon is anchored 2.5 world units above the target.
        emoticon.transform.position = ConvertWorldPosToUIPos(target.position + Vector3.up * 2.5f);
        emoticon.SendEmoticon(target, emoticonType, mView.EmoticonList[index].LoadTex, CloseEmotion);
        mEmoctionList.Add(target, emoticon);
    }

    public void CloseEmotion(GameObject obj)
    {
        if (mEmoctionList.ContainsKey(obj.transform))
        {
            GameObject.DestroyImmediate(mEmoctionList[obj.transform].gameObject);
            mEmoctionList.Remove(obj.transform);
        }
    }

    // 根据3d场景坐标获得对应的UI坐标
    public Vector3 ConvertWorldPosToUIPos(Vector3 worldPos)
    {
        Vector3 offset = Vector3.zero;

        // The main camera's viewport coordinates are read back through the UI camera, so a scene
        // point maps to the UI point drawn over it.
        Vector3 pos = UnityEngine.Camera.main.WorldToViewportPoint(worldPos);
        offset = GUIBridge.Instance.UICamera.ViewportToWorldPoint(pos);
        return offset;
    }

    void OnDestroy()
    {
        // 销毁表情贴图
        if (mEmoctionList.Count != 0)
        {
            List<Transform> keyList = new List<Transform>(mEmoctionList.Keys);
            for (int i = 0; i < mEmoctionList.Count; i++)
            {
                // Each entry is hidden, its loaded textures are cleared, and then it is destroyed
                // before the map is emptied.
                if (mEmoctionList[keyList[i]] != null)
                {
                    mEmoctionList[keyList[i]].gameObject.SetActive(false);
                    mEmoctionList[keyList[i]].LoadTex.Clear();
                    GameObject.Destroy(mEmoctionList[keyList[i]].gameObject);
                }
            }
            mEmoctionList.Clear();
        }
    }
}
