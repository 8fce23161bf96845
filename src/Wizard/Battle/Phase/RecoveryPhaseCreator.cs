/*
 * Resumes an interrupted battle by running recovery and then rebuilding the battle screen before
 * control passes to the main phase. RecoveryAfterMulliganPhase.Setup subscribes to the recovery
 * manager's end event and starts recovery. Update then drives effects and recovery each frame
 * until the end flag is set, and at that point it returns a phase from the supplied factory.
 * Teardown clears leftover play queues and card selection, restores the UI, and queues the death
 * and game-end sequence when a class is dead. The network classes adapt the mulligan phase so that
 * its submit event is registered only once recovery finishes.
 */
namespace Wizard.Battle.Phase
{
    using System;
    using System.Linq;
    using Wizard.Battle.Recovery;
    using Wizard.Battle.UI;
    using Wizard.Battle.View.Vfx;

    using UnityEngine;

    public class RecoveryAfterMulliganPhase : IPhase
    {
        readonly IRecoveryManager _recoveryManager;
        readonly BattleManagerBase _battleMgr;

        readonly Func<IPhase> _createMainPhase;

        readonly BattlePlayer _battlePlayer;

        readonly BattleEnemy _battleEnemy;

        readonly TouchControl _touchControl;

        /// <summary>
        /// Set only by the OnEndRecovery handler added in Setup. Update reads it to decide when to
        /// hand over to the main phase.
        /// </summary>
        bool _isEndRecovery;

        public RecoveryAfterMulliganPhase(IRecoveryManager recoveryManager, BattleManagerBase battleMgr, Func<IPhase> createMainPhase)
        {
            _recoveryManager = recoveryManager;
            _battleMgr = battleMgr;

            _createMainPhase = createMainPhase;

            _battlePlayer = battleMgr.BattlePlayer;
            _battleEnemy = battleMgr.BattleEnemy;
            _touchControl = battleMgr.TouchControl;
        }

        public VfxBase Setup()
        {
            //リカバリーマネージャーのイベント登録
            _recoveryManager.OnEndRecovery += () =>
            {
                _isEndRecovery = true;
            };

            // BattleCoroutine's StartCoroutine is passed in so that the recovery manager can run
            // its work as coroutines.
            return _recoveryManager.Recovery(_battleMgr.BattlePlayer, _battleMgr.BattleEnemy, BattleCoroutine.GetInstance().StartCoroutine);
        }

        public VfxWith<IPhase> Update(float dt)
        {
            _battleMgr.VfxMgr.Update(dt);
            var vfx = _recoveryManager.UpdateRecovery();

            // While recovery is still running, the next phase is null, so this phase stays
            // current. Once the flag is set, the factory is invoked on that call and on any later
            // call that reaches here.
            return _isEndRecovery
                ? new VfxWith<IPhase>(vfx, _createMainPhase.Invoke())
                : new VfxWith<IPhase>(vfx, null);
        }

