/*
 * A destiny-board piece that hands its NGUI click, drop and drag events to handlers supplied by
 * its owner and collects its colored line sprites. A Panel-type element is a fixed board cell
 * whose grid position comes from object names, while other types can be dragged. The owner sets
 * Type and then OnTypeChanged; the next Update shows, creates or hides glow effects once and
 * clears the flag.
 */
using System;
using UnityEngine;
public class UI_HeroDestiny_Element : MonoBehaviour
{
    public enum ClickType
    {
        None,
        Group,
        Panel,
        Triggered,
        Curse,
        NoHero,

    }
    public ClickType Type;
    public UI_Curse CurseManager;
    public Vector2[] Shape;             //点位是整数；显示颜色的位置是小数，要偏移合适的值
    public Transform[] ColorLineParent;
    public UISprite[] ColorLine;
    public UITexture[] HeroIcon;
    public GameObject Sourceobj;
    private Vector2 mPos;
    private bool mIsTriggered;
    private int mMyIdx;//这个英雄在命运数组中所处的位置
    GameObject[] mCanDragEffect;
    bool mOnTypeChanged = false;
    public void Init(UIEventListener.ObjectDelegate dropDelegate, UIEventListener.VoidDelegate dragStartDelegate, UIEventListener.VoidDelegate dragEndDelegate, UIEventListener.VoidDelegate clickDelegate)
    {
        UIEventListener.Get(this.gameObject).onClick = clickDelegate;
        UIEventListener.Get(this.gameObject).onDrop = dropDelegate;
        if(Type == ClickType.Panel)
        {
            // The position is read from names: parent name gives x and own name gives y, so parent
            // "3" and self "5" give (3, 5); a non-numeric name makes int.Parse throw.
            mPos = new Vector2(int.Parse(transform.parent.name), int.Parse(transform.name));
        }
        else
        {
            UIEventListener.Get(this.gameObject).onDragStart = dragStartDelegate;
            UIEventListener.Get(this.gameObject).onDragEnd = dragEndDelegate;
        }

        // Each ColorLineParent gets a block of six slots, and child i of parent j goes to index j
        // * 6 + i, so parent 1's child 2 lands at 8; a parent with more than six children runs
        // into the next block.
        int max = 6;
        Transform parent = null;
        ColorLine = new UISprite[ColorLineParent.Length * max];
        for(int j = 0;j<ColorLineParent.Length;j++)
        {
            parent = ColorLineParent[j];
            for(int i = 0;i<parent.childCount;i++)
            {
                ColorLine[j * max + i] = parent.GetChild(i).GetComponent<UISprite>();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is handled in a single frame, and it is cleared at the end of Update whatever
        // the type.
        if (mOnTypeChanged)
        {
            if (Type == ClickType.None)
            {
                // Effects are created lazily, one per Shape entry, under the parent of the
                // matching HeroIcon, so HeroIcon needs at least as many entries as Shape; later
                // changes back to None only reactivate them.
                if (null == mCanDragEffect || mCanDragEffect.Length <= 0)
                {
                    mCanDragEffect = new GameObject[Shape.Length];
                    for (int i = 0; i < Shape.Length; i++)
                    {
                        mCanDragEffect[i] = GUIBridge.Instance.CreatEffect("Fx_ui_hexgroup_glow_y");
                        if (mCanDragEffect[i] != null)
                        {
                            mCanDragEffect[i].transform.SetParent(HeroIcon[i].transform.parent);
                            mCanDragEffect[i].transform.localPosition = Vector3.zero;
                            mCanDragEffect[i].transform.localScale = Vector3.one;

                            // The effect prefab must have a RenderQueueModifier among its
                            // children, otherwise this line throws.
                            mCanDragEffect[i].GetComponentInChildren<RenderQueueModifier>().renderQueue = 3010;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < mCanDragEffect.Length; i++)
                    {
                        if (mCanDragEffect[i] != null)
                        {
                            mCanDragEffect[i].SetActive(true);
                        }
                    }
                }
            }
            else if (null != mCanDragEffect && mCanDragEffect.Length >= 0)
            {
                for (int i = 0; i < mCanDragEffect.Length; i++)
                {
                    if (mCanDragEffect[i] != null)
                    {
                        mCanDragEffect[i].SetActive(false);
                    }
                }
            }
        }
        mOnTypeChanged = false;
    }
    public void OnDestroy()
    {
        // Destroys every effect created in Update and drops the array, so a later Update would
        // build a fresh set.
        if (mCanDragEffect != null)
        {
            for (int i = 0; i < mCanDragEffect.Length; i++)
            {
                UnityEngine.Object.Destroy(mCanDragEffect[i]);
            }
            mCanDragEffect = null;
        }
    }
    public int MyIdx
    {
        set
        {
            mMyIdx = value;
        }
        get { return mMyIdx; }
    }
    /// <summary>
    /// Setting this to true queues one effect refresh for the next Update.
    /// </summary>
    public bool OnTypeChanged
    {
        set { mOnTypeChanged = value;  }
        get { return mOnTypeChanged;  }
    }
    public Vector2 Pos
    {
        set
        {
            mPos = value;
        }
        get { return mPos; }
    }
    public bool IsTriggered
    {
        get { return mIsTriggered; }
        set { mIsTriggered = value; }
    }
}
