// Stand-in for NGUI's sprite widgets (UIBasicSprite, UISprite, UITexture) and UIAtlas/UISpriteData/UIFont: they keep the sprite name, atlas, texture, fill and slicing settings; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum AdvancedType { Invisible, Sliced, Tiled }
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] protected float mFillAmount = 1.0f;
    [SerializeField] protected bool mInvert = false;
    [SerializeField] protected Flip mFlip = Flip.Nothing;

    public AdvancedType centerType = AdvancedType.Sliced;
    public AdvancedType leftType = AdvancedType.Sliced;
    public AdvancedType rightType = AdvancedType.Sliced;
    public AdvancedType bottomType = AdvancedType.Sliced;
    public AdvancedType topType = AdvancedType.Sliced;

    public virtual Type type { get { return mType; } set { if (mType != value) { mType = value; MarkAsChanged(); } } }
    public Flip flip { get { return mFlip; } set { if (mFlip != value) { mFlip = value; MarkAsChanged(); } } }
    public FillDirection fillDirection { get { return mFillDirection; } set { if (mFillDirection != value) { mFillDirection = value; MarkAsChanged(); } } }

    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            float val = Mathf.Clamp01(value);
            if (mFillAmount != val)
            {
                mFillAmount = val;
                MarkAsChanged();
            }
        }
    }

    public bool invert { get { return mInvert; } set { if (mInvert != value) { mInvert = value; MarkAsChanged(); } } }

    public bool hasBorder
    {
        get
        {
            Vector4 br = border;
            return br.x != 0f || br.y != 0f || br.z != 0f || br.w != 0f;
        }
    }

    public virtual float pixelSize { get { return 1f; } }
}

public class UISprite : UIBasicSprite
{
    [NonSerialized] UIAtlas mAtlas;
    // A serialized string is never null: the engine's serializer leaves it empty.
    [SerializeField] string mSpriteName = "";
    [NonSerialized] UISpriteData mSprite;

    public UIAtlas atlas
    {
        // A sprite a blank placeholder answers for draws from a blank atlas (missing art).
        get { if (mAtlas == null && gameObject.m_blank) mAtlas = GameObject.CreateAsset("").AddComponent<UIAtlas>(); return mAtlas; }
        set
        {
            if (mAtlas != value)
            {
                mAtlas = value;
                mSprite = null;
                MarkAsChanged();
            }
        }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (mSpriteName != value)
            {
                mSpriteName = value;
                mSprite = null;
                MarkAsChanged();
            }
        }
    }

    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : base.material; }
        set { base.material = value; }
    }

    public override Texture mainTexture
    {
        get { Material m = material; return m != null ? m.mainTexture : base.mainTexture; }
        set { base.mainTexture = value; }
    }

    public override Vector4 border
    {
        get
        {
            UISpriteData sp = GetAtlasSprite();
            if (sp == null) return base.border;
            return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
        }
        set
        {
            UISpriteData sp = GetAtlasSprite();
            if (sp == null) return;
            sp.borderLeft = (int)value.x;
            sp.borderBottom = (int)value.y;
            sp.borderRight = (int)value.z;
            sp.borderTop = (int)value.w;
        }
    }

    public override float pixelSize { get { return mAtlas != null ? mAtlas.pixelSize : 1f; } }

    public UISpriteData GetAtlasSprite()
    {
        if (mSprite != null && mSprite.name == mSpriteName) return mSprite;
        if (mAtlas == null || string.IsNullOrEmpty(mSpriteName)) return null;
        mSprite = mAtlas.GetSprite(mSpriteName);
        return mSprite;
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        UISpriteData sp = GetAtlasSprite();
        // Unlike NGUI's UISprite, which leaves Tiled sprites at their size and does nothing
        // without a main texture, this stub resizes any sprite it finds in the atlas unless it is
        // bordered and neither Simple nor Filled. For example, a Tiled 31x20 sprite with no border
        // or padding at pixelSize 1 becomes 32x20.
        if (sp == null || (type != Type.Simple && type != Type.Filled && hasBorder)) return;
        int w = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
        int h = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingTop + sp.paddingBottom));
        if ((w & 1) == 1) ++w;
        if ((h & 1) == 1) ++h;
        width = w;
        height = h;
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    [SerializeField] Texture mTexture;
    [SerializeField] Shader mShader;
    [SerializeField] Vector4 mBorder = Vector4.zero;

    public override Texture mainTexture
    {
        get
        {
            if (mTexture != null) return mTexture;
            if (mMat != null) return mMat.mainTexture;
            return null;
        }
        set
        {
            if (mTexture != value)
            {
                mTexture = value;
                MarkAsChanged();
            }
        }
    }

    public override Material material
    {
        get { return mMat; }
        set
        {
            if (mMat != value)
            {
                mMat = value;
                MarkAsChanged();
            }
        }
    }

    public override Shader shader
    {
        get
        {
            if (mMat != null) return mMat.shader;
            return mShader;
        }
        set
        {
            if (mShader != value)
            {
                mShader = value;
                MarkAsChanged();
            }
        }
    }

    public override Vector4 border { get { return mBorder; } set { if (mBorder != value) { mBorder = value; MarkAsChanged(); } } }

    public Rect uvRect
    {
        get { return mRect; }
        set
        {
            if (mRect != value)
            {
                mRect = value;
                MarkAsChanged();
            }
        }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (type == Type.Tiled) return;
        Texture tex = mainTexture;
        if (tex == null) return;
        if (type == Type.Simple || type == Type.Filled || !hasBorder)
        {
            int w = Mathf.RoundToInt(tex.width * uvRect.width);
            int h = Mathf.RoundToInt(tex.height * uvRect.height);
            if ((w & 1) == 1) ++w;
            if ((h & 1) == 1) ++h;
            width = w;
            height = h;
        }
    }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x = 0;
    public int y = 0;
    public int width = 0;
    public int height = 0;
    public int borderLeft = 0;
    public int borderRight = 0;
    public int borderTop = 0;
    public int borderBottom = 0;
    public int paddingLeft = 0;
    public int paddingRight = 0;
    public int paddingTop = 0;
    public int paddingBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
    [SerializeField] Material material;
    [SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
    [SerializeField] float mPixelSize = 1f;
    /// <summary>
    /// Nothing here sets this field, so it stays null and every member below reads this atlas's own
    /// material, list and pixel size. NGUI's UIAtlas exposes it through its replacement property.
    /// </summary>
    [NonSerialized] UIAtlas mReplacement;

    public Material spriteMaterial
    {
        get { return mReplacement != null ? mReplacement.spriteMaterial : material; }
        set { if (mReplacement != null) mReplacement.spriteMaterial = value; else material = value; }
    }

    public List<UISpriteData> spriteList
    {
        get { return mReplacement != null ? mReplacement.spriteList : mSprites; }
        set { if (mReplacement != null) mReplacement.spriteList = value; else mSprites = value; }
    }

    public float pixelSize { get { return mReplacement != null ? mReplacement.pixelSize : mPixelSize; } set { mPixelSize = value; } }

    public UISpriteData GetSprite(string name)
    {
        if (mReplacement != null) return mReplacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        foreach (UISpriteData s in mSprites)
            if (s != null && s.name == name) return s;
        return null;
    }
}

// Stand-in for NGUI's UIFont (bitmap font): its size and the atlas it draws from.
public class UIFont : MonoBehaviour
{
    /// <summary>
    /// Only a default size is kept. NGUI's UIFont also holds the atlas, material and glyph data it
    /// draws with.
    /// </summary>
    [SerializeField] int mDefaultSize = 16;
}