        public VfxBase Teardown()
        {
            // Only single-battle recovery uses a temporary recording. It is turned into the
            // recovery file, and then the temp path is cleared through the global manager, cast to
            // SingleBattleMgr.
            if (_recoveryManager is SingleBattleRecoveryManager)
            {
                ((SingleBattleRecoveryManager)_recoveryManager).CreateRecoveryFileFromTempFile();
                // 復帰検査が終わったので一時保存用の録画ファイルバス情報を削除する
                ((SingleBattleRecoveryRecordManager)((SingleBattleMgr)BattleManagerBase.GetIns()).ContentsCreator.RecoveryRecordManager).ClearRecoderTempFilePath();
            }

            // This sequence starts empty and is filled below with end-of-game effects. It stays
            // empty when neither class is dead, and it plays last.
            var afterLoad = SequentialVfxPlayer.Create(new VfxBase[0]);

            // Plays still queued from the replay are dropped on both sides before the UI is
            // rebuilt.
            _battleMgr.BattlePlayer.PlayerBattleView.PlayQueueView.ForceClearPlayQueue();
            _battleMgr.BattleEnemy.BattleEnemyView.PlayQueueView.ForceClearPlayQueue();

            //戦闘者メッセージ非表示
            if (_battleMgr.IsBattleEnd)
            {
                BattleLogManager.GetInstance().SetActiveShowButton(false);
            }
            //勝敗の演出を入れる
            if (_battleMgr.BattlePlayer.Class.IsDead && _battleMgr.BattleEnemy.Class.IsDead)
            {
                VfxBase playerDeadVfx = _battleMgr.BattlePlayer.IsSelfTurn ? _battleMgr.DeadClass(true, BattleManagerBase.FINISH_TYPE.NORMAL) : _battleMgr.DeadClass(false, BattleManagerBase.FINISH_TYPE.NORMAL);
                afterLoad.Register(playerDeadVfx);
                afterLoad.Register(InstantVfx.Create(() => _battleMgr.InitiateGameEndSequence(_battleMgr.BattlePlayer.IsSelfTurn ? false : true)));
            }
            else if (_battleMgr.BattlePlayer.Class.IsDead)
            {
                //プレイヤーの負け
                afterLoad.Register(_battleMgr.DeadClass(true, BattleManagerBase.FINISH_TYPE.NORMAL));
                afterLoad.Register(InstantVfx.Create(() => _battleMgr.InitiateGameEndSequence(false)));
            }
            else if (_battleMgr.BattleEnemy.Class.IsDead)
            {
                //敵の負け
                afterLoad.Register(_battleMgr.DeadClass(false, BattleManagerBase.FINISH_TYPE.NORMAL));
                afterLoad.Register(InstantVfx.Create(() => _battleMgr.InitiateGameEndSequence(true)));
            }

            // ロード終了後、カードの選択状態を解除する
            // 選択中に中断した場合、カードの選択枠が表示されたまま処理が進むので、ここで強制的に解除する
            if (_battlePlayer.PlayerBattleView.IsSelecting)
            {
                _touchControl.SelectCancelActCard();
            }

            // Touch control is exited only after any active selection has been cancelled above.
            _touchControl.Exit();

            // 手札カードのタッチ制御をここで行う
            if (_battlePlayer.IsSelfTurn)
            {
                for (var i = 0; i < _battlePlayer.HandCardList.Count; i++)
                {
                    //手札一覧の制御を入れる
                    _battlePlayer.HandCardList[i].BattleCardView.UpdateMovability();
                }
            }

            // The enemy thinking effect is queued only when it is the enemy's turn; otherwise a
            // no-op effect fills its slot.
            VfxBase enemyThinkingVfx = _battleEnemy.IsSelfTurn ? _battleEnemy.CreateThinkingVfx(_battleMgr) : NullVfx.GetInstance();

            VfxBase restoreUI = RestoreUI(_battleMgr);

            // The order is BGM, restored indicators, class and turn-end UI recovery, the
            // loading-end effect, enemy thinking, and finally any death sequence, so the game-end
            // effects come after the loading-end effect.
            return SequentialVfxPlayer.Create(new[]
            {
                InstantVfx.Create(() => _battleMgr.BackGround.PlayBgm()),
                restoreUI,

                InstantVfx.Create(() =>
                {
                    _battleMgr.BattlePlayer.ClassInformationUIController.Recovery();
                    _battleMgr.BattleEnemy.ClassInformationUIController.Recovery();

                    _battleMgr.BattlePlayer.PlayerBattleView.TurnEndButtonUI.Recovery();
                    _battleMgr.BattleResultControl.Recovery();
                    // The turn-end button is forced back on only while the battle is still in
                    // progress.
                    if (!_battleMgr.IsBattleEnd)
                    {
                        var playerView = _battleMgr.BattlePlayer.PlayerBattleView;
                        playerView.TurnEndButtonUI._isButtonForcedOff = false;
                        _battleMgr.BattlePlayer.TurnStartEffectEnd();
                        playerView.HideTurnEndPulseEffect();
                        playerView.ShowTurnEndButton(true);
                    }
                }),

                new BattleLoadingEndVfx(_battleMgr),

                enemyThinkingVfx,
                afterLoad
            });
        }

