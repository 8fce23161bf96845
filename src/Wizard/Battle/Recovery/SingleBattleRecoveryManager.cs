/*
 * Replays a recorded single-player battle. Recovery rebuilds the mulligan from the saved setup
 * info, takes the recorded action commands and sets _needUpdate. UpdateRecovery is then polled,
 * running one command per call until none remain. On the final call it builds the effect chain
 * that restores both sides' views and turns AI and emotions back on. The battle manager's
 * IsPreRecovery and IsRecovery flags mark these phases. CreateRecoveryFileFromTempFile promotes
 * the temporary recording to the saved recovery file.
 */
using Cute;
using Wizard.Battle.Mulligan;
using Wizard.Battle.Operation;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Wizard.Battle.Recovery
{
    public class SingleBattleRecoveryManager : RecoveryManagerBase
    {
        protected BattlePlayer _battlePlayer;
        protected BattleEnemy _battleEnemy;
        protected IEnumerable<IOperationCommand> _commands;
        /// <summary>
        /// Null when the battle manager's EnemyAI is not an EnemyAI, in which case the
        /// virtual-field refreshes are skipped.
        /// </summary>
        EnemyAI ai;
        /// <summary>
        /// Captures whether it was the player's turn at the start of each UpdateRecovery call.
        /// </summary>
        protected bool _isBeforeFramePlayerTurn = true;

        public SingleBattleRecoveryManager(string filePath) : base(filePath) { }

        protected override List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo)
        {
            // Enemy deck ids are taken from the recorded deck entries, in saved order.
            return enemyInfo.DeckCardInfos.Select(i => i.CardId.Value).ToList();
        }

        public override VfxBase Recovery(
            BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine)
        {
            var battleManager = BattleManagerBase.GetIns();
            // Set while the mulligan is rebuilt and cleared once commands are queued, when
            // IsRecovery takes over.
            battleManager.IsPreRecovery = true;
            _battlePlayer = battlePlayer;
            _battleEnemy = battleEnemy;

            ai = BattleManagerBase.GetIns().EnemyAI as EnemyAI;
            // AI and both emotion systems stay off during replay and are re-enabled by the final
            // instant effect in UpdateRecovery.
            _battleEnemy.EnableEnemyAI = false;
            _battlePlayer.Emotion.Enable = false;
            _battleEnemy.Emotion.Enable = false;
            
            battleManager.SetupEvolCount(_operationInfo.SetupInfo.DidPlayerGoFirst);

            var mulliganMgr = new SingleMulliganMgr();
            var mulliganInfoControl =
            GameMgr.GetIns().GetGameObjMgr()
                .AddUIContainerChildPrefab("Prefab/UI/MulliganInfo")
                .GetComponent<MulliganInfoControl>();

            mulliganMgr.InitMulligan(mulliganInfoControl, battlePlayer.PlayerBattleView);

            StartRecoveryEvent.Call();

            // Without mulligan info recovery ends at once: both end events fire and no commands
            // are queued.
            if (!HasMulliganInfo)
            {
                EndDataRecoveryEvent.Call();
                EndRecoveryEvent.Call();
                return NullVfx.GetInstance();
            }

            SkillProcessor skillProcessor = new SkillProcessor();

            mulliganMgr.MulliganStartDraw(_operationInfo.SetupInfo.DidPlayerGoFirst, skillProcessor);

            // Recorded replace indices are matched to hand cards by Index; an index with no
            // matching card is skipped, and SingleOrDefault throws if two hand cards share one.
            foreach (var cardIndex in _operationInfo.SetupInfo.PlayerMulliganReplaceCards)
            {
                var card = battlePlayer.HandCardList.SingleOrDefault(c => c.Index == cardIndex);
                if (card != null)
                {
                    mulliganMgr.AbandonList.Add(card);
                }
            }
            mulliganMgr.Submit(BattleManagerBase.GetIns());
            mulliganMgr.GetMulliganInfo().SetPlayerReady();

            // A lazy sequence that UpdateRecovery consumes one command per call.
            _commands = _operationInfo.ActionCommands;

            _needUpdate = true;
            battleManager.IsPreRecovery = false;
            battleManager.IsRecovery = true;
            return NullVfx.GetInstance();
        }
        
        public override VfxBase UpdateRecovery()
        {
            // Does nothing until Recovery has queued commands.
            if (!_needUpdate) return NullVfx.GetInstance();

            var mgr = BattleManagerBase.GetIns();

            if (_battleEnemy.IsSelfTurn)
            {
                foreach (var c in _battleEnemy.HandCardList)
                {
                    c.SetOnDraw(false);
                }
            }

            _isBeforeFramePlayerTurn = _battlePlayer.IsSelfTurn;

            // At most one command runs per call. Skip(1) wraps the previous sequence, so after
            // three calls _commands is the original list with Skip(1) applied three times.
            var com = _commands.FirstOrDefault();
            if (com != null)
            {
                // ターンエンドが発生するとUpdateが次でなくて、OperationInfo.ActionCommandsから
                // データを取ってしまうため、事前にUpdateしておく。
                if (ai != null) ai.UpdateAICurrentVirtualField(true);

                com.Operation(mgr);
            }
            _commands = _commands.Skip(1);
            // Returns early while commands remain, and also right after a turn-end command. For
            // [Play, TurnEnd], call 1 runs Play, call 2 runs TurnEnd and still returns, and call 3
            // finds no command and finishes.
            if (_commands.Any() || com is TurnEndOperationCommand)
            {
                return NullVfx.GetInstance();
            }

            // Only a SingleBattleMgr gets the LifeZeroActivateLeonSkillIfNeeded check.
            if ((mgr is SingleBattleMgr)) (mgr as SingleBattleMgr).LifeZeroActivateLeonSkillIfNeeded();

            if (ai != null) ai.UpdateAICurrentVirtualField(true);
            EndDataRecovery();

            RecoveryTurnStartPanel();
            _battlePlayer.PlayerBattleView.ClearPlayQueue();
            // On the player's turn, the turn-start panel is closed and the player active flag is
            // set.
            if (_battlePlayer.IsSelfTurn)
            {
                // パネルを非表示
                _battlePlayer.TurnStartEffectEnd();
                _battlePlayer._isPlayerActive = true;
            }
            _battleEnemy.BattleEnemyView.ClearPlayQueue();

            // The font change, both sides' board-view restores and both sides' state restores run
            // in parallel. The player view gets the first-turn flag and whether the hand is
            // non-empty; the enemy view gets the inverted flag and always true.
            ParallelVfxPlayer vfx =
                ParallelVfxPlayer.Create(
                    InstantVfx.Create(() =>
                        {
                            GameMgr.GetIns().GetBattleCtrl().StartCoroutine(FontChanger.FontChange(null));
                        }),
                    _battlePlayer.BattleView.Recovery(_operationInfo.SetupInfo.DidPlayerGoFirst, _battlePlayer.HandCardList.Count > 0),
                    _battleEnemy.BattleView.Recovery(!_operationInfo.SetupInfo.DidPlayerGoFirst, true),
                    _battlePlayer.Recovery(),
                    _battleEnemy.Recovery());


            var playerSkinId = GameMgr.GetIns().GetDataMgr().GetPlayerSkinId();
            // Skin ids are padded to two digits (3 becomes "03") to form the class-character asset
            // paths whose loading the parallel effect also waits on.
            var playerModelPath = playerSkinId.ToString("00");
            var enemyModelPath = GameMgr.GetIns().GetDataMgr().GetEnemySkinId().ToString("00");
            vfx.Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(playerModelPath, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false)));
            vfx.Register(new WaitLoadResourceVfx(Cute.Toolbox.ResourcesManager.GetAssetTypePath(enemyModelPath, Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false)));
            // Despite its name, this is the view of whichever side is acting: the enemy's on the
            // enemy turn, otherwise the player's.
            var battleEnemyView = _battleEnemy.IsSelfTurn ? _battleEnemy.BattleView : _battlePlayer.BattleView;

            {
                // The order is: parallel restore, hide enemy hand meshes, re-enable AI and
                // emotions, reset leader animations, refresh playability, dump state, fire the end
                // event, then the acting side's turn start.
                var sVfx = SequentialVfxPlayer.Create();

                sVfx.Register(vfx);
                sVfx.Register(HandViewBase.CreateHideCardMeshesVfx(_battleEnemy.HandCardList));
                sVfx.Register(InstantVfx.Create(() =>
                    {
                        _battleEnemy.EnableEnemyAI = true;
                        _battlePlayer.Emotion.Enable = true;
                        _battleEnemy.Emotion.Enable = true;
                        ResetLeaderAnimation(_battlePlayer, _battleEnemy);
                        _battlePlayer.UpdateHandCardsPlayability(false);
                        Dump(_battlePlayer, _battleEnemy);
                        EndRecoveryEvent.Call();
                    }));
                sVfx.Register(battleEnemyView.RecoveryTurnStart());

                // Cleared as soon as the sequence is built, before any of it plays.
                mgr.IsRecovery = false;

                return sVfx;
            }
        }

        public SetupConditionInfo GetSetupConditionInfo()
        {
            // Null when no operation info has been loaded.
            if (_operationInfo == null) return null;
            return _operationInfo.SetupInfo;
        }

        /// <summary>
        /// Returns without change when no temp file exists; otherwise overwrites any saved recovery
        /// file with the temp file, then deletes the temp file.
        /// </summary>
        public void CreateRecoveryFileFromTempFile()
        {
            if (!SingleBattleRecoveryRecordManager.IsExistsTempSingleRecoveryFile()) return;

            var tempFilePath = OperationRecorderBase.RecordDirectoryPath + "temp_recovery_single.json";
            var saveFilePath = OperationRecorderBase.RecordDirectoryPath + "recovery_single.json";

            File.Copy(tempFilePath, saveFilePath, overwrite: true);

            SingleBattleRecoveryRecordManager.DeleteTempRecoveryFile();
        }
    }
}
