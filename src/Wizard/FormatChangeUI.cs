/*
 * Drives a three-button format switcher for guild screens: rotation, unlimited and an optional
 * third format. Create instantiates the prefab, and Initialize wires the click handlers, sets up
 * the third button and applies the default format. After that, clicks go through
 * OnClickChangeFormatBtn, which stores _currentFormatCategory, swaps the "_on"/"_off" suffix of
 * each button's normal sprite and notifies the caller's callback. Only categories listed in
 * ANOTHER_BTN_SPRITES can be shown or greyed on the third button. After each change all three
 * buttons stay disabled for 0.4 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class FormatChangeUI : MonoBehaviour
    {
        private const string UNLIMITED_CENTER_SPRITE_OFF = "btn_unlimited_center_off";
        private const string UNLIMITED_CENTER_SPRITE_ON = "btn_unlimited_center_on";
        private const string UNLIMITED_RIGHT_SPRITE_OFF = "btn_gacha_unlimited_off";
        private const string UNLIMITED_RIGHT_SPRITE_ON = "btn_gacha_unlimited_on";
        private const string OLD_ROTATION_SPRITE_ON = "btn_gacha_rotation_on";
        private const string OLD_ROTATION_SPRITE_OFF = "btn_gacha_rotation_off";

        /// <summary>
        /// Sprite pairs for the third button, stored as (on, off). Only these four categories can
        /// occupy it, and UpdateAnotherFormatButton indexes this table directly.
        /// </summary>
        private static readonly Dictionary<FormatCategory, (string, string)> ANOTHER_BTN_SPRITES = new Dictionary<FormatCategory, (string, string)>()
        {
            { FormatCategory.Other, ("btn_gacha_other_on", "btn_gacha_other_off") },
            { FormatCategory.PreRotation, ("btn_prerotation_on", "btn_prerotation_off") },
            { FormatCategory.Crossover, ("btn_gacha_crossover_on", "btn_gacha_crossover_off") },
            { FormatCategory.MyRotation, ("btn_gacha_myrotation_on", "btn_gacha_myrotation_off") },
        };

        public enum FormatCategory
        {
            Invalid = 0,
            Rotation = 1,
            Unlimited = 2,
            PreRotation = 3,
            Crossover = 4,
            Hof = 5,
            Windfall = 6,
            MyRotation = 7,
            Avatar = 8,
            Other = 9,
            Hide = Invalid,     // no other format: the third button is hidden
        }

        [SerializeField] private UIButton _btnRotation = default;
        [SerializeField] private UIButton _btnUnlimited = default;
        [SerializeField] private UIButton _btnAnother = default;

        /// <summary>
        /// Starts as Rotation, but Initialize overwrites it with the default category before any
        /// click can be handled.
        /// </summary>
        private FormatCategory _currentFormatCategory = FormatCategory.Rotation;

        /// <summary>
        /// Invoked only from OnClickChangeFormatBtn, so the initial ChangeFormat in Initialize does
        /// not notify the caller.
        /// </summary>
        private System.Action<FormatCategory> _onChangeFormat;

        /// <summary>
        /// ギルドのフォーマット切り替えボタンを作成
        /// </summary>
        public static FormatChangeUI Create(FormatCategory defaultFormatCategory, FormatCategory anotherFormatCategory, System.Action<FormatCategory> onChangeFormat)
        {
            // Loads the prefab from Resources, takes its FormatChangeUI component, activates it,
            // then initializes it with the given categories and callback.
            var ui = (Instantiate(Resources.Load("UI/layoutParts/Guild/FormatChangeUI")) as GameObject).GetComponent<FormatChangeUI>();
            ui.gameObject.SetActive(true);
            ui.Initialize(defaultFormatCategory, anotherFormatCategory, onChangeFormat);

            return ui;
        }

        #region でっぱり用フォーマット関係
        /// <summary>
        /// 古いローテの画像を見せる（でっぱりだけ特例）
        /// </summary>
        public void ShowOldRotationIcon()
        {
            // Puts the on-variant name into normalSprite. A later ChangeFormat still toggles its
            // suffix through RenameSpriteString, so these names must keep their "_on"/"_off"
            // endings.
            _btnRotation.normalSprite = OLD_ROTATION_SPRITE_ON;
            _btnRotation.pressedSprite = OLD_ROTATION_SPRITE_OFF;
        }

        /// <summary>
        /// フォーマットを変更する
        /// </summary>
        /// <param name="inFormatCategory"></param>
        public void ChangeFormat(FormatCategory inFormatCategory)
        {
            // Updates state and sprites without playing a sound or calling _onChangeFormat, so
            // callers can switch the display silently.
            _currentFormatCategory = inFormatCategory;

            UpdateFormatBtnSprite(inFormatCategory);
        }

        /// <summary>
        /// 指定したフォーマットタイプのボタン有効化,無効化
        /// </summary>
        /// <param name="formatCategory"></param>
        /// <param name="isEnable"></param>
        public void SetEnableFormatButton(FormatCategory formatCategory, bool isEnable)
        {
            // Greys one button rather than disabling it. Categories other than Rotation and
            // Unlimited map to the third button, and a category missing from ANOTHER_BTN_SPRITES
            // (for example Hof or Invalid) does nothing.
            switch (formatCategory)
            {
                case FormatCategory.Rotation:
                    UIManager.SetObjectToGrey(_btnRotation.gameObject, !isEnable);
                    break;
                case FormatCategory.Unlimited:
                    UIManager.SetObjectToGrey(_btnUnlimited.gameObject, !isEnable);
                    break;
                default:
                    if (ANOTHER_BTN_SPRITES.ContainsKey(formatCategory))
                    {
                        UIManager.SetObjectToGrey(_btnAnother.gameObject, !isEnable);
                    }
                    break;
            }
        }

        /// <summary>
        /// フォーマットを切り替えるボタンのUIを更新する
        /// </summary>
        /// <param name="anotherFormatCategory"></param>
        public void UpdateAnotherFormatButton(FormatCategory anotherFormatCategory)
        {
            // Invalid (also named Hide) hides the third button, and the unlimited button then uses
            // the right-edge sprites instead of the center ones.
            var isAnotherFormatEnable = anotherFormatCategory != FormatCategory.Invalid;
            _btnAnother.gameObject.SetActive(isAnotherFormatEnable);

            // Both unlimited and third-button sprites are reset to their off variants here. The
            // selected highlight is applied later by UpdateFormatBtnSprite, which Initialize
            // reaches through ChangeFormat after this method.
            _btnUnlimited.normalSprite = isAnotherFormatEnable ? UNLIMITED_CENTER_SPRITE_OFF : UNLIMITED_RIGHT_SPRITE_OFF;
            _btnUnlimited.pressedSprite = isAnotherFormatEnable ? UNLIMITED_CENTER_SPRITE_ON : UNLIMITED_RIGHT_SPRITE_ON;

            if (isAnotherFormatEnable)
            {
                // Clearing first keeps exactly one handler when this method runs again with a new
                // category.
                _btnAnother.onClick.Clear();
                _btnAnother.onClick.Add(new EventDelegate(() => OnClickChangeFormatBtn(anotherFormatCategory)));
                // Any non-Invalid category that is not a key of ANOTHER_BTN_SPRITES throws
                // KeyNotFoundException here. normalSprite gets Item2 (off) and pressedSprite gets
                // Item1 (on).
                _btnAnother.normalSprite = ANOTHER_BTN_SPRITES[anotherFormatCategory].Item2;
                _btnAnother.pressedSprite = ANOTHER_BTN_SPRITES[anotherFormatCategory].Item1;
            }
            else
            {
                _btnAnother.onClick.Clear();
            }
        }

        private void Initialize(FormatCategory defaultFormatCategory, FormatCategory anotherFormatCategory, System.Action<FormatCategory> onChangeFormat)
        {
            // The third button must be set up before ChangeFormat runs, because the sprite update
            // rewrites the normal sprite names that UpdateAnotherFormatButton assigns.
            InitializeFormatCategoryButtons(anotherFormatCategory);

            // フォーマット変更時の処理をセットする
            _onChangeFormat = onChangeFormat;

            // 初期値を入れる
            ChangeFormat(defaultFormatCategory);
        }

        // フォーマットボタンの初期化
        private void InitializeFormatCategoryButtons(FormatCategory anotherFormatCategory)
        {
            _btnRotation.onClick.Add(new EventDelegate(() => OnClickChangeFormatBtn(FormatCategory.Rotation)));
            _btnUnlimited.onClick.Add(new EventDelegate(() => OnClickChangeFormatBtn(FormatCategory.Unlimited)));

            UpdateAnotherFormatButton(anotherFormatCategory);
        }

        private void OnClickChangeFormatBtn(FormatCategory formatCategory)
        {
            // Clicking the already selected format is ignored: no sound, no callback and no
            // lockout.
            if (_currentFormatCategory == formatCategory)
            {
                return;
            }

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

            ChangeFormat(formatCategory);

            _onChangeFormat.Call(formatCategory);

            // The lockout uses isEnabled, which is separate from the greying done by
            // SetEnableFormatButton.
            StartCoroutine(WaitForCanClickFormatBtns());
        }

        private IEnumerator WaitForCanClickFormatBtns()
        {
            SetEnableAllBtns(false);
            // After the 0.4 s wait, isEnabled is set back to true on all three buttons, whatever
            // it was before the click.
            yield return new WaitForSeconds(0.4f);
            SetEnableAllBtns(true);
        }

        private void SetEnableAllBtns(bool isEnable)
        {
            _btnRotation.isEnabled = isEnable;
            _btnUnlimited.isEnabled = isEnable;
            _btnAnother.isEnabled = isEnable;
        }

        private string RenameSpriteString(string spriteName, bool isEnable)
        {
            // Swaps the suffix toward the requested state. With isEnable true,
            // "btn_unlimited_center_off" becomes "btn_unlimited_center_on"; with false the
            // reverse. Replace acts on every occurrence, and a name already in the requested state
            // comes back unchanged.
            var beforeText = isEnable ? "_off" : "_on";
            var afterText = isEnable ? "_on" : "_off";
            return spriteName.Replace(beforeText, afterText);
        }

        private void UpdateFormatBtnSprite(FormatCategory inFormatCategory)
        {
            // Only normalSprite is toggled; pressedSprite keeps whatever was set earlier. A
            // category that is not Rotation, not Unlimited and not in ANOTHER_BTN_SPRITES leaves
            // all sprites unchanged, although ChangeFormat has still stored it as current.
            switch (inFormatCategory)
            {
                case FormatCategory.Rotation:
                    _btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, true);
                    _btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, false);
                    _btnAnother.normalSprite = RenameSpriteString(_btnAnother.normalSprite, false);
                    break;
                case FormatCategory.Unlimited:
                    _btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, false);
                    _btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, true);
                    _btnAnother.normalSprite = RenameSpriteString(_btnAnother.normalSprite, false);
                    break;
                default:
                    if (ANOTHER_BTN_SPRITES.ContainsKey(inFormatCategory))
                    {
                        _btnRotation.normalSprite = RenameSpriteString(_btnRotation.normalSprite, false);
                        _btnUnlimited.normalSprite = RenameSpriteString(_btnUnlimited.normalSprite, false);
                        _btnAnother.normalSprite = RenameSpriteString(_btnAnother.normalSprite, true);
                    }
                    break;
            }
        }
        #endregion
    }
}
