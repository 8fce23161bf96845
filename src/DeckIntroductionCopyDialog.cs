/*
 * Drives the options of the deck copy confirmation: a copy-to-MyRotation toggle plus
 * foil-preferred and prize-preferred toggles. Initialize must run before Start, because Start
 * picks the saved-state key from the rotation-period flag that Initialize sets.
 */
using UnityEngine;
using Wizard;
using Wizard.DeckCardEdit;

public class DeckIntroductionCopyDialog : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelCopyConfirm;

    [SerializeField]
    private UILabel _labelHint;

    [SerializeField]
    private Wizard.Dialog.Setting.ItemToggle _copyToMyRotation;

    [SerializeField]
    private Wizard.Dialog.Setting.ItemToggle _premium;

    [SerializeField]
    private Wizard.Dialog.Setting.ItemToggle _prize;

    [SerializeField]
    private UIGrid _grid;

    private const float GRID_Y_WITH_MY_ROTATION = -15f;
    private const float HINT_Y_WITH_MY_ROTATION = 53f;

    public bool IsMyRotationDeck = false;
    public bool IsResurgentToMyRotationDeck = false;
    /// <summary>
    /// True for a MyRotation deck whatever the toggle says. Otherwise the toggle counts only while
    /// it is displayed, so a saved true is ignored when the toggle is hidden.
    /// </summary>
    public bool IsCopyToMyRotation { get { return IsMyRotationDeck || (DisplayCopyToMyRotation && _copyToMyRotation.GetValue()); } }

    public string LabelCopyConfirm
    {
        set { _labelCopyConfirm.text = value; }
    }

    public string LabelHint
    {
        set { _labelHint.text = value; }
    }

    /// <summary>
    /// Shown only inside the copy period, for decks that are not MyRotation, and when not disabled.
    /// </summary>
    private bool DisplayCopyToMyRotation { get { return Wizard.Data.MyRotationAllInfo.IsWithinCopyDeckIntroductionPeriod && !IsMyRotationDeck && !IsDisableMyRotation; } }
    public bool IsDisableMyRotation { get; set; }

    /// <summary>
    /// Chooses between the two saved keys by the _isRotationPeriod flag set in Initialize.
    /// </summary>
    private System.Collections.Generic.KeyValuePair<string, int> MyRotationSaveDataKey { get { return _isRotationPeriod ? PlayerPrefsWrapper.DECK_INTRO_IS_MYROTATION_COPY_EQUAL_PERIOD : PlayerPrefsWrapper.DECK_INTRO_IS_MYROTATION_COPY_NOT_EQUAL_PERIOD; } }
    private bool _isRotationPeriod;

    public void Initialize(bool isRotationPeriod)
    {
        _isRotationPeriod = isRotationPeriod;
    }

    private void Start()
    {
        // For resurgent decks the toggle is hidden and forced off, and no state is restored or
        // saved.
        if (IsResurgentToMyRotationDeck)
        {
            _copyToMyRotation.gameObject.SetActive(false);
            _copyToMyRotation.SetValue(false, true);
            _copyToMyRotation.SetActive_SeparatorLine(false);
        }
        else
        {
            // マイローテーションコピーの設定
            _copyToMyRotation.gameObject.SetActive(DisplayCopyToMyRotation);
            // This display-based value is overwritten right away by the saved value. The change
            // callback is attached after restoring, so the restore itself is not written back.
            _copyToMyRotation.SetValue(DisplayCopyToMyRotation, true);
            _copyToMyRotation.SetActive_SeparatorLine(true);

            // 前回の状態を復元
            _copyToMyRotation.SetValue(PlayerPrefsWrapper.GetBool(MyRotationSaveDataKey), true);

            // 状態保存
            _copyToMyRotation.AddChangeCallback(() =>
            {
                PlayerPrefsWrapper.SetValue(MyRotationSaveDataKey, _copyToMyRotation.GetValue() ? 1 : 0);
            });
            // The layout shifts only when the toggle row is visible.
            if (DisplayCopyToMyRotation)
            {
                ChangeY(_grid.transform, GRID_Y_WITH_MY_ROTATION);
                ChangeY(_labelHint.transform, HINT_Y_WITH_MY_ROTATION);
            }
        }

        // フォイル優先設定
        var itemPremium = _premium;
        // Foil and prize toggles start from the user config and send each change immediately.
        itemPremium.SetValue(Wizard.Data.Load.data._userConfig.IsFoilPreferred, true);
        itemPremium.AddChangeCallback(() =>
        {
            DeckCardEditUI.SendConfigUpdateFoilPreferred(itemPremium.GetValue());
        });
        itemPremium.SetActive_SeparatorLine(true);

        // プライズ優先設定
        var itemPrize = _prize;
        itemPrize.SetValue(Wizard.Data.Load.data._userConfig.IsPrizePreferred, true);
        itemPrize.AddChangeCallback(() =>
        {
            DeckCardEditUI.SendConfigUpdatePrizePreferred(itemPrize.GetValue());
        });
        itemPrize.SetActive_SeparatorLine(true);

        // Lays out the grid again, since rows may have been hidden.
        _grid.Reposition();
    }

    #region local method

    /// <summary>
    /// Changes only y, keeping x and z.
    /// </summary>
    private static void ChangeY(Transform trans, float y)
    {
        var pos = trans.localPosition;
        pos.y = y;
        trans.localPosition = pos;
    }

    #endregion // local method
}
