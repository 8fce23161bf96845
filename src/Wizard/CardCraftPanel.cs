using System;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The craft and destruct buttons of the card detail, with the red ether crafting costs, the red
    /// ether destructing gives and the red ether the player holds. The craft button is enabled only
    /// while the owner may craft the card (enough red ether among others), the destruct button only
    /// while a copy is held, as their OK does nothing else.
    /// </summary>
    public class CardCraftPanel : MonoBehaviour
    {
        [SerializeField]
        private UIButton _craftButton = null;
        [SerializeField]
        private UIButton _destructButton = null;
        //! 生成に必要なレッドエーテル.
        [SerializeField]
        private UILabel _craftRedEtherLabel = null;
        //! 分解で得るレッドエーテル.
        [SerializeField]
        private UILabel _destructRedEtherLabel = null;
        //! 所持レッドエーテル.
        [SerializeField]
        private UILabel _haveRedEtherLabel = null;

        private Action _onCraft;
        private Action _onDestruct;
        private CardDetailUI _owner;

        public void Init(Action onCraft, Action onDestruct)
        {
            _onCraft = onCraft;
            _onDestruct = onDestruct;
            // The held red ether is the card detail's own label (one label in the prefab).
            CardDetailUI owner = _owner = GetComponentInParent<CardDetailUI>(true);
            if (owner != null)
            {
                _haveRedEtherLabel = owner.RedEtherHaveValueLabel;
            }
            if (_craftButton != null)
            {
                UIEventListener.Get(_craftButton.gameObject).onClick = OnClickCraft;
            }
            if (_destructButton != null)
            {
                UIEventListener.Get(_destructButton.gameObject).onClick = OnClickDestruct;
            }
        }

        //! カードの生成・分解のレッドエーテル量を表示する.
        public void UpdateCraftPanel(CardParameter card, bool isUpdateHaveRedether)
        {
            SetText(_craftRedEtherLabel, card.UseRedEther);
            SetText(_destructRedEtherLabel, card.GetRedEther);
            if (_craftButton != null && _owner != null)
            {
                _craftButton.isEnabled = _owner.IsCraftable;
            }
            if (_destructButton != null && _owner != null)
            {
                _destructButton.isEnabled = _owner.IsDestructible;
            }
            if (isUpdateHaveRedether)
            {
                SetText(_haveRedEtherLabel, PlayerStaticData.UserRedEtherCount);
            }
        }

        private static void SetText(UILabel label, int value)
        {
            if (label != null)
            {
                label.text = value.ToString();
            }
        }

        private void OnClickCraft(GameObject go)
        {
            _onCraft.Call();
        }

        private void OnClickDestruct(GameObject go)
        {
            _onDestruct.Call();
        }
    }
}
