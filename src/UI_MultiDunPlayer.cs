/*
 * Shows one player as a selectable list entry. Init stores the id, loads the head texture
 * asynchronously, wires the click handler and colors the name; Select and CancleSelect toggle the
 * highlight object when it exists.
 */
using UnityEngine;

public class UI_MultiDunPlayer : MonoBehaviour {
    public int PlayerID = -999;
    public UITexture PlayerIcon;
    public UILabel PlayerName;
    public GameObject SelectedState;

    bool mIsPlayerSelef = false;

    public bool IsPlayerSelef {
        get { return mIsPlayerSelef; }
    } 

    public void Init(int playerId, string playerName, string playerIcon, bool playerSelf, UIEventListener.VoidDelegate selectDelegate) {
        PlayerID = playerId;
        mIsPlayerSelef = playerSelf;
        // The icon object is named after the player id.
        PlayerIcon.name = playerId.ToString();

        AssetsBridge.Instance.AsyncSpawnBunlde<Texture>(GUIBridge.Tex_HeadPortrait, playerIcon,
            new AsyncLoadBundleCallback<Texture>(
                delegate(Texture tex) {
                    // A null result keeps whatever texture the icon already had.
                    if (tex != null) {
                        PlayerIcon.mainTexture = tex;
                    }
                }));

        UIEventListener.Get(PlayerIcon.gameObject).onClick = selectDelegate;
        PlayerName.text = playerName;
        // The local player's name is yellow and every other player's is white.
        if (playerSelf) {
            PlayerName.color = Color.yellow;
        }
        else {
            PlayerName.color = Color.white;
        }
    }

    public void Select() {
        if (SelectedState != null) {
            SelectedState.SetActive(true);
        }
    }

    public void CancleSelect() {
        if (SelectedState != null) {
            SelectedState.SetActive(false);
        }
    }
}
