/*
 * Represents one tribe toggle in the filter dialog: Initialize sets its tribe and label, and Start
 * hooks the toggle so that a real change plays a sound and raises OnValueChange.
 */
namespace Wizard
{
    using System;
    using UnityEngine;

    public class TypeFilterSingle : MonoBehaviour
    {
        [SerializeField] UILabel _label = null;
        [SerializeField] UIToggle _toggle = null;

        /// <summary>
        /// Holds the last selection state seen; the onChange handler compares it with the toggle so
        /// that notifications fire only when the value actually differs.
        /// </summary>
        bool _cacheSelected;
        public bool IsSelected { get { return _toggle.value; } }
        public CardBasePrm.TribeType Type { get; private set; }
        public void SetSelected() { Value = true; }
        public void Reset() { Value = false; }
        /// <summary>
        /// Write-only: it updates both the toggle and the cache, and is used by SetSelected and
        /// Reset.
        /// </summary>
        bool Value
        {
            set
            {
                _toggle.value = value;
                _cacheSelected = value;
            }
        }

        public string TribeText /* 種族テキスト */
        {
            get { return DataMgr.GetTribeNameByKey((int)Type); }
        }

        public Action OnValueChange { get; set; }

        void Start()
        {
            EventDelegate.Add(_toggle.onChange, () =>
            {
                if (_toggle.value != _cacheSelected)
                {
                    // Selecting plays the button sound; deselecting plays the cancel sound.
                    GameMgr.GetIns().GetSoundMgr().PlaySe(_toggle.value ? Se.TYPE.SYS_COMMON_BUTTON : Se.TYPE.SYS_COMMON_CANCEL);
                    _cacheSelected = _toggle.value;
                    OnValueChange.Call();
                }
            });
        }

        public void Initialize(CardBasePrm.TribeType tribe)
        {
            Type= tribe;
            _label.text = TribeText;
        }
    }
}
