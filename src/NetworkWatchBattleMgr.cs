/*
 * Runs a battle for a spectator rather than a player. The constructor swaps in watch-specific
 * touch control, battle data, receiver, card-setup and operate-receive objects, and the
 * player-only actions (sending turn end, menu buttons, recovery setup) are empty overrides. Each
 * side's hand-card selection is mirrored by sliding that card up or down through queued vfx. Two
 * checkers watch the spectator's own connection and a competitor leaving; either one opens a
 * dialog whose OK button ends the battle and returns to the gathering screen or a home tab.
 * Results go through FinishBattleSend once per instance, which turns a received or judged result
 * code into queued class-death and game-end effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Wizard;
using Wizard.Battle;
// using Wizard.Battle.Content; (no such namespace; nothing here used it)
// using Wizard.Battle.PassiveSkill; (no such namespace; nothing here used it)
// using Wizard.Battle.PassiveSkill.Info; (no such namespace; nothing here used it)
// using Wizard.Battle.Target; (no such namespace; nothing here used it)
using Wizard.Battle.View;
// using Wizard.Battle.View.Animation; (no such namespace; nothing here used it)
// using Wizard.Battle.View.Sound; (no such namespace; nothing here used it)
// using Wizard.Battle.View.UI; (no such namespace; nothing here used it)
using Wizard.Battle.View.Vfx;
using Wizard.RoomMatch;

public partial class NetworkWatchBattleMgr : NetworkBattleManagerBase
{
    /// <summary>
    /// Created in SetUpDisconnectCheck; its OnDisp and OnErase open and close the disconnect
    /// dialog, and DisposeBattleGameObj finishes it.
    /// </summary>
    public WatcherDisconnectChecker watcherDisconnectChecker;
    /// <summary>
    /// Started by OpponentDisconnectCallback and finished by OpponentAliveCallback, so its dialog
    /// appears only while a competitor stays disconnected.
    /// </summary>
    public WatcherLeaveChecker watcherLeaveChecker;
    /// <summary>
    /// Both StartWatcherDisconnect and StartCompetitorLeave write this one field, so an erase from
    /// either checker closes whichever dialog was opened last.
    /// </summary>
    public DialogBase disconnectDialog;

    /// <summary>
    /// Copied once from GameMgr in the constructor and cleared on dispose.
    /// </summary>
    public bool IsHandCardInvisible;

    /// <summary>
    /// Convention watches return to the CONVENTION tab and all others to ROOMMATCH; when
    /// ConnectController was null at construction, _isConventionWatch stays false and ROOMMATCH is
    /// used.
    /// </summary>
    private int MyPageReturnIndex
    {
        get
        {
            if (!_isConventionWatch)
            {
                return (int)MyPageMenu.Tabs.ROOMMATCH;
            }

            return (int)MyPageMenu.Tabs.CONVENTION;
        }
    }

    /// <summary>
    /// At most one raised card per side; null means that side has no card lifted.
    /// </summary>
    private SelectObjectHandCard _cardSelectedByOwner = null;
    private SelectObjectHandCard _cardSelectedByGuest = null;

    /// <summary>
    /// Both flags are read from ConnectController only in the constructor and stay false when it
    /// was null; later code uses these stored values even after the room info is destroyed.
    /// </summary>
    private bool _isConventionWatch;
    private bool _isGathering;

    /// <summary>
    /// Set by FinishBattleSend on its first call so later calls return at once.
    /// </summary>
    protected bool isResultDone;

    /// <summary>
    /// TouchControl must exist before it is handed to OperateMgr, and networkBattleData must exist
    /// before the setup-card event and operate receive, which are built from it.
    /// SetUpDisconnectCheck is virtual and runs here, so an override in a derived class runs before
    /// that class's own constructor body.
    /// </summary>
    public NetworkWatchBattleMgr(Wizard.BattleMgr.IBattleMgrContentsCreator contentsCreator) : base(contentsCreator)
    {
        this.TouchControl = new WatchTouchControl(this, _battleCamera, _backGround);
        this.OperateMgr.SetTouchControl(this.TouchControl);
        this.networkBattleData = new NetworkWatchBattleData(this);
        this.networkReceiver = new NetworkWatchBattleReceiver(this);
        _networkBattleSetupCardEventBase = new NetworkWatchBattleSetupCardEvent(this, this.RegisterActionManager, this.networkBattleData);
        this.recoveryToDispChecker = new RecoveryToDispChecker();
        // Replay battles take NewReplayOperateReceive; otherwise the virtual CreateOperateReceive
        // picks the receiver.
        this.OperateReceive = GameMgr.GetIns().IsNewReplayBattle ? new NewReplayOperateReceive(this, this.RegisterActionManager, this.OperateMgr, this.networkBattleData) : this.CreateOperateReceive();
        // Both handlers call ControlDisconnectOffTouchAndView, which this class overrides to do
        // nothing, so the inherited disconnect display never locks touch or view for a spectator.
        this.disconnectToDispChecker.OnDisp += () =>
        {
            ControlDisconnectOffTouchAndView(true);
        };

        this.disconnectToDispChecker.OnErase += () =>
        {
            ControlDisconnectOffTouchAndView(false);
        };

        this.BattleFinishToStopIntervalChecker();

        // 手札非表示の解除
        IsHandCardInvisible = GameMgr.GetIns().IsWatchHandInvisible;
        // Resetting the GameMgr flag after copying it means the next battle built starts with
        // visible hands unless the flag is set again.
        GameMgr.GetIns().IsWatchHandInvisible = false;

        // Without a controller, the watch is treated as a plain room match that is not a
        // gathering.
        var controller = RoomBase.ConnectController;
        if (controller != null)
        {
            _isConventionWatch = controller.IsConvention;
            _isGathering = controller.IsGathering;
        }

        // ディスコネクトのチェック設定
        SetUpDisconnectCheck();
    }

    protected override void OpponentAliveCallback()
    {
        base.OpponentAliveCallback();
        // The competitor came back, so the pending leave check is ended.
        watcherLeaveChecker.FinishChecker();
    }

    protected override void OpponentDisconnectCallback()
    {
        base.OpponentDisconnectCallback();
        // Called on every disconnect callback; StartCheckerIfNotStarted is used rather than a
        // plain start.
        watcherLeaveChecker.StartCheckerIfNotStarted();
    }

    /// <summary>
    /// Left empty so the inherited disconnect checker has no touch or view effect here.
    /// </summary>
    protected override void ControlDisconnectOffTouchAndView(bool flag)
    {
        // Do nothing
    }

    public override void DisposeBattleGameObj()
    {
        base.DisposeBattleGameObj();

        // Coroutines started on UIManager, such as the BattleEnd calls from the dialogs, are not
        // on BattleCoroutine and are not stopped here.
        BattleCoroutine.GetInstance().StopAllCoroutines();

        // Null checks cover an override of SetUpDisconnectCheck that does not create the checkers.
        if (watcherDisconnectChecker != null)
        {
            watcherDisconnectChecker.FinishChecker();
        }

        if (watcherLeaveChecker != null)
        {
            watcherLeaveChecker.FinishChecker();
        }

        IsHandCardInvisible = false;
    }

    // ディスコネクトのチェック設定
    protected virtual void SetUpDisconnectCheck()
    {
        // The same-named pair of show/erase handlers is wired for each checker, each forwarding a
        // bool to its Start method.
        watcherDisconnectChecker = new WatcherDisconnectChecker();
        watcherDisconnectChecker.OnDisp += () =>
        {
            StartWatcherDisconnect(true);
        };
        watcherDisconnectChecker.OnErase += () =>
        {
            StartWatcherDisconnect(false);
        };

        watcherLeaveChecker = new WatcherLeaveChecker();
        // The leave checker is given this manager; the disconnect checker gets none.
        watcherLeaveChecker.SetBattleMgr(this);
        watcherLeaveChecker.OnDisp += () =>
        {
            StartCompetitorLeave(true);
        };
        watcherLeaveChecker.OnErase += () =>
        {
            StartCompetitorLeave(false);
        };
    }

    /// <summary>
    /// The tab index is always set; only for ROOMMATCH is a callback added that opens the room
    /// match page after the home view finishes changing.
    /// </summary>
    private UIManager.ChangeViewSceneParam GetMyPageReturnParam()
    {
        var viewSceneParam = new UIManager.ChangeViewSceneParam();

        viewSceneParam.MyPageMenuIndex = MyPageReturnIndex;
        viewSceneParam.IsCutCardMotion = true;
        // Convention returns get only the tab index and no follow-up callback.
        if (MyPageReturnIndex == (int)MyPageMenu.Tabs.ROOMMATCH)
        {
            viewSceneParam.OnFinishChangeView = () =>
            {
                MyPageMenu.Instance.GoToRoomMatch();
            };
        }

        return viewSceneParam;
    }

    private void StartWatcherDisconnect(bool flag)
    {
        // The checker is stopped on both show and erase, so it does not fire again while its
        // dialog is open or after it is dismissed.
        this.watcherDisconnectChecker.StopChecker();

        if (flag == true)
        {
            BattleUIContainer.ButtonControl.HideAllMenu(true);
            this.disconnectDialog = UIManager.GetInstance().CreateDialogClose(true, false);
            this.disconnectDialog.SetSize(DialogBase.Size.M);
            this.disconnectDialog.SetTitleLabel(Wizard.Data.SystemText.Get("Common_0021"));
            this.disconnectDialog.SetText(Wizard.Data.SystemText.Get("RoomBattle_0049"), false);
            this.disconnectDialog.AddButton(DialogBase.ButtonType.OK, true, null);
            this.disconnectDialog.SetPanelDepth(6000, false);
            this.disconnectDialog.SetFadeButtonEnabled(false);
            // The BattleEnd coroutine runs on UIManager, so it keeps going after
            // DisposeBattleGameObj stops BattleCoroutine.
            this.disconnectDialog.onPushButton1 += () =>
            {
                UIManager.GetInstance().StartCoroutine(GetBattleControl().BattleEnd(() =>
                {
                    var param = GetMyPageReturnParam();

                    // Gathering takes priority; the MyPage param built just above is then unused.
                    if (_isGathering)
                    {
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering, null, null);
                        return;
                    }

                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param, null);
                }));
                // Runs right after the coroutine starts, before its callback, which is why the
                // callback reads the stored _isGathering and not ConnectController.
                RoomBase.DestroyMyRoomInfo();
            };
            return;
        }

        // The erase path only closes a dialog if one is held, so an erase without a prior show
        // does nothing.
        if (this.disconnectDialog != null)
        {
            this.disconnectDialog.Close();
            this.disconnectDialog = null;
        }
    }

    /// <summary>
    /// Same flow as StartWatcherDisconnect, but it stops the leave checker and shows the
    /// RoomBattle_0098 text.
    /// </summary>
    private void StartCompetitorLeave(bool flag)
    {
        watcherLeaveChecker.StopChecker();

        if (flag)
        {
            BattleUIContainer.ButtonControl.HideAllMenu(true);
            // Overwrites any dialog the disconnect checker left in disconnectDialog without
            // closing it.
            this.disconnectDialog = UIManager.GetInstance().CreateDialogClose(true, false);
            this.disconnectDialog.SetSize(DialogBase.Size.M);
            this.disconnectDialog.SetTitleLabel(Wizard.Data.SystemText.Get("Common_0021"));
            this.disconnectDialog.SetText(Wizard.Data.SystemText.Get("RoomBattle_0098"), false);
            this.disconnectDialog.AddButton(DialogBase.ButtonType.OK, true, null);
            this.disconnectDialog.SetPanelDepth(6000, false);
            this.disconnectDialog.SetFadeButtonEnabled(false);
            this.disconnectDialog.onPushButton1 += () =>
            {
                UIManager.GetInstance().StartCoroutine(GetBattleControl().BattleEnd(() =>
                {
                    var param = GetMyPageReturnParam();

                    if (_isGathering)
                    {
                        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Gathering, null, null);
                        return;
                    }

                    UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage, param, null);
                }));
                RoomBase.DestroyMyRoomInfo();
            };
            return;
        }

        if (this.disconnectDialog != null)
        {
            this.disconnectDialog.Close();
            this.disconnectDialog = null;
        }
    }

    /// <summary>
    /// Spectators skip the player's first-recovery and skill-target recovery steps.
    /// </summary>
    protected override void FirstRecoverySetting() { }

    public override void RecoveryRecordSkillTarget(IEnumerable<BattleCardBase> targetCards) { }

    /// <summary>
    /// The field background comes from the network user info rather than a locally chosen id.
    /// </summary>
    protected override int CreateBackgroundId()
    {
        return GameMgr.GetIns().GetNetworkUserInfoData().GetFieldId();
    }

    public override void SetBattleMenuBtnVisibility() { }

    /// <summary>
    /// Base runs first so the player view and its turn-end button exist before they are changed.
    /// </summary>
    public override void StartOpening(int FirstAttack)
    {
        base.StartOpening(FirstAttack);

        var turnEndButtonUI = this.BattlePlayer.PlayerBattleView.TurnEndButtonUI;
        // The button is forced off and disabled so a spectator cannot end a turn; the watch timer
        // controller still drives its display.
        turnEndButtonUI._isButtonForcedOff = true;
        turnEndButtonUI.DisableButton();
        this.turnEndTimeController = new WatchTurnEndTimeController(this, this.BattlePlayer, turnEndButtonUI);

        // Only admin watches show the select-skill side log.
        if(GameMgr.GetIns().IsAdminWatch)
        {
            this.ESelectSkillSideLog.SetActive(true);
        }
    }

    protected override void SetupEvent()
    {
        base.SetupEvent();
    }

    /// <summary>
    /// A spectator never sends turn end.
    /// </summary>
    public override void SendTurnEnd() { }

    /// <summary>
    /// Adds watch-only handlers on top of the base card events so a raised hand card returns to its
    /// slot whenever the card leaves play or changes.
    /// </summary>
    public override void SetupCardEvent(BattleCardBase card)
    {
        base.SetupCardEvent(card);

        // Playing a card hides its spell-boost counter if it has spell charge, then snaps it back
        // at once; returning NullVfx queues no animation.
        card.OnPlay += () =>
        {
            if (card.HasSpellCharge)
            {
                var SpellBoostCountObj = card.BattleCardView.GetChild("SpellBoostCount");
                if (SpellBoostCountObj != null)
                {
                    SpellBoostCountObj.SetActive(false);
                }
            }
            ResetPositionHandCard(card);
            return NullVfx.GetInstance();
        };

        // Destroy, banish, return, metamorphose and get-on each return a parallel vfx that slides
        // a raised card back, or an empty one when the card was not raised.
        card.OnDestroy += CreateVfxResetPositionByCardBase;
        card.OnBanish += CreateVfxResetPositionByCardBase;
        card.OnReturnCard += CreateVfxResetPositionByCardBase;
        card.OnMetamorphose += CreateVfxResetPositionByCardBase;
        card.OnGetOn += CreateVfxResetPositionByCardBase;
    }

    /// <summary>
    /// Checks both sides independently. It stops the tween and zeroes the position immediately but
    /// leaves the selection set, so a later ToggleSelectHandCardMove with null still queues a reset
    /// for it.
    /// </summary>
    private void ResetPositionHandCard(BattleCardBase card)
    {
        if (_cardSelectedByOwner != null && card == _cardSelectedByOwner.CardBase)
        {
            _cardSelectedByOwner.ResetOriginalPosition();
        }
        if (_cardSelectedByGuest != null && card == _cardSelectedByGuest.CardBase)
        {
            _cardSelectedByGuest.ResetOriginalPosition();
        }
    }
        
    /// <summary>
    /// The owner is checked first and the guest only otherwise; the skill argument is unused. For
    /// an unraised card the returned ParallelVfxPlayer holds nothing.
    /// </summary>
    public VfxBase CreateVfxResetPositionByCardBase(BattleCardBase card, SkillProcessor skill)
    {
        var vfx = ParallelVfxPlayer.Create();
        if (_cardSelectedByOwner != null && _cardSelectedByOwner.CardBase == card)
        {
            vfx.Register(_cardSelectedByOwner.CreateVfxResetPos());
        }
        else if(_cardSelectedByGuest != null && _cardSelectedByGuest.CardBase == card)
        {
            vfx.Register(_cardSelectedByGuest.CreateVfxResetPos());
        }
        return vfx;
    }

    /// <summary>
    /// Mirrors one side's selection. For example, owner raises A, then B: A's reset to zero is
    /// queued, then B's move to y 45, in order, because both go on the sequential queue.
    /// </summary>
    public void ToggleSelectHandCardMove(BattleCardBase selectedCard, bool isOwner)
    {
        // Null clears that side's selection and queues a reset only if a card was raised; a clear
        // with nothing raised does nothing.
        if (selectedCard == null)
        {
            SelectObjectHandCard cardInfo = null;
            if (isOwner)
            {
                cardInfo = this._cardSelectedByOwner;
                this._cardSelectedByOwner = null;
            }
            else
            {
                cardInfo = this._cardSelectedByGuest;
                this._cardSelectedByGuest = null;
            }

            if (cardInfo != null)
            {
                VfxMgr.RegisterSequentialVfx(cardInfo.CreateVfxResetPos());
            }
            return;
        }

        // スライド操作によって、ハンドに手札表示モーションが存在するかどうかは、SelectObjectHandCard側では判断できない。
        // したがって、本メソッド側で判断して、先にスライドモーションをキャンセルする。
        var battlePlayer = BattleManagerBase.GetIns().GetBattlePlayer(isOwner);
        // The slide is cancelled before the duplicate check, so it happens even when the same card
        // is selected again.
        if (battlePlayer.IsSelfTurn)
        {
            SlideObjectReceiveCtrl.CancelSlide();
        }

        if (isOwner)
        {
            if (this._cardSelectedByOwner != null)
            {
                // Selecting the already raised card queues nothing.
                if (this._cardSelectedByOwner.CardBase == selectedCard) { return; }
                VfxMgr.RegisterSequentialVfx(this._cardSelectedByOwner.CreateVfxResetPos());
            }

            // A new wrapper is made for each selection, and isOwner sets its direction.
            this._cardSelectedByOwner = new SelectObjectHandCard(selectedCard, isOwner);
            VfxMgr.RegisterSequentialVfx(this._cardSelectedByOwner.CreateVfxSelectMove());
        }
        else
        {
            if (this._cardSelectedByGuest != null)
            {
                if (this._cardSelectedByGuest.CardBase == selectedCard) { return; }
                VfxMgr.RegisterSequentialVfx(this._cardSelectedByGuest.CreateVfxResetPos());
            }

            this._cardSelectedByGuest = new SelectObjectHandCard(selectedCard, isOwner);
            VfxMgr.RegisterSequentialVfx(this._cardSelectedByGuest.CreateVfxSelectMove());
        }
    }

    /// <summary>
    /// Retire handling is attached after the base player events.
    /// </summary>
    public override void SetupBattlePlayersEvent()
    {
        base.SetupBattlePlayersEvent();
        SetUpRetireEvent();
    }

    /// <summary>
    /// リタイア時の処理設定
    /// </summary>
    protected virtual void SetUpRetireEvent()
    {
        // Clearing VfxMgr first drops queued effects so the battle end does not wait behind them;
        // this path reads ConnectController live rather than _isGathering.
        this.BattlePlayer.PlayerBattleView.OnRetire += () =>
        {
            // 残存している演出を削除
            VfxMgr.Clear();

            // This path reads ConnectController with a null check, like the constructor.
            if (RoomBase.ConnectController != null && RoomBase.ConnectController.IsGathering)
            {
                // Gathering returns also set IsUpdateFooterMenuTexture on the scene param.
                GetBattleControl()
                .BattleEnd(UIManager.ViewScene.Gathering, null, param =>
                {
                    param.IsUpdateFooterMenuTexture = true;
                }, null);

                RoomBase.DestroyMyRoomInfo();
            }
            else
            {
                // The tab is changed once the home shows its page (OnFinishChangeView), not as the home is made.
                GetBattleControl()
                .BattleEnd(UIManager.ViewScene.MyPage, null, param => param.OnFinishChangeView = () =>
                {
                    // MyPageMenu.Instance may be null when the callback runs; the tab is changed
                    // first, then the room match page is opened for ROOMMATCH.
                    if (MyPageMenu.Instance != null)
                    {
                        MyPageMenu.Instance.ChangeMenu(MyPageReturnIndex, false);
                        if (MyPageReturnIndex == (int)MyPageMenu.Tabs.ROOMMATCH)
                        {
                            MyPageMenu.Instance.GoToRoomMatch();
                        }
                    }
                }, null);

                RoomBase.DestroyMyRoomInfo();
            }
        };
    }

    /// <summary>
    /// The returned sequence holds only the change to the main phase.
    /// </summary>
    public override VfxBase StartBattle()
    {
        var vfx = SequentialVfxPlayer.Create();
        vfx.Register(ChangePhase(PhaseCreator.CreateMainPhase()));
        return vfx;
    }

    /// <summary>
    /// Each received data set gets its own WatchOperationCollection for the given side.
    /// </summary>
    protected override NetworkOperationCollectionBase CreateNetworkOperationCollection(NetworkBattleReceiver.ReceiveData receivedData, bool isPlayer)
    {
        return new WatchOperationCollection(this, this.OperateMgr, receivedData, this.networkBattleData, isPlayer);
    }

    /// <summary>
    /// Always true, so every received operation goes through the check.
    /// </summary>
    protected override bool IsOperateReceiveCheck()
    {
        return true;
    }

    /// <summary>
    /// Both branches differ only in the result code and text; each calls FinishBattleEffect(true).
    /// </summary>
    public override void ReceiveRetire(bool isWin)
    {
        if (isWin == true)
        {
            this.JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.RetireWin;
            this.SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE.WIN);
            this.FinishBattleEffect(true);
        }
        else
        {
            this.JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.RetireLose;
            this.SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE.LOSE);
            this.FinishBattleEffect(true);
        }
    }
    /// <summary>
    /// Resolves the result in order: stored received code, then the current judged status, then a
    /// disconnect result from isWin. For example, with no code and no judged status and isWin true,
    /// the code becomes DisconnectWin, the opponent's class is killed if still alive, and the
    /// player-side end sequence is queued.
    /// </summary>
    protected override void FinishBattleSend(NetworkBattleSender.JUDGE_RESULT_STATUS log, bool isWin = false, bool isNotRetry = false)
    {
        // OnDestroyの発動時にinactivatedになることでOnDisabledを複数回呼ぶ可能性があるため
        // FinishBattleは一回しか呼ばれないように制限する
        if (isResultDone)
        {
            // A second call, even with a different isWin, changes nothing.
            return;
        }
        isResultDone = true;

        // 結果受信済み（切断後の復帰後に結果受信していた状態）の場合は処理しない
        if (this.JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.NoResultReceivedYet)
        {
            // Only reached when no result was received before, such as after a reconnect.
            this.JudgeResultReceiveCode = this.JudgeCurrentFinishStatus();

            // 断切の時
            if (this.JudgeResultReceiveCode == NetworkBattleReceiver.RESULT_CODE.NoResultReceivedYet)
            {
                // Traces the fallback with isWin before a disconnect result is chosen.
                LocalLog.AccumulateLastTraceLog("FinishBattleSend NotStatus" + isWin.ToString());
                if (isWin)
                {
                    this.JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.DisconnectWin;
                }
                else
                {
                    this.JudgeResultReceiveCode = NetworkBattleReceiver.RESULT_CODE.DisconnectLose;
                }
            }
        }
        // Codes not listed queue nothing. Lose codes end with isPlayer false and win codes with
        // true; retire, disconnect, first-card and turn codes also kill the losing class first.
        switch (this.JudgeResultReceiveCode)
        {
            case NetworkBattleReceiver.RESULT_CODE.LifeLose:
            case NetworkBattleReceiver.RESULT_CODE.DeckoutLose:
            case NetworkBattleReceiver.RESULT_CODE.SpecialLose:
            case NetworkBattleReceiver.RESULT_CODE.MaxTurnLose:
                // HPが0以下で負け確定
                this.VfxMgr.RegisterSequentialVfx<InstantVfx>(InstantVfx.Create(() =>
                {
                    this.InitiateGameEndSequence(isPlayer: false);
                }));
                break;
            case NetworkBattleReceiver.RESULT_CODE.RetireLose:
            case NetworkBattleReceiver.RESULT_CODE.DisconnectLose:
            case NetworkBattleReceiver.RESULT_CODE.FirstcardLose:
            case NetworkBattleReceiver.RESULT_CODE.TurnendLose:
            case NetworkBattleReceiver.RESULT_CODE.TurnstartLose:
                // On a loss the player's own class is the one killed.
                this.RegisterDestryoy(true); // OnDestroyを発動する
                this.VfxMgr.RegisterSequentialVfx<InstantVfx>(InstantVfx.Create(() =>
                {
                    this.InitiateGameEndSequence(isPlayer: false);
                }));
                break;
            case NetworkBattleReceiver.RESULT_CODE.LifeWin:
            case NetworkBattleReceiver.RESULT_CODE.DeckoutWin:
            case NetworkBattleReceiver.RESULT_CODE.SpecialWin:
                // 相手HPが0以下で勝ち確定
                this.VfxMgr.RegisterSequentialVfx<InstantVfx>(InstantVfx.Create(() =>
                {
                    this.InitiateGameEndSequence(isPlayer: true);
                }));
                break;
            case NetworkBattleReceiver.RESULT_CODE.RetireWin:
            case NetworkBattleReceiver.RESULT_CODE.DisconnectWin:
            case NetworkBattleReceiver.RESULT_CODE.FirstcardWin:
            case NetworkBattleReceiver.RESULT_CODE.TurnendWin:
            case NetworkBattleReceiver.RESULT_CODE.TurnstartWin:
                this.RegisterDestryoy(false); // OnDestroyを発動する
                this.VfxMgr.RegisterSequentialVfx<InstantVfx>(InstantVfx.Create(() =>
                {
                    this.InitiateGameEndSequence(isPlayer: true);
                }));
                break;
            // Mismatch results queue no end sequence here; FinishBattleEffect(false) is called
            // instead.
            case NetworkBattleReceiver.RESULT_CODE.ConsistencyWin:
            case NetworkBattleReceiver.RESULT_CODE.ConsistencyLose:
                // 不整合の場合はこの処理
                this.SettingResultUI_SpecialResultTypeText(BATTLE_RESULT_TYPE.CONSISTENCY);
                this.FinishBattleEffect(false);
                break;
        }

    }

    /// <summary>
    /// Kills the given side's class only if it still stands. For example, at life 5 after a retire
    /// it is flagged destroyed by the killer and DeadClass is queued; at life 0 nothing is added.
    /// </summary>
    protected void RegisterDestryoy(bool isPlayer)
    {
        var cardBase = this.GetBattlePlayer(isPlayer).Class;
        // The death vfx is sequential, so it plays before the game-end InstantVfx queued after
        // this call.
        if (cardBase.Life >= 1)
        {
            cardBase.FlagCardAsDestroyedByKiller();
            var finishType = this.GetFinishTypeByStatus();
            this.VfxMgr.RegisterSequentialVfx(this.DeadClass(isPlayer, finishType));
        }
    }

    /// <summary>
    /// Maps a result type to the side whose end sequence plays; a value outside the three cases
    /// keeps the default true.
    /// </summary>
    public void FinishBattleSpecialEffect(BATTLE_RESULT_TYPE battleResult)
    {
        bool isPlayer = true;

        switch (battleResult)
        {
            case BATTLE_RESULT_TYPE.WIN:
                isPlayer = true;
                break;
            case BATTLE_RESULT_TYPE.LOSE:
                isPlayer = false;
                break;
            // CONSISTENCY also marks the result control and uses the player side.
            case BATTLE_RESULT_TYPE.CONSISTENCY:
                this.BattleResultControl.SetBattleFinishConsistency();
                isPlayer = true;
                break;
        }

        // 戦闘終了演出を再生する
        this.VfxMgr.RegisterSequentialVfx<InstantVfx>(InstantVfx.Create(() =>
        {
            this.InitiateGameEndSequence(isPlayer);
        }));
    }

    /// <summary>
    /// Used by the constructor only when the battle is not a new replay.
    /// </summary>
    protected virtual OperateReceive CreateOperateReceive()
    {
        return new WatchOperateReceive(this, this.RegisterActionManager, this.OperateMgr, this.networkBattleData);
    }

    /// <summary>
    /// True for any cardIdx whenever the received select-skill list is non-empty.
    /// </summary>
    public override bool IsSkillConditionCheckSkill(int cardIdx)
    {
        // システムチェックまたはスキル限定判定のスキルリストに含まれるスキルはチェック対象となる
        return base.IsSkillConditionCheckSkill(cardIdx) || this.networkBattleData.GetReceiveData().ActiveSelectSkillIndexList.Count > 0;
    }

    /// <summary>
    /// With a non-empty list, the skill's index in its owner's skill list decides. For example,
    /// list {0, 2}: the skill at index 2 is true and the skill at index 1 is false; a skill not
    /// found gives IndexOf -1, which is false unless -1 is listed.
    /// </summary>
    public override bool IsReceivedSkillConditionCheck(int movement, SkillBase skill)
    {
        // 覗き見側で、スキル限定判定のスキルリストが存在する場合はSCC送信された操作者側での【スキル限定判定】
        // のみのスキルチェックで判定
        if (this.networkBattleData.GetReceiveData().ActiveSelectSkillIndexList.Count > 0)
        {
            // カードが変わるとこちらが呼び出される可能性があり、
            // この際にインデックスが見つからない場合は0で判定されてしまうので、IsReceivedSkillConditionCheckSkillで判定しておく
            return this.networkBattleData.GetReceiveData().ActiveSelectSkillIndexList.Contains(skill.SkillPrm.ownerCard.Skills.IndexOf(skill));
        }

        // With an empty list, the base check decides.
        return base.IsReceivedSkillConditionCheck(movement, skill);
    }

    /// <summary>
    /// Wraps one raised hand card. The owner's card moves up 45 local units and the guest's card
    /// down 45, and every reset targets local zero.
    /// </summary>
    private class SelectObjectHandCard
    {
        public BattleCardBase CardBase
        {
            get;
            private set;
        }

        /// <summary>
        /// The distance is in local units of the card's wrap object, since the tween sets islocal.
        /// </summary>
        const float SELECT_CARD_MOVE_POS_Y = 45f;
        private Vector3 _selectedPos;

        public SelectObjectHandCard(BattleCardBase cardBase, bool isOwner)
        {
            this.CardBase = cardBase;
            if (isOwner)
            {
                this._selectedPos = new Vector3(0f, SELECT_CARD_MOVE_POS_Y, 0f);
            }
            else
            {
                this._selectedPos = new Vector3(0f, -SELECT_CARD_MOVE_POS_Y, 0f);
            }
        }
        public VfxBase CreateVfxSelectMove()
        {
            return CreateVfxMoveHandCard(this.CardBase.BattleCardView.CardWrapObject, this._selectedPos);
        }
        public VfxBase CreateVfxResetPos()
        {
            return CreateVfxMoveHandCard(this.CardBase.BattleCardView.CardWrapObject, Vector3.zero);
        }
        public void ResetOriginalPosition()
        {
            // The running tween is stopped first; otherwise it would keep moving the card after
            // the position is set.
            iTween.Stop(this.CardBase.BattleCardView.CardWrapObject);
            this.CardBase.BattleCardView.CardWrapObject.transform.localPosition = Vector3.zero;
        }
        /// <summary>
        /// The card object is captured when the vfx is made, but the tween starts only when the vfx
        /// runs, lasting 0.2 seconds with expo ease in-out.
        /// </summary>
        VfxBase CreateVfxMoveHandCard(GameObject cardObj, Vector3 position)
        {
            return InstantVfx.Create(() =>
            {
                // The card object may be gone by the time the queued vfx runs; then nothing moves.
                if (cardObj == null) { return; }
                iTween.MoveTo(cardObj, iTween.Hash(
                    "position", position,
                    "time", 0.2f,
                    "islocal", true,
                    "easetype", iTween.EaseType.easeInOutExpo));
            });
        }
    }
}
