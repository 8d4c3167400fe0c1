/*
 * Plays a conversation one line at a time with a typewriter effect, reading Dialogue data by
 * conversation ID and step. OpenUI starts at step 1 and shows it at once. Each shown line sets
 * mStep to its first NextIdx entry, or to -1 when there is none, and the next ShowDialogue either
 * closes the UI or shows that step. A click while text is still typing finishes the line instead
 * of advancing. In auto play, OnFinish arms a timer that Update uses to advance after three
 * seconds, and Update also plays the typing sound when the label's length changes.
 */
using UnityEngine;

public class UI_Dialogue_Logic : BaseUIView
{
    private UI_Dialogue_View mView;

    private int                   mConversationID;
    private UIEventListener.VoidDelegate mEndCallBack = null;

    private int                   mStep;
    /// <summary>
    /// Names of actors already shown in this conversation. An actor's first line plays the tweens
    /// on their portrait.
    /// </summary>
    private System.Collections.Generic.List<string> mSpeakers;
    private bool                  mAutoPlay;
    private AudioClip             mTypeClip;
    private int                   mCharSize = 0;
    private bool                  mIsSoundOpen;
    private UILabel mTypeLabel;

    public void OpenUI(int conversationID, UIEventListener.VoidDelegate endCallBack, bool autoPlay, bool showSkip)
    {
        base.OpenUI();
        this.mConversationID = conversationID;
        this.mAutoPlay = autoPlay;
        this.mEndCallBack = endCallBack;
        this.mView =  base.GetComponent<UI_Dialogue_View>();
        if (this.mView != null)
        {
            if (this.mTypeClip == null)
            {
                // The typing sound loads asynchronously, so lines typed before it arrives are
                // silent. CloseUI drops the clip, so each open loads it again.
                AssetsBridge.Instance.AsyncSpawnBunlde<AudioClip>(SoundBridge.Sound_Ui, "UI_herochat", delegate(AudioClip clip)
                {
                    if (clip != null)
                    {
                        this.mTypeClip = clip;
                    }
                });
            }

            this.mTypeLabel = this.mView.Typewriter.gameObject.GetComponent<UILabel>();

         
            if (this.mSpeakers == null)
            {
                this.mSpeakers = new System.Collections.Generic.List<string>();
            }
            // In auto play the click handler is not attached, so only the timer advances lines.
            if (!autoPlay)
            {
                UIEventListener.Get(this.mView.Btn).onClick = ShowDialogue;
            }
            if (this.mView.NextPageTips != null)
            {
                this.mView.NextPageTips.SetActive(!autoPlay);
            }

            this.mView.LeftParent.SetActive(false);
            this.mView.RightParent.SetActive(false);
            this.mStep = 1;
               
            // NGUI resolves OnFinish by this method-name string, so renaming OnFinish breaks the
            // link.
            this.mView.Typewriter.onFinished.Add(new EventDelegate(this,"OnFinish"));

            this.mView.Typewriter.ResetToBeginning();
            ShowDialogue(null);
            SetSkipBtn(showSkip);
        }
        else
        {
            // With no view component the UI closes at once, which still runs the end callback.
            CloseUI();
        }
    }

    public void CloseUI(GameObject btn=null)
    {
        this.mTypeClip = null;
        this.mTypeLabel = null;
        // The callback is cleared after it runs, so a second CloseUI does not call it again.
        if (this.mEndCallBack!=null)
        {
            mEndCallBack(null);
            this.mEndCallBack = null;
        }
        if (this.mView != null)
        {
            UIEventListener.Get(mView.Btn).onClick = null;
        }
        GUIBridge.Instance.DialogueUI=null;
        if (this.mSpeakers != null)
        {
            this.mSpeakers.Clear();
            this.mSpeakers = null;
        }
        base.ClosedUI();
    }
   

