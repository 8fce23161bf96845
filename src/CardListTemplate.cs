using UnityEngine;
using Wizard;

/// <summary>
/// One card of the card lists (card list, pack results, rewards, votes...): the card art in its
/// frame, name, cost, attack and life, the count of copies owned and the "new" mark.
/// </summary>
public class CardListTemplate : MonoBehaviour
{
    private const string FRAME_SPRITE_BOSS_RUSH_SKILL = "frame_bossrush_skill";
    private const string NUM_PREFIX = "×";

    public UISprite _frameSprite;
    public UITexture _cardTexture;
    public UILabel _newLabel;
    public UILabel _nameLabel;
    public UILabel _costLabel;
    public UILabel _atkLabel;
    public UILabel _lifeLabel;
    public UILabel _numLabel;
    public UITexture _classIconTexture;
    public UISprite _bossRushIconSprite;

    private int _id;
    private int _num;
    private int _spotCardNum;
    private bool _isShowNum = true;

    public int Id
    {
        get { return _id; }
    }

    /// <summary>Whether the count shown holds spot (borrowed) copies too.</summary>
    public bool IsIncludingSpotCard
    {
        get { return _spotCardNum > 0; }
    }

    public void SetId(int cardId)
    {
        _id = cardId;
    }

    public void SetNum(int num, int spotCardNum = 0)
    {
        _num = num;
        _spotCardNum = spotCardNum;
        if (_numLabel != null)
        {
            _numLabel.text = NUM_PREFIX + (num + spotCardNum);
        }
    }

    public int GetNum()
    {
        return _num;
    }

    public int GetSpotCardNum()
    {
        return _spotCardNum;
    }

    public bool IsShowNum()
    {
        return _isShowNum;
    }

    public void ShowNum()
    {
        _isShowNum = true;
        if (_numLabel != null)
        {
            _numLabel.gameObject.SetActive(true);
        }
    }

    public void HideNum()
    {
        _isShowNum = false;
        if (_numLabel != null)
        {
            _numLabel.gameObject.SetActive(false);
        }
    }

    public void SetScale(float scale)
    {
        transform.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>Raises every widget of the card by the amount, keeping their order.</summary>
    public void AddDepth(int add)
    {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth += add;
        }
    }

    /// <summary>The frame that matches the card's kind and rarity.</summary>
    public void SetFrame(CardParameter param)
    {
        if (_frameSprite == null || param == null)
        {
            return;
        }
        string kind = param.CharType == CardBasePrm.CharaType.NORMAL ? "follower" : "spell";
        _frameSprite.spriteName = "frame_" + kind + "_" + (int)param.Rarity;
    }

    /// <summary>Sets the card's art material as the format's card master describes it.</summary>
    public void AttachShaders(CardMaster.CardMasterId cardMasterId)
    {
        if (_cardTexture == null)
        {
            return;
        }
        CardParameter param = CardMaster.GetInstance(cardMasterId).GetCardParameterFromId(_id);
        if (param != null)
        {
            _cardTexture.material = UIBase_CardManager.Get2dCardMaterial(param);
        }
        _cardTexture.color = Color.white;
        if (_frameSprite != null)
        {
            _frameSprite.color = Color.white;
        }
    }

    /// <summary>Greys the card out, as for cards not owned.</summary>
    public void AttachGrayShader()
    {
        if (_cardTexture != null)
        {
            _cardTexture.color = Color.gray;
        }
        if (_frameSprite != null)
        {
            _frameSprite.color = Color.gray;
        }
    }

    /// <summary>Draws the art as a plain texture instead of through the card material.</summary>
    public void ReplaceMaterialToTexture()
    {
        if (_cardTexture == null || _cardTexture.material == null)
        {
            return;
        }
        Texture texture = _cardTexture.material.mainTexture;
        _cardTexture.material = null;
        _cardTexture.mainTexture = texture;
    }

    public void AttachCardTexture(Texture texture)
    {
        if (_cardTexture == null)
        {
            return;
        }
        _cardTexture.material = null;
        _cardTexture.mainTexture = texture;
    }

    public void SetBossRushSkillFrame()
    {
        if (_frameSprite != null)
        {
            _frameSprite.spriteName = FRAME_SPRITE_BOSS_RUSH_SKILL;
        }
    }

    public void SetBossRushCardTexture()
    {
        Texture texture = Cute.Toolbox.ResourcesManager.LoadObject(CardImageHelpder.GetBossRushTexturePath(_id, false), true, false) as Texture;
        AttachCardTexture(texture);
    }

    public void SetBossRushIconSprite(string spriteName)
    {
        if (_bossRushIconSprite == null)
        {
            return;
        }
        _bossRushIconSprite.spriteName = spriteName;
        _bossRushIconSprite.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
    }

    /// <summary>Boss rush skills have no cost, attack, life or count.</summary>
    public void HideLabelsForBossRushSkill()
    {
        HideLabels();
        HideNum();
    }

    /// <summary>Hides the name, cost, attack and life, as on a card that shows another's values on its own parts.</summary>
    public void HideLabels()
    {
        SetActive(_costLabel, false);
        SetActive(_atkLabel, false);
        SetActive(_lifeLabel, false);
        SetActive(_nameLabel, false);
    }

    public void HideNewLabel()
    {
        SetActive(_newLabel, false);
    }

    public void SetNewLabelPos(Vector3 position)
    {
        if (_newLabel != null)
        {
            _newLabel.transform.localPosition = position;
        }
    }

    public void SetParentAndResetPos(Transform parent)
    {
        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Puts a collider over the frame so the card can be tapped, and gives the frame's event
    /// listener for the caller's handlers.
    /// </summary>
    public UIEventListener AddColliderToFrame(float scale)
    {
        GameObject target = _frameSprite != null ? _frameSprite.gameObject : gameObject;
        BoxCollider box = NGUITools.AddMissingComponent<BoxCollider>(target);
        if (_frameSprite != null)
        {
            box.size = new Vector3(_frameSprite.width * scale, _frameSprite.height * scale, 1f);
        }
        return UIEventListener.Get(target);
    }

    private static void SetActive(UILabel label, bool active)
    {
        if (label != null)
        {
            label.gameObject.SetActive(active);
        }
    }
}
