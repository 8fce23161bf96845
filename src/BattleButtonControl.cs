/*
 * Handles the battle screen's buttons: turn end, the keyword and buff panels, and the battle menu
 * with the retire, setting and quest mission dialogs it opens. Start caches the battle manager and
 * the player view, and the handlers rely on it having run. A sub-dialog opens only when none of
 * the three is already open. When it closes, its handler rebuilds the battle menu unless the
 * battle has ended or a retire was confirmed. While the menu or a keyword dialog is up, a
 * CanNotTouchCardVfx stops the hand from being touched until that close.
 */
using UnityEngine;
using Wizard.Battle;
using UnityEngine.SocialPlatforms;
using static Wizard.Data;
using LitJson;
using Wizard;

public class BattleButtonControl : MonoBehaviour
{
    /// <summary>
    /// When false, ShowBattleMenu disables the setting button on each menu it builds.
    /// </summary>
    public bool _isBattleMenuOptionsButtonPressable = true;
    bool _isBattleMenuOpen;
    public bool IsBattleMenuOpen
    {
        get { return _isBattleMenuOpen; }
    }
    bool _isRetireMenuOpen;
    public bool IsRetireMenuOpen
    {
        get { return _isRetireMenuOpen; }
    }
    public DialogBase RetireMenu
    {
        get { return _retireDialog; }
    }
    bool _isSettingMenuOpen;
    public bool IsSettingMenuOpen
    {
        get { return _isSettingMenuOpen; }
    }
    public DialogBase SettingMenu
    {
        get { return _settingDialog; }
    }
    public bool IsQuestMissionOpen { get; private set; }

    /// <summary>
    /// Set by RetireConfirm. It stops OnPressMenuBtn from opening the menu and stops the sub-dialog
    /// close handlers from rebuilding it.
    /// </summary>
    bool IsRetire;

    private BattleManagerBase _battleMgr;
    private Wizard.Battle.View.IPlayerView _battlePlayerView;
    private BattleMenuMgr _battleMenu;
    private DialogBase _retireDialog;
    private DialogBase _settingDialog;
    private DialogBase _keyWordDialog;
    private DialogBase _questMissionDialog;
    /// <summary>
    /// Touch block owned by the battle menu. The menu's close callback ends it and sets this back
    /// to null, and ShowBattleMenu checks for null so a rebuilt menu does not add a second block.
    /// </summary>
    private Wizard.Battle.View.Vfx.CanNotTouchCardVfx _canNotTouchCardVfx;

    /// <summary>
    /// Every handler below reads these two cached references.
    /// </summary>
    public void Start()
    {
        _battleMgr = BattleManagerBase.GetIns();
        _battlePlayerView = _battleMgr.BattlePlayer.PlayerBattleView;
    }

    public void OnPressTurnEnd()
    {
        // Presses are ignored unless the player is active.
        if (!_battleMgr.BattlePlayer._isPlayerActive)
        {
            return;
        }

        // While a touch is being processed, the press only pauses and resumes the battle manager
        // and returns, so the turn is not ended.
        if (_battleMgr.TouchControl.HasTouchProcessor)
        {
            // タッチ操作中はターンエンドボタンが押下不可。
            // -> 稀にターンが進まなくなる不具合が報告されているため、
            //    タッチ操作中も押下可能とした場合は押下時にターンのリセットを行う。
            _battleMgr.Pause();
            _battleMgr.Resume();
            return;
        }

        // If either of the view's turn-end dialog flags is set, a confirmation dialog is shown
        // with this object as its target. Otherwise the turn ends right away.
        if (_battlePlayerView.IsShowTurnEndDialogOfNotAttackingOrPlaying || _battlePlayerView.IsShowTurnEndDialogOfNotUsingHeroSkill)
        {
            _battlePlayerView.ShowTurnEndDialog(this.gameObject);
        }
        else
        {
            TurnEndConfirm();
        }
    }