    private void ShowDialogue(GameObject btn)
    {
        importNext = false;
        // The first click on a typing line completes it; moving to the next line takes another
        // click.
        if (this.mView.Typewriter.isActive)
        {
            this.mView.Typewriter.Finish();
            return;
        }
        if (this.mStep < 0)
        {
            LogListener.Log("对话已结束 " + this.mConversationID);
            CloseUI();
            return;
        }
        WelbeDex.Classes.DataDesc.Serialize.Dialogue tempDialogue = WelbeDex.Classes.DataDesc.Serialize.Dialogue.DialogueFetcher.GetDialogueByIdx(this.mConversationID, this.mStep);
        if (tempDialogue != null)
        {
            // Only the first NextIdx entry is followed. A step with no entries is shown, and the
            // next call then ends the conversation.
            if (tempDialogue.NextIdx.Length > 0)
            {
                //依据目前策划处理，用首个选项
                this.mStep = tempDialogue.NextIdx[0];
            }
            else
            {
                this.mStep = -1;
            }
            string actorName = tempDialogue.ActorName;
            bool isnew = !this.mSpeakers.Contains(actorName);
            if (isnew)
            {
                this.mSpeakers.Add(actorName);
            }
            bool isleft = tempDialogue.IsLeft;
            string actorIcon = tempDialogue.ActorIdx;
            this.SetPortrait(actorIcon, actorName, isleft);
            Transform pt = isleft ? this.mView.LeftTexture.transform : this.mView.RightTexture.transform;
            if (isnew)
            {
                UITweener[] uis = pt.GetComponents<UITweener>();
                if (uis.Length > 0)
                {
                    for (int i = 0; i < uis.Length; i++)
                    {                       
                        uis[i].ResetToBeginning();
                        uis[i].PlayForward();
                        
                    }
                }
            }
            UILabel content = this.mView.Typewriter.gameObject.GetComponent<UILabel>();

            string text = tempDialogue.DialogueText;
            // The player's name fills both the ASCII and the full-width brace forms of the
            // placeholder.
            if (text.Contains("{0}"))
            {
                text = text.Replace("{0}", PlayerPrefsBridge.Instance.PlayerName);
            }
            if (text.Contains("｛0｝"))
            {
                text = text.Replace("｛0｝", PlayerPrefsBridge.Instance.PlayerName);
            }

            content.text = text;
            this.mView.Typewriter.ResetToBeginning(); 
            
        }
        else
        {
            LogListener.Log("对话已结束 " + this.mConversationID);
            CloseUI();
        }
    }

    private void OnFinish()
    {
        if (this.mAutoPlay)
        {
            importNext = true;
            time = 0.0f;           
        }
    }
    bool importNext = false;
    float time = 0.0f;
    /// <summary>
    /// importNext is set by OnFinish and cleared by ShowDialogue, so each finished line triggers
    /// one advance once time passes 3 seconds.
    /// </summary>
    protected override void Update()
    {
        if (importNext)
        {
            if (time > 3)
            {
                ShowDialogue(null);
            }

            else
                time += Time.deltaTime;
        }
        if (this.mTypeLabel != null)
        {
           
            // Each time the label's character count changes, the clip plays once.
            if (this.mTypeLabel.text.ToCharArray().Length != this.mCharSize)
            {
                this.mCharSize = this.mTypeLabel.text.ToCharArray().Length;
                if (this.mTypeClip != null )
                {
                    SoundBridge.Instance.Play(this.mTypeClip, false, 1f);
                }
            }
        }
    }

    /// <summary>
    /// Highlights the speaking side: its panel is shown, only its name label is visible, and its
    /// texture turns white at 1.2 scale. The other side turns gray at scale 1, and its panel stays
    /// active, so both portraits can show at once.
    /// </summary>
    private void SetPortrait(string actorIcon, string actorName, bool isleft)
    {
        GameObject pf = isleft ? this.mView.LeftParent : this.mView.RightParent;
        pf.SetActive(true);

        this.mView.LeftName.gameObject.SetActive(isleft);
        this.mView.RightName.gameObject.SetActive(!isleft);


        UITexture tex = isleft ? this.mView.LeftTexture : this.mView.RightTexture;
        UILabel name1 = isleft ? this.mView.LeftName : this.mView.RightName;
        // With an empty icon, the speaking side's texture, color and name stay as they were.
        if (!string.IsNullOrEmpty(actorIcon))
        {
            AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_Characters, actorIcon, delegate(Texture texture)
            {
                // The texture arrives later, and a null result hides the texture.
                if (tex != null)
                {
                    tex.enabled = texture!=null;
                    tex.mainTexture = texture;
                }
            });

            tex.color = Color.white;
            tex.transform.localScale = Vector3.one * 1.2f;
            name1.text = actorName;
        }
        UITexture tex1 = !isleft ? this.mView.LeftTexture : this.mView.RightTexture;
        tex1.color = Color.gray;
        tex1.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 显示跳过按钮
    /// </summary>
    /// <param name="isShow">是否显示</param>
    public void SetSkipBtn(bool isShow)
    {
        if (this.mView != null && this.mView.SkipBtn != null)
        {
            this.mView.SkipBtn.gameObject.SetActive(isShow);
            if (isShow)
                UIEventListener.Get(this.mView.SkipBtn).onClick = CloseUI;
            else
                UIEventListener.Get(this.mView.SkipBtn).onClick = null;
        }
    }

}