        /// <summary>
        /// Builds one ordered sequence from the current battle state. It switches off the evolution
        /// icon for each side whose NowTurnEvol is false, sets dummy deck effects to each deck
        /// size, restarts skill effects, shows hand card info, and then initializes and shows icons
        /// for in-play cards, player's cards first.
        /// </summary>
        public static VfxBase RestoreUI(BattleManagerBase battleMgr)
        {
            var vfx = SequentialVfxPlayer.Create(new VfxBase[0]);

            vfx.Register(!battleMgr.BattlePlayer.NowTurnEvol ? (VfxBase)InstantVfx.Create(() => battleMgr.BattlePlayer.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off") : NullVfx.GetInstance());

            vfx.Register(!battleMgr.BattleEnemy.NowTurnEvol ? (VfxBase)InstantVfx.Create(() => battleMgr.BattleEnemy.BattleView.EpIcon.GetComponent<UISprite>().spriteName = "battle_icon_evo_off") : NullVfx.GetInstance());

            vfx.Register(new DummyDeckChangeCardVfx(true, battleMgr.BattlePlayer.DeckCardList.Count));
            vfx.Register(new DummyDeckChangeCardVfx(false, battleMgr.BattleEnemy.DeckCardList.Count));

            //各一閃を Skill.RestartSkill() で非表示にしてしまうので、表示させる最後に RestartSkill() する
            vfx.Register(ParallelVfxPlayer.Create(new[]
            {
                battleMgr.BattlePlayer.Class.SkillApplyInformation.AllSkillEffectRestart(),
                battleMgr.BattleEnemy.Class.SkillApplyInformation.AllSkillEffectRestart()
            }));

            foreach (var handCard in battleMgr.BattlePlayer.HandCardList)
            {
                vfx.Register(handCard.BattleCardView.ShowHandCardInfo());
            }

            // ToList gives a new list, so the enemy's cards can be appended without touching the
            // player's collection.
            var inPlayCards = battleMgr.BattlePlayer.InPlayCards.ToList();
            inPlayCards.AddRange(battleMgr.BattleEnemy.InPlayCards.ToList());
            for (var i = 0; i < inPlayCards.Count; i++)
            {
                vfx.Register(inPlayCards[i].BattleCardView.InitializeBattleCardIcon(inPlayCards[i], inPlayCards[i].Skills));
                vfx.Register(inPlayCards[i].BattleCardView.ShowBattleCardIcon());
            }
            return vfx;
        }

        /// <summary>
        /// Pause does nothing for this phase.
        /// </summary>
        public void Pause()
        {
        }
    }

    #region Network
    // 対戦でマリガンしてマリガンのリクエスト送る前
    public class RecoveryNetworkBeforeSubmitMulliganPhase : NetworkMulliganPhase
    {
        public RecoveryNetworkBeforeSubmitMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender) : base(networkBattleMgr, networkBattleSender)
        {
            //マリガン完了ではなくリカバリー終了の報告をしたいので何もしない
        }

        /// <summary>
        /// The constructor skips the submit setup, so this must be called once recovery has
        /// finished in order to register the base mulligan phase's submit event.
        /// </summary>
        public void RecoveryEnd()
        {
            //リカバリー完了後に送る
            SetUpSubmitEvent();
        }
    }

    // 戦闘開始前で、マリガンが終わってマリガンのリクエストは送られている
    public class RecoveryNetworkAfterSubmitMulliganPhase : RecoveryNetworkBeforeSubmitMulliganPhase
    {
        public RecoveryNetworkAfterSubmitMulliganPhase(NetworkBattleManagerBase networkBattleMgr, NetworkBattleSender networkBattleSender) : base(networkBattleMgr, networkBattleSender)
        {
        }

        /// <summary>
        /// The base Setup still runs, but its effect is replaced by an empty one.
        /// </summary>
        public override VfxBase Setup()
        {
            base.Setup();
            return NullVfx.GetInstance();
        }

        public override VfxBase Teardown()
        {
            //マリガンそのものの処理が終わったわけではないので、マリガンのフェイズを抜けていいかの判断はしない
            base.Teardown();
            // The base Teardown effect is discarded in the same way as in Setup.
            return NullVfx.GetInstance();
        }
    }

    #endregion
}
