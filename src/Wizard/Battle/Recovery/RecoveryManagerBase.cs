using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard.Battle.View.Vfx;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// Rebuilds a battle from the record file the battle wrote while it was played: the setup
    /// (seed, first player, field, both decks), then the recorded operations. Kinds of battle say
    /// how the enemy's deck is read and how the operations are replayed. A recovery that fails
    /// is flagged, and the program then offers to give the battle up.
    /// </summary>
    public abstract class RecoveryManagerBase : IRecoveryManager
    {
        protected readonly RecoveryOperationInfo _operationInfo;

        /// <summary>Set once the operations are ready to be replayed (UpdateRecovery runs them).</summary>
        protected bool _needUpdate;

        private readonly Queue<string> _skillTargetNameQueue = new Queue<string>();

        protected Action StartRecoveryEvent;

        protected Action EndDataRecoveryEvent;

        protected Action EndRecoveryEvent;

        public event Action OnStartRecovery { add { StartRecoveryEvent += value; } remove { StartRecoveryEvent -= value; } }

        public event Action OnEndDataRecovery { add { EndDataRecoveryEvent += value; } remove { EndDataRecoveryEvent -= value; } }

        public event Action OnEndRecovery { add { EndRecoveryEvent += value; } remove { EndRecoveryEvent -= value; } }

        /// <summary>Set when a recovery could not rebuild its battle.</summary>
        public static bool failedRecoveryFlag { get; private set; }

        /// <summary>Called when a recovery fails (the failure dialog opens on it).</summary>
        public static event Action OnRecoveryFailed;

        protected RecoveryManagerBase(string filePath)
        {
            _operationInfo = new RecoveryOperationInfo(filePath);
        }

        public DataMgr.BattleType BattleType { get { return _operationInfo.BattleType; } }

        public int RandomSeed { get { return _operationInfo.SetupInfo.RandomSeed; } }

        public bool HasMulliganInfo { get { return _operationInfo.SetupInfo.HasMulliganInfo; } }

        /// <summary>Solo battles keep their card indexes: no index change seed.</summary>
        public int IdxChangeSeed { get { return -1; } }

        /// <summary>The enemy's deck as card ids, read from the record.</summary>
        protected abstract List<int> CreateEnemyDeckIDList(BattleConditionEnemyInfo enemyInfo);

        /// <summary>The enemy's deck ids of the record.</summary>
        public List<int> EnemyDeckIDList { get; private set; }

        /// <summary>Both leaders and decks of the record, and its special battle setting (a boss rush's boss and skills), are set for the battle to be rebuilt.</summary>
        public virtual void Setup()
        {
            var setup = _operationInfo.SetupInfo;
            EnemyDeckIDList = CreateEnemyDeckIDList(setup.EnemyInfo);
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.SetPlayerCharaId(setup.PlayerInfo.CharaId);
            dataMgr.SetEnemyCharaId(setup.EnemyInfo.CharaId);
            dataMgr.SetCurrentDeckData(setup.PlayerInfo.DeckCardInfos.Select(i => i.CardId.Value));
            dataMgr.SetCurrentEnemyDeckData(EnemyDeckIDList);
            if (setup.SpecialBattleSetting != null)
                dataMgr.SpecialBattleSettingInfo = setup.SpecialBattleSetting;
            if (setup.BossRushBattleData != null)
                dataMgr.SetBossRushBattleData(setup.BossRushBattleData);
        }

        /// <summary>Before the mulligan nothing of the record is replayed: the mulligan comes first.</summary>
        public virtual void RecoveryBeforeMulligan()
        {
            _skillTargetNameQueue.Clear();
        }

        /// <summary>The recorded mulligan is replayed in Recovery, with the rest.</summary>
        public virtual VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
        {
            return NullVfx.GetInstance();
        }

        public abstract VfxBase Recovery(BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);

        public abstract VfxBase UpdateRecovery();

        /// <summary>All recorded operations are replayed: the data of the battle is rebuilt.</summary>
        protected void EndDataRecovery()
        {
            _needUpdate = false;
            EndDataRecoveryEvent.Call();
        }

        /// <summary>
        /// The turn the record ended in goes on without its turn start panel: the side whose
        /// turn it is becomes active at once.
        /// </summary>
        protected void RecoveryTurnStartPanel()
        {
            var battleMgr = BattleManagerBase.GetIns();
            if (battleMgr == null || battleMgr.BattleEnemy == null || !battleMgr.BattleEnemy.IsSelfTurn)
                return;
            battleMgr.BattleEnemy.TurnStartEffectEnd();
        }

        /// <summary>Both leaders stand idle again after the replayed operations.</summary>
        protected void ResetLeaderAnimation(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
        {
            foreach (var side in new BattlePlayerBase[] { battlePlayer, battleEnemy })
            {
                var view = side != null && side.Class != null ? side.Class.ClassBattleCardView : null;
                if (view == null || view.ClassCharacter == null)
                    continue;
                view.ClassCharacter.ResetMotion();
                view.ClassCharacter.SetRecovery(false);
            }
        }

        /// <summary>Writes the rebuilt state of both sides to the trace log.</summary>
        protected void Dump(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
        {
            foreach (var side in new BattlePlayerBase[] { battlePlayer, battleEnemy })
            {
                if (side == null)
                    continue;
                LocalLog.AccumulateTraceLog(string.Format("Recovery {0}: life {1} pp {2}/{3} ep {4} hand [{5}] field [{6}] deck {7}",
                    side.IsPlayer ? "player" : "enemy", side.Class.Life, side.Pp, side.PpTotal, side.Ep,
                    string.Join(",", side.HandCardList.Select(c => c.CardId)),
                    string.Join(",", side.InPlayCards.Select(c => c.CardId)), side.DeckCardList.Count));
            }
        }

        /// <summary>The recovery failed: it is flagged and the failure dialog is asked for.</summary>
        public static void OpenRecoveryFailedDialog()
        {
            failedRecoveryFlag = true;
            LocalLog.AccumulateTraceLog("Recovery failed");
            OnRecoveryFailed.Call();
        }
    }
}
