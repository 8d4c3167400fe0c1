/*
 * Shows one line of a conversation in either a player-side or a hero-side bubble, sizing the
 * bubble to the text and revealing it with a typewriter effect that runs the given callback when
 * done. Arrays are indexed by the enum value, so slot 0 is Player and slot 1 is Hero.
 */
using UnityEngine;

public class UI_HeroConversation_SubDialogue : MonoBehaviour
{
    public enum SpeakerType
    {
        Player,
        Hero,
    }
    public GameObject[] InfoParent;
    public UILabel[] Speaker;
    public UILabel[] Content;
    public UITexture[] Bg;

    TypewriterEffect mTypewriterEffect;

    public void Init(string speaker, string dialogue, SpeakerType speakerType, EventDelegate dialogueFinishCb)
    {
        int type = (int)speakerType;

        InfoParent[0].SetActive(speakerType == SpeakerType.Player);
        InfoParent[1].SetActive(speakerType == SpeakerType.Hero);

        int fontSize = Content[type].fontSize;
        int bgWidth = Mathf.Min(460, 60 + dialogue.Length * fontSize);
        Bg[type].width = bgWidth;
        int dialogueWidth = Mathf.Min(400, Mathf.Max(66, dialogue.Length * fontSize));
        Content[type].width = dialogueWidth;
        int lineCount = (dialogue.Length * fontSize) / 400 + 1;
        if (lineCount > 1)
        {
            Content[type].height = (fontSize + Content[type].spacingY) * lineCount + 2;
            Bg[type].height = (fontSize + Content[type].spacingY) * lineCount + 52;
        }

        Speaker[type].text = speaker;
        Content[type].text = dialogue;

        mTypewriterEffect = Content[type].GetComponent<TypewriterEffect>();
        if (mTypewriterEffect == null) { mTypewriterEffect = Content[type].gameObject.AddComponent<TypewriterEffect>(); }
        mTypewriterEffect.charsPerSecond = 10;
        mTypewriterEffect.onFinished.Add(dialogueFinishCb);
    }

    public TypewriterEffect ContentTypewriterEffect { get { return mTypewriterEffect; } }
}
