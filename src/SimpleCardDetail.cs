using UnityEngine;
using Wizard;

/// <summary>
/// A small card detail window (the home screen's center card): the card's name, cost, attack,
/// life and text. It is closed until a tap opens it over the card, labels and all, and closes with a
/// tap outside when that is enabled.
/// </summary>
public class SimpleCardDetail : MonoBehaviour
{
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _costLabel;
    [SerializeField] private UILabel _atkLabel;
    [SerializeField] private UILabel _lifeLabel;
    [SerializeField] private UILabel _skillLabel;
    [SerializeField] private GameObject _craftPanel;
    [SerializeField] private BoxCollider _closeCollider;

    public int CardId { get; private set; }

    public bool IsVisible
    {
        get { return gameObject.activeSelf; }
    }

    private void Awake()
    {
        HideDetail();
    }

    /// <summary>Shows the card's details and opens the window.</summary>
    public void ChangeDetail(int cardId, CardMaster.CardMasterId cardMasterId)
    {
        CardId = cardId;
        CardParameter param = CardMaster.GetInstance(cardMasterId).GetCardParameterFromId(cardId);
        if (param != null)
        {
            SetText(_nameLabel, param.CardName);
            SetText(_costLabel, param.Cost.ToString());
            bool isFollower = param.CharType == CardBasePrm.CharaType.NORMAL;
            SetText(_atkLabel, isFollower ? param.Atk.ToString() : string.Empty);
            SetText(_lifeLabel, isFollower ? param.Life.ToString() : string.Empty);
            SetText(_skillLabel, param.ConvertedSkillDescription);
        }
        gameObject.SetActive(true);
    }

    public void HideDetail()
    {
        gameObject.SetActive(false);
    }

    public void SetLocalOffset(Vector3 offset)
    {
        transform.localPosition = offset;
    }

    public void ActiveCraftPanel(bool active)
    {
        if (_craftPanel != null)
        {
            _craftPanel.SetActive(active);
        }
    }

    /// <summary>Whether a tap outside the window closes it.</summary>
    public void ActiveCloseCollider(bool active)
    {
        if (_closeCollider == null)
        {
            return;
        }
        _closeCollider.enabled = active;
        UIEventListener.Get(_closeCollider.gameObject).onClick = go => HideDetail();
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text ?? string.Empty;
        }
    }
}
