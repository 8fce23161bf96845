/*
 * Reloads master data and waits until it reports loaded. When a solo or AI network battle is being
 * resumed, the enemy's AI deck, style and emote ids are passed in so the matching AI CSV data
 * loads too. For AI network games it then sets the current enemy deck from the recovery file. It
 * relies on BattleRecovery having run first.
 */
using System.Collections;
using System.Collections.Generic;
using Wizard.Battle.Recovery;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// マスター初期化
    /// </summary>
    public class MasterInitializer : ITitleProc
    {
        /// <summary>
        /// Assigned only when resuming an AI network battle.
        /// </summary>
        public RecoveryOperationInfo OperationInfo;

        private MonoBehaviour m_coroutineObj;
        private readonly BattleRecovery _battleRecovery;

        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MasterInitializer(MonoBehaviour coroutineObj, BattleRecovery battleRecovery)
        {
            m_coroutineObj = coroutineObj;
            _battleRecovery = battleRecovery;
        }

        public void Start()
        {
            m_coroutineObj.StartCoroutine(Refresh());
        }

        private IEnumerator Refresh()
        {
            AICsvLoadingInfo addAiCsvLoadingInfo = null;
            if (UIManager.GetInstance().isBattleRecovery)
            {
                DataMgr.BattleType battleType = RecoveryRecordManagerBase.GetRecoveryBattleType();
                bool isAiNetwork = RecoveryRecordManagerBase.IsExistsAINetworkRecoveryFile();
                BattleConditionEnemyInfo enemyInfo = null;
                // Other network battle types skip this block, so Refresh receives null and loads
                // no extra AI data.
                if (DataMgr.IsSingleBattleType(battleType) || isAiNetwork)
                {
                    if (isAiNetwork)
                    {
                        string path = OperationRecorderBase.RecordDirectoryPath + $"recovery_ai_network.json";
                        OperationInfo = new RecoveryOperationInfo(path);
                        enemyInfo = OperationInfo.SetupInfo.EnemyInfo;
                    }
                    else
                    {
                        // Relies on BattleRecovery having created the creator when the player
                        // chose to resume a solo battle.
                        enemyInfo = _battleRecovery.SingleBattleRecoveryContentsCreator.GetSetupConditionInfo().EnemyInfo;
                    }

                    // The AI ids are nullable, and .Value requires each of them to be present in
                    // the recovery data.
                    addAiCsvLoadingInfo = new AICsvLoadingInfo(enemyInfo.AIDeckId.Value, enemyInfo.AIStyleId.Value, enemyInfo.AIEmoteId.Value);
                }
            }

            Data.Master.Refresh(addAiCsvLoadingInfo);

            while (!Data.Master.isMasterDataLoaded)
            {
                yield return null;
            }

            if (GameMgr.GetIns().IsAINetwork)
            {
                RecoveryOperationInfo recoveryInfo = new RecoveryOperationInfo(OperationRecorderBase.RecordDirectoryPath + "recovery_ai_network.json");
                // The recovery file is read again here on its own, based on GameMgr.IsAINetwork
                // rather than on the branch above.
                GameMgr.GetIns().GetDataMgr().SetCurrentEnemyDeckDataFromAIDeck(recoveryInfo.SetupInfo.EnemyInfo.ClassId, 
                    recoveryInfo.SetupInfo.EnemyInfo.AIDifficulty.Value, recoveryInfo.SetupInfo.EnemyInfo.AILevel.Value,
                    20, recoveryInfo.SetupInfo.EnemyInfo.AIDeckId.Value, recoveryInfo.SetupInfo.EnemyInfo.AIStyleId.Value,
                    -1, false, -1, null);
            }

            IsFinished = true;
        }
    }
}
