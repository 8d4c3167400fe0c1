/*
 * Holds the campsite settlement references. mClickListener is typed UIEventListener, NGUI's
 * per-object event hub; the rest are info and reward objects, labels and a UIGrid.
 */
using UnityEngine;

public class UI_MultiDungeonsCampsiteSettlement_View : MonoBehaviour {
    public UIEventListener mClickListener ;

    public GameObject mInfo ;

    public GameObject mReward ;

	public UILabel mRank ;

	public UILabel mScore ;

    public UITexture mIcon ;

    public UILabel mName ;

    public UILabel mLevel ;

    public UILabel mPower ;

    public UILabel mUpScore ;

    public UILabel mDownScore ;

    public UIGrid mRewardGird ;
}
