/*
 * Drives one entry of the replay dialog. Setup creates the row view once, fills it, and sets the
 * old-replay label by whether a local new-format replay folder exists and which maintenance codes
 * are active. It then waits until the row's textures appear in the shared loaded list. The replay
 * button sends a rotation-period check, and once that completes GoReplay either requests the
 * replay details from the server or reads a local new-format replay directory.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using static Cute.Toolbox;
using Wizard;
using Cute;
using System;
using System.Collections;

namespace Wizard
{
    using static Cute.Toolbox;
    public class ReplayDialogContent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _rootReplayContentView;

        [SerializeField]
        private ReplayContentView _prefabReplayContentView;

        /// <summary>
        /// Created on the first Setup call and reused by every later Setup call.
        /// </summary>
        private ReplayContentView _replayContentView;

        /// <summary>
        /// Invoked first when the replay button is pressed, before the sound and the network
        /// request.
        /// </summary>
        public Action OnClickReplayButton;

        /// <summary> バトルID </summary>
        private long _battle_id;

        /// <summary> リプレイ情報項目 </summary>
        private ReplayInfoItem _replayInfo;

        /// <summary>
        /// 「このリプレイを見る」ボタンを押した時に呼ばれます。
        /// </summary>
        public void ReplayButtonClicked()
        {
            // ボタン押下時コールバック実行
            Cute.EventExtension.Call(this.OnClickReplayButton);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS, false);

            // 経年しているリプレイ（ローテーション対応前）に対して、ローテーション情報が記録されていないフォーマット（ユナリミ）のリプレイを
            // 閲覧できないので、経年チェック要求を送信し即時更新を行う。
            // NOTE: リプレイ閲覧可能な状態である場合に行うことであって都度確認を行いたいので毎回呼ぶ。
            var battleId = _battle_id;
            var replayInfo = _replayInfo;
            var rotationPeriodCheckTask = new CheckTimeSlipRotationPeriodTask();
            // GoReplay runs from the completion callback, and the task's result is not inspected.
            StartCoroutine(NetworkManager.Connect(rotationPeriodCheckTask, _ => GoReplay(battleId, replayInfo)));
        }

        /// <summary>
        /// リプレイを再生します。
        /// </summary>
        /// <param name="battleId">リプレイのバトルID</param>
        /// <param name="replayInfo">リプレイを見るプレイヤー情報</param>
        private static void GoReplay(long battleId, ReplayInfoItem replayInfo)
        {
            var newReplayDataDirectoryPath = Application.persistentDataPath + "/NewReplay";
            // Looks for a subdirectory named exactly with the battle id after backslashes are
            // normalized, e.g. "<persistent>/NewReplay/12345".
            var replayDirectory = Directory.Exists(newReplayDataDirectoryPath)
                                    ? Directory.GetDirectories(newReplayDataDirectoryPath, "*")
                                        .Select(d => d.Replace("\\", "/"))
                                        .FirstOrDefault(f => f == newReplayDataDirectoryPath + "/" + battleId.ToString())
                                    : null;
            // Uses the server replay when there is no local folder, when NEWREPLAY_ALL maintenance
            // is active, or when NEWREPLAY_EXCLUDE_ROTATION maintenance is active and the format
            // is not Rotation.
            var isTraditionalReplay = replayDirectory == null 
                                   || Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_ALL) 
                                   || (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_EXCLUDE_ROTATION) && replayInfo.BattleFormat != Format.Rotation);

            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            param.MyPageMenuIndex = 6;
            param.IsCutCardMotion = true;
            // The replay dialog is opened again after the view returns to MyPage.
            param.OnFinishChangeView = () => ReplayDialog.Create();
            param.IsUpdateFooterMenuTexture = true;

            if (isTraditionalReplay)
            {
                var detailTask = new ReplayDetailTask();
                detailTask.SetParameter(PlayerStaticData.UserViewerID, battleId);
                // The server path fetches details for this viewer and battle, then starts playback
                // with replayInfo.
                UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(detailTask, r => Wizard.Replay.ReplayController.StartPlayReplay(replayInfo, UIManager.ViewScene.MyPage, param)));
            }
            else
            {
                // Reads the first file in the folder whose path contains replay_info.json.
                Data.ReplayBattleInfo = new ReplayDetailInfo(NewReplayBattleMgr.ReadJson(Directory.GetFiles(replayDirectory, "*").ToList().FirstOrDefault(x => x.Contains("replay_info.json"))));
                // Copies the two-pick flag, battle type and format from the list item into the
                // shared replay state before playback.
                Data.ReplayBattleInfo.is_two_pick = replayInfo.BattleParameter.IsTwoPick;
                Data.ReplayBattleInfo._battleType = (int)replayInfo.BattleParameter.BattleType;
                Data.CurrentFormat = replayInfo.BattleFormat;
                Wizard.Replay.ReplayController.StartPlayReplay(UIManager.ViewScene.MyPage, param, true, battleId.ToString());
            }
        }

        /// <summary>
        /// パネルの設定を行います。
        /// </summary>
        /// <param name="loadedTextures">ロード済みテクスチャ</param>
        public IEnumerator Setup(ReplayInfoItem item, List<string> loadedTextures)
        {
            if (_replayContentView == null)
            {
                _replayContentView = NGUITools.AddChild(_rootReplayContentView, _prefabReplayContentView.gameObject).GetComponent<ReplayContentView>();
            }
            _replayInfo = item;
            // Also serves as a token: if Setup runs again with another item, the wait loop of the
            // earlier call exits.
            _battle_id = item.BattleId;

            _replayContentView.SetOpponentPlayerInfo(item);
            _replayContentView.SetBattleInfo(item);
            var newReplayDataDirectoryPath = Application.persistentDataPath + "/NewReplay";

            // Shows the old-replay label under the same conditions that make GoReplay use the
            // server replay.
            if (Directory.Exists(newReplayDataDirectoryPath) && Directory.GetDirectories(newReplayDataDirectoryPath, "*").Select(d => d.Replace("\\", "/")).Contains(newReplayDataDirectoryPath + "/" + _battle_id.ToString()))
            {
                _replayContentView.SetOldReplayLabel(Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_ALL) || (Data.MaintenanceCodeList.Contains(NetworkDefine.MAINTENANCE_TYPE.NEWREPLAY_EXCLUDE_ROTATION) && _replayInfo.BattleFormat != Format.Rotation));
            }
            else
            {
                _replayContentView.SetOldReplayLabel(true);
            }

            _replayContentView.ClearTexture();
            // Polls once per frame until the emblem path is loaded and the country path is either
            // empty or loaded.
            while (true)
            {
                if (item.BattleId != _battle_id)
                {
                    yield break;
                }

                // Paths here use the flag false, matching the entries expected in loadedTextures.
                string mEmblemPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.OpponentEmblemId, Cute.ResourcesManager.AssetLoadPathType.Emblem_S, false);
                string mCountryPath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.OpponentCountryCode, Cute.ResourcesManager.AssetLoadPathType.Country_S, false);

                if (!loadedTextures.Contains(mEmblemPath)) 
                {
                    yield return null;
                    continue;
                }
                else if (!string.IsNullOrEmpty(mCountryPath) && !loadedTextures.Contains(mCountryPath))
                {
                    yield return null;
                    continue;
                }
                break;
            }
            //テクスチャセットします。
            _replayContentView.SetTexture(item);
        }
    }
}
