// Stand-in for NGUI's UIBasicSprite, UISprite, UITexture, UIAtlas and UIFont (Tasharen
// Entertainment's NGUI asset). Sprites keep their atlas, sprite name, type, flip and fill amount;
// textures keep their texture and material. Nothing is drawn.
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
        Filled,
        Advanced,
    }

    public enum AdvancedType
    {
        Invisible,
        Sliced,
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
    /// atlas, a texture's from its prefab; the atlases are blank placeholders that define no
    /// sprites and the prefabs are not written, so the border is zero, as NGUI gives for an
    /// unknown sprite.
    /// </summary>
    public Vector4 border
    {
        get { return Vector4.zero; }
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

    /// <summary>
    /// The dynamic font it wraps, which the prefab names; as the prefabs are not written, a blank
    /// placeholder font named after this one, made when first asked for.
    /// </summary>
    public Font dynamicFont
    {
        get
        {
            if (mDynamicFont == null) mDynamicFont = new Font { name = name };
            return mDynamicFont;
        }
    }
}
