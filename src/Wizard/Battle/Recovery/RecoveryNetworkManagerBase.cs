/*
 * Recovery managers for networked battles. Most properties read directly from the saved
 * Data.BattleRecoveryInfo, and Setup copies its character ids into the data manager. The three
 * recovery events are add/remove wrappers over protected delegates, so subclasses can raise them.
 * The network subclass overrides both recovery steps to return the shared null effect, so nothing
 * is replayed.
 */
using Cute;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard.Battle.Recovery
{
    /// <summary>
    /// 戦闘リカバリクラス
    /// </summary>
    public abstract class RecoveryNetworkManagerBase : IRecoveryManager
    {
        protected readonly RecoveryOperationInfo _operationInfo;
        protected bool _needUpdate;
        readonly Queue<string> _skillTargetNameQueue;
        public DataMgr.BattleType BattleType { get { return _operationInfo.BattleType; } }
        /// <summary>
        /// Compares the recorded first-turn viewer id with the local user's id; although the type
        /// is nullable, the comparison always yields true or false.
        /// </summary>
        public bool? DidPlayerGoFirst { get { return Data.BattleRecoveryInfo.first_turn == PlayerStaticData.UserViewerID; } }
        
        public int RandomSeed { get { return Data.BattleRecoveryInfo.seed; } }
        /// <summary>
        /// Fixed at false here, so this class never reports recorded mulligan data.
        /// </summary>
        public bool HasMulliganInfo { get { return false; } }
        public int BackGroundId { get { return Data.BattleRecoveryInfo.field_id; } }
        public string BgmId { get { return "NONE"; } }
        /// <summary>
        /// Local clock time as HHmmss read as a number: 09:05:07 gives "090507", which parses to
        /// 90507, dropping the leading zero.
        /// </summary>
        public long RecordTime { get { return long.Parse(DateTime.Now.ToString("HHmmss")); } }
        public int IdxChangeSeed { get { return Data.BattleRecoveryInfo.IdxChangeSeed; } }
        /// <summary>
        /// Raised by subclasses; the public events below only add or remove handlers on these
        /// delegates.
        /// </summary>
        protected Action StartRecoveryEvent;
        protected Action EndDataRecoveryEvent;
        protected Action EndRecoveryEvent;
        public event Action OnStartRecovery { add { StartRecoveryEvent += value; } remove { StartRecoveryEvent -= value; } }
        public event Action OnEndDataRecovery { add { EndDataRecoveryEvent += value; } remove { EndDataRecoveryEvent -= value; } }
        public event Action OnEndRecovery { add { EndRecoveryEvent += value; } remove { EndRecoveryEvent -= value; } }

        /// <summary>
        /// Static, so one value is shared by every manager; only this class can set it.
        /// </summary>
        public static bool failedRecoveryFlag { get; private set; }

        /// <summary>
        /// Receives a coroutine starter so an implementation can run coroutines through a host
        /// supplied by the caller.
        /// </summary>
        abstract public VfxBase Recovery(
            BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine);

        abstract public VfxBase UpdateRecovery();

        /// <summary>
        /// Pushes the saved player and opponent character ids into the global data manager.
        /// </summary>
        public void Setup()
        {
            var dataMgr = GameMgr.GetIns().GetDataMgr();
            dataMgr.SetPlayerCharaId(Data.BattleRecoveryInfo.chara_id);
            dataMgr.SetEnemyCharaId(Data.BattleRecoveryInfo.opponent_chara_id);
        }

        public RecoveryNetworkManagerBase()
        {
        }

        public virtual void RecoveryBeforeMulligan() { }

        /// <summary>
        /// By default no mulligan is replayed, and the shared null effect is returned.
        /// </summary>
        public virtual VfxBase RecoveryMulligan(BattlePlayer battlePlayer, BattleEnemy battleEnemy)
        {
            return NullVfx.GetInstance();
        }

        
        /// <summary>
        /// Empty string by default, meaning no queued skill-target card name.
        /// </summary>
        public virtual string RecoveryPopSkillTargetCardName() { return ""; }
    }
    
    /// <summary>
    /// 通信対戦用のリカバリー
    /// </summary>
    public class NetworkBattleRecoveryManager : RecoveryNetworkManagerBase
    {
        public NetworkBattleRecoveryManager() { }

        public override VfxBase Recovery(
            BattlePlayer battlePlayer, BattleEnemy battleEnemy, Func<IEnumerator, Coroutine> startCoroutine)
        {
            return NullVfx.GetInstance();
        }
        public override VfxBase UpdateRecovery()
        {
            return NullVfx.GetInstance();
        }
    }
}