    private void TurnEndConfirm()
    {
        // Ends the turn by registering the result of PlayerTurnEnd(false) with the vfx manager as
        // a sequential vfx.
        _battleMgr.VfxMgr.RegisterSequentialVfx(_battleMgr.OperateMgr.PlayerTurnEnd(false));
    }

    /// <summary>
    /// Card overload: builds the panel from the card and its parameter using the battle card
    /// master. The dialog is kept so HideKeyWordDialog can close it, and then the hand is blocked.
    /// </summary>
    public void OnPressKeyBtn(BattleCardBase card, GameObject labelObject, CardParameter baseParameter)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        _keyWordDialog = _battlePlayerView.CreateKeyPanel(card, labelObject.GetComponent<UILabel>(), CardMaster.BatttleCardMasterId, baseParameter);
        InitializeKeywordDialog(_keyWordDialog);
    }

    /// <summary>
    /// Text overload: uses the static panel builder with the default card master id.
    /// </summary>
    public void OnPressKeyBtn(string text, GameObject labelObject)
    {
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
        _keyWordDialog = Wizard.Battle.View.BattlePlayerView.CreateKeyPanel(text, labelObject.GetComponent<UILabel>(), CardMaster.CardMasterId.Default);
        InitializeKeywordDialog(_keyWordDialog);
    }

    /// <summary>
    /// キーワード表示ダイアログの初期設定を行う
    /// </summary>
    /// <param name="dialog"></param>
    public void InitializeKeywordDialog(DialogBase dialog)
    {
        // A null dialog gets no touch block. Nothing would ever close it, so nothing would ever
        // end the block.
        if (dialog != null)
        {
            bool isPlayerTurn = true;
            // When watching a battle, isPlayerTurn is the opposite of the network manager's
            // skill-select timing. The cast requires that manager to be a
            // NetworkBattleManagerBase.
            if (GameMgr.GetIns().IsWatchBattle)
            {
                isPlayerTurn = !(BattleManagerBase.GetIns() as NetworkBattleManagerBase).IsSkillSelectTiming;
            }
            // キーワード表示時は手札にタッチできない様に
            Wizard.Battle.View.Vfx.CanNotTouchCardVfx canNotTouchVfx = new Wizard.Battle.View.Vfx.CanNotTouchCardVfx(isPlayerTurn);
            // Each call registers a new block that only the close handler below holds.
            BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(canNotTouchVfx);

            // 閉じられることでブロッキング解除
            dialog.OnClose += () => { canNotTouchVfx.End(); };
        }
    }

    public void OnPressBuffBtn()
    {
        _battlePlayerView.ShowKeyPanel(2);
    }


    /// <summary>
    /// キーパネルをキャンセルする
    /// </summary>
    public void KeyPanelCancel()
    {
        _battlePlayerView.HideKeyPanel();
    }

    /// <summary>
    /// メニューボタンが押下された際の処理
    /// </summary>
    public void OnPressMenuBtn()
    {
        // Opens the menu only if it is not already open, the battle is still going and no retire
        // has been confirmed. The decide sound plays only in that case.
        if (!_battlePlayerView.IsMenuOpen && !_battleMgr.IsBattleEnd && !IsRetire)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            ShowBattleMenu();
        }
    }

    /// <summary>
    /// バトルメニューを表示する
    /// </summary>
    public void ShowBattleMenu()
    {
        // An existing block is reused, so a menu rebuilt from a sub-dialog's close handler does
        // not stack a second one.
        if (_canNotTouchCardVfx == null)
        {
            bool isPlayerTurn = true;
            if (GameMgr.GetIns().IsWatchBattle)
            {
                isPlayerTurn = !(BattleManagerBase.GetIns() as NetworkBattleManagerBase).IsSkillSelectTiming;
            }
            _canNotTouchCardVfx = new Wizard.Battle.View.Vfx.CanNotTouchCardVfx(isPlayerTurn);
            BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx(_canNotTouchCardVfx);
        }

        // OnPressMenuBtn checks this flag, so further presses do nothing until the close callback
        // clears it.
        _battlePlayerView.IsMenuOpen = true;
        _battlePlayerView.RearrangeHand();
        // Each call instantiates a new menu under this object, and _battleMenu points at the
        // newest one.
        GameObject battleMenuObject = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/UI/Menu/BattleMenu"), this.transform);
        battleMenuObject.transform.localScale = Vector3.one;
        _battleMenu = battleMenuObject.GetComponent<BattleMenuMgr>();
        _battleMenu.DisplayBattleMenu(() => Retire(), () => Setting(), () =>
        {
            // The close callback undoes what was set up on open. It clears IsMenuOpen, then ends
            // the touch block and forgets it.
            _battlePlayerView.IsMenuOpen = false;
            if (_canNotTouchCardVfx != null)
            {
                _canNotTouchCardVfx.End();
                _canNotTouchCardVfx = null;
            }
            // Touchability is reset unless IsMenuCloseEscape is set. The flag is then cleared, so
            // it affects only this one close.
            if (!_battlePlayerView.IsMenuCloseEscape)
            {
                _battlePlayerView.ResetTouchable();
            }
            _battlePlayerView.IsMenuCloseEscape = false;
            _battlePlayerView.RearrangeHand();
            // The turn end button is shown again only on the player's own turn, after the
            // turn-start effect has finished.
            if (_battleMgr.BattlePlayer.IsSelfTurn && !_battleMgr.BattlePlayer.IsTurnStartEffectNotFinished)
            {
                _battlePlayerView.ForceShowTurnEndButton();
            }
        }, () => ShowQuestMissionDialog());

        if (!_isBattleMenuOptionsButtonPressable)
        {
            _battleMenu.SetSettingButtonDisable();
        }

        // Registers the menu with the view as its Menu popup.
        _battlePlayerView.AddPopUpPanel(_battleMenu, Wizard.Battle.View.BattlePlayerViewBase.BattleDialogItem.Menu);
    }

    /// <summary>
    /// バトルメニューを非表示にする
    /// </summary>
    public void HideBattleMenu(bool isWithoutSE = false)
    {
        // The field is null after a close, so repeated calls play no sound and do nothing.
        if (_battleMenu != null)
        {
            if (!isWithoutSE)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_CANCEL);
            }
            _battleMenu.Close();
            _battleMenu = null;
        }
    }

    /// <summary>
    /// リタイア処理
    /// </summary>
    public void Retire()
    {
        // Retire, Setting and the quest mission dialog all use this same three-flag check, so only
        // one of them can be open at a time.
        if (!_isRetireMenuOpen && !_isSettingMenuOpen && !IsQuestMissionOpen)
        {
            _isRetireMenuOpen = true;
            DialogBase retireMenu = _battlePlayerView.ShowRetireConfirmPanel();
            // On close, the menu is rebuilt unless the battle has ended or a retire was confirmed,
            // and then the open flag is cleared.
            retireMenu.OnClose += () =>
            {
                if (!_battleMgr.IsBattleEnd && !IsRetire)
                {
                    ShowBattleMenu();
                }
                _isRetireMenuOpen = false;
            };
            // Passes this object and the RetireConfirm method name as the dialog's return message.
            retireMenu.SetReturnMsg(this.gameObject, "RetireConfirm", "", "", "");
            _retireDialog = retireMenu;
        }
    }

    /// <summary>
    /// リタイアメニューを非表示にする
    /// </summary>
    public void HideRetireMenu(bool isNotCloseEvent)
    {
        // When isNotCloseEvent is true, the OnClose handlers are removed first, so closing neither
        // rebuilds the menu nor runs the flag reset in them.
        if (_retireDialog != null)
        {
            if (isNotCloseEvent)
            {
                _retireDialog.OnClose = null;
            }
            _retireDialog.Close();
            _retireDialog = null;
        }
    }

    /// <summary>
    /// リタイア処理（実処理）
    /// </summary>
    public void RetireConfirm()
    {
        // Does nothing once either side's class is dead.
        if (BattleManagerBase.GetIns().BattlePlayer.Class.IsDead || BattleManagerBase.GetIns().BattleEnemy.Class.IsDead)
        {
            return;
        }

        // IsRetire is set even when watching, so the menu stays blocked there. Only the retire
        // itself is skipped.
        IsRetire = true;

        if (GameMgr.GetIns().IsWatchBattle)
        {
            return;
        }

        BattleManagerBase.GetIns().MenuButtonObject.SetActive(false);
        // Hides the menu button before starting the retire.
        BattleManagerBase.GetIns().PlayRetire();
    }

    /// <summary>
    /// 録画
    /// </summary>
    public void Recording()
    {
    }


    /// <summary>
    /// 設定
    /// </summary>
    public void Setting()
    {
        if (!_isRetireMenuOpen && !_isSettingMenuOpen && !IsQuestMissionOpen)
        {
            _isSettingMenuOpen = true;
            DialogBase settingMenu = _battlePlayerView.CreateBattleSetting();
            settingMenu.OnClose += () =>
            {
                if (!_battleMgr.IsBattleEnd && !IsRetire)
                {
                    ShowBattleMenu();
                }
                _isSettingMenuOpen = false;
            };
            // Every return message name is empty, so unlike in Retire no method is named for this
            // dialog.
            settingMenu.SetReturnMsg(this.gameObject, "", "", "", "");
            _settingDialog = settingMenu;
        }
    }

    /// <summary>
    /// 設定メニューを非表示にする
    /// </summary>
    public void HideSettingMenu(bool isNotCloseEvent)
    {
        if (_settingDialog != null)
        {
            if (isNotCloseEvent)
            {
                _settingDialog.OnClose = null;
            }
            _settingDialog.Close();
            _settingDialog = null;
        }
    }
    /// <summary>
    /// キーワード表示ダイアログを非表示にする
    /// </summary>
    public void HideKeyWordDialog(bool isNotCloseEvent)
    {
        if (_keyWordDialog != null)
        {
            if (isNotCloseEvent)
            {
                _keyWordDialog.OnClose = null;
            }
            _keyWordDialog.Close();
        }
    }

    private void ShowQuestMissionDialog()
    {
        // Blocked while any of the three sub-dialogs, this one included, is open.
        if (_isRetireMenuOpen || _isSettingMenuOpen || IsQuestMissionOpen)
        {
            return;
        }

        IsQuestMissionOpen = true;

        // Builds a medium dialog with only a close button and fills it with a panel made from the
        // menu's prefab. It reads _battleMenu, so it needs a menu to have been shown first.
        DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
        dialog.SetSize(DialogBase.Size.M);
        dialog.SetTitleLabel(Data.SystemText.Get("Quest_0005"));
        dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
        dialog.OnClose += () =>
        {
            if (!_battleMgr.IsBattleEnd && !IsRetire)
            {
                ShowBattleMenu();
            }
            IsQuestMissionOpen = false;
        };

        var panel = GameObject.Instantiate(_battleMenu.QuestMissionDialogPrefab).GetComponent<QuestAllConfirmDialog>();
        panel.CreateQuestAllConfirmDialog();
        dialog.SetObj(panel.gameObject);
        _questMissionDialog = dialog;
    }

    private void HideQuestMissionDialog(bool isNotCloseEvent)
    {
        if (_questMissionDialog == null)
        {
            return;
        }

        if (isNotCloseEvent)
        {
            _questMissionDialog.OnClose = null;
        }
        _questMissionDialog.Close();
    }

    /// <summary>
    /// バトル中に開く可能性のある、すべての画面を閉じる
    /// </summary>
    public void HideAllMenu(bool isWithoutSE = false)
    {
        // Closes the menu first, then each dialog with its close events dropped so none of them
        // rebuilds the menu. Only the menu close can play a sound.
        HideBattleMenu(isWithoutSE);
        HideRetireMenu(true);
        HideSettingMenu(true);
        HideKeyWordDialog(true);
        HideQuestMissionDialog(true);
    }

    public void OnPressMulliganSubmit()
    {
        _battleMgr.MulliganSubmit();
    }

}
