using System;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A class (leader) button of the class pickers: the leader's picture, and marks for a class
    /// that is unavailable, already used, or new.
    /// </summary>
    public class ClassSelectionButton : MonoBehaviour
    {
        [SerializeField] private UITexture _charaTexture;
        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private GameObject _disableCover;
        [SerializeField] private GameObject _usedMark;
        [SerializeField] private GameObject _newMark;

        private Action<ClassSelectionButton> _onClick;

        public ClassCharacterMasterData ClassCharacterMasterData { get; private set; }
        public bool IsDisabled { get; private set; }
        public bool IsUsed { get; private set; }

        /// <param name="isDisabled">The class can't be chosen; taps are ignored.</param>
        /// <param name="isUsed">The class is used already (marked, still selectable).</param>
        /// <param name="isNew">The class is new to the player.</param>
        public void Init(ClassCharacterMasterData data, Texture charaTexture, Action<ClassSelectionButton> onClick, bool isDisabled, bool isUsed, bool isNew)
        {
            ClassCharacterMasterData = data;
            _onClick = onClick;
            IsDisabled = isDisabled;
            IsUsed = isUsed;
            if (_charaTexture != null)
            {
                _charaTexture.mainTexture = charaTexture;
            }
            if (_nameLabel != null && data != null)
            {
                _nameLabel.text = data.chara_name;
            }
            SetActive(_disableCover, isDisabled);
            SetActive(_usedMark, isUsed);
            SetActive(_newMark, isNew);
            UIEventListener.Get(gameObject).onClick = go => OnClick();
        }

        private void OnClick()
        {
            if (IsDisabled || _onClick == null)
            {
                return;
            }
            _onClick(this);
        }

        private static void SetActive(GameObject obj, bool active)
        {
            if (obj != null)
            {
                obj.SetActive(active);
            }
        }
    }
}
