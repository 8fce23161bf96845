/*
 * Removes an obsolete card master asset bundle from persistent storage if it exists; a failed
 * delete is only logged. It then verifies four text master bundles. If that check fails, their
 * stored hashes are deleted and the game resets, leaving the step unfinished. Otherwise the step
 * finishes.
 */
using System.Collections;
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard.Title
{
    public class MasterDataChecker : ITitleProc
    {
        private MonoBehaviour m_coroutineObj;
        List<string> MasterDataNameList;

        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MasterDataChecker(MonoBehaviour coroutineObj)
        {
            m_coroutineObj = coroutineObj;
        }

        public void Start()
        {
            m_coroutineObj.StartCoroutine(Check());
        }

        /// <summary>
        /// マスタデータの確認
        /// </summary>
        private IEnumerator Check()
        {
            if (System.IO.File.Exists(FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER))
            {
                try
                {
                    System.IO.File.Delete(FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER);
                }
                catch (System.Exception e)
                {
                    // The failure is recorded in the trace log, and the check continues.
                    LocalLog.AccumulateTraceLog("旧CardMasater:" + FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER + " の削除に失敗\n" + e);
                }
            }

            MasterDataNameList = new List<string>()
            {
                "master_cardnametextmaster.unity3d",
                "master_cardsetnametextmaster.unity3d",
                "master_cardvoicetextmaster.unity3d",
                "master_skilldesctextmaster.unity3d"
            };

            // On failure IsFinished is never set, so GameSetup keeps waiting while SoftwareReset
            // runs.
            if (!AssetManager.CheckSavedDataAccuracy(MasterDataNameList))
            {
                AssetManager.DeleteUnity3dAssetHash(MasterDataNameList);
                SoftwareReset.exec(null, false);
                yield break;
            }

            IsFinished = true;
            yield break;
        }

        /// <summary>
        /// Absolute path built once from Application.persistentDataPath.
        /// </summary>
        private static readonly string FILE_PATH_OLD_ASSETBUNDLE_CARDMASTER = string.Concat(Application.persistentDataPath, "/a/master_card_master.unity3d");
    }
}
