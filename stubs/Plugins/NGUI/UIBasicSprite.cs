// Stand-in for NGUI's UIBasicSprite, UISprite, UITexture, UIAtlas and UIFont (Tasharen
// Entertainment's NGUI asset). Sprites keep their atlas, sprite name, type, flip and fill amount;
// textures keep their texture, material and border. Nothing is drawn.
using UnityEngine;

/// <summary>
/// Common part of sprites and textures: how the image fills the widget.
/// </summary>
public abstract class UIBasicSprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    public enum AdvancedType
    {
        Invisible,
        Sliced,
        Tiled,
    }

    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both,
    }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected Flip mFlip = Flip.Nothing;
    [SerializeField] protected float mFillAmount = 1f;

    /// <summary>How the right edge of an advanced sprite is drawn.</summary>
    public AdvancedType rightType = AdvancedType.Sliced;

    public virtual Type type
    {
        get { return mType; }
        set { mType = value; }
    }

    public Flip flip
    {
        get { return mFlip; }
        set { mFlip = value; }
    }

    /// <summary>Filled part of a filled sprite, from 0 to 1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Border sizes of a sliced image: left, bottom, right, top. A sprite's border comes from its
    /// atlas; the atlases are blank placeholders that define no sprites, so a sprite's border is
    /// zero, as NGUI gives for an unknown sprite. A texture keeps the border it is given.
    /// </summary>
    public virtual Vector4 border
    {
        get { return Vector4.zero; }
        set { }
    }
}

/// <summary>
/// A sprite cut from an atlas by name.
/// </summary>
public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    [SerializeField] string mSpriteName;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}

/// <summary>
/// A widget that shows a whole texture.
/// </summary>
public class UITexture : UIBasicSprite
{
    Texture mTexture;
    Material mMat;
    [SerializeField] Vector4 mBorder = Vector4.zero;

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    public Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }

    public override Vector4 border
    {
        get { return mBorder; }
        set { mBorder = value; }
    }

    /// <summary>
    /// Sizes a simple or filled texture to the texture's own pixel size, then snaps it.
    /// </summary>
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null && (mType == Type.Simple || mType == Type.Filled))
        {
            int w = tex.width;
            int h = tex.height;
            if (w > 0 && h > 0)
            {
                if ((w & 1) == 1) ++w;
                if ((h & 1) == 1) ++h;
                mWidth = w;
                mHeight = h;
            }
        }
        base.MakePixelPerfect();
    }
}

/// <summary>
/// A texture atlas that sprites are cut from. The atlases are loaded as blank placeholders and
/// the callers only hand them on.
/// </summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>
/// A bitmap font, or a wrapper around a dynamic font.
/// </summary>
public class UIFont : MonoBehaviour
{
    Font mDynamicFont;

    public Font dynamicFont
    {
        get { return mDynamicFont; }
        set { mDynamicFont = value; }
    }
}
