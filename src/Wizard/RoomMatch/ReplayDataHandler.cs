/*
 * Plays back a recorded battle by feeding stored messages into the watch-battle receiver from a
 * coroutine, in place of a live connection. Setup starts one of two players. StockDataPlayer walks
 * the sequence-numbered stock that ParseBattleWatchData fills from a "playlist" payload.
 * NewStockDataPlayer reads a replay_network.json file and sends it one operation group per frame,
 * advancing _operationIndex. Both loops re-read the replay manager's stop, forward and skip flags
 * every frame, so pausing, single-stepping and skipping are driven by setting those flags from
 * outside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using LitJson;

namespace Wizard.RoomMatch
{
    // リプレイの場合の動き
    public class ReplayDataHandler : WatchDataHandler
    {
	    /// <summary>
	    /// Seconds to pause before replaying the local player's own SelectSkill operations, looked
	    /// up by GetWaitTimeForSelectSkill; only the sequence-numbered player applies them.
	    /// </summary>
	    private const float WAIT_TIME_SKILL_SELECT_START      = 0.0f;
	    private const float WAIT_TIME_SKILL_SELECT_CARD       = 0.5f;
	    private const float WAIT_TIME_SKILL_SELECT_CANCEL     = 0.5f;
	    private const float WAIT_TIME_SKILL_SELECT_COMPLETE   = 1.0f;

	    private const float WAIT_TIME_SKILL_CHOICE_START      = 0.0f;
	    private const float WAIT_TIME_SKILL_CHOICE_SELECT     = 0.2f;
	    private const float WAIT_TIME_SKILL_CHOICE_CANCEL     = 0.5f;
	    private const float WAIT_TIME_SKILL_CHOICE_COMPLETE   = 1.0f;

	    private const float WAIT_TIME_SKILL_FUSION_START      = 0.5f;
	    private const float WAIT_TIME_SKILL_FUSION_SELECT     = 0.5f;
	    private const float WAIT_TIME_SKILL_FUSION_COMPLETE   = 1.0f;

	    /// <summary>
	    /// Taken from BattleManagerBase.GetIns() in Setup and null when that manager is not a
	    /// replay manager; the stop and skip checks test it for null before reading its flags.
	    /// </summary>
	    private NetworkReplayBattleMgr _networkReplayBattleMgr;                   // リプレイ用バトルマネージャー
	    /// <summary>
	    /// Parsed replay file: an array of operation groups, each an array of key/value objects,
	    /// indexed by _operationIndex.
	    /// </summary>
	    private JsonData _stockReceiveReplayOperations;                           // リプレイ用の受信データをストックしておくリスト

	    /// <summary>
	    /// Index of the next group NewStockDataPlayer will send; that player resets it to 0 on
	    /// start, so an earlier SetOperationIndex call is overwritten.
	    /// </summary>
	    private int _operationIndex;                                              // 現在進行中の操作シーケンスのインデックス

	    /// <summary>
	    /// リプレイを再開する操作シーケンスの番号を指定する。
	    /// （値はそのまま _operationIndex にセットする）
	    /// </summary>
	    /// <param name="index">操作シーケンスについているシーケンス番号</param>
	    public void SetOperationIndex(int index)
	    {
		    // Not range-checked; a value at or beyond the group count ends the JSON player's loop
		    // at its next test.
		    this._operationIndex = index;
	    }

	    // リプレイ時の除外URIリスト
	    private readonly List<NetworkBattleDefine.NetworkBattleURI> ReplayExceptUriList = new List<NetworkBattleDefine.NetworkBattleURI>
	    {
		    // タッチ操作
		    NetworkBattleDefine.NetworkBattleURI.Touch,
		    // TurnEnd（再生順序保護解除）
		    NetworkBattleDefine.NetworkBattleURI.TurnEndReady,
		    // アイテムスライド操作
		    NetworkBattleDefine.NetworkBattleURI.SlideObject,
		    // アイテムセレクト操作
		    NetworkBattleDefine.NetworkBattleURI.SelectObject,
		    // ターンリカバリー開始
		    NetworkBattleDefine.NetworkBattleURI.RecoveryStart,
		    // ターンリカバリー終了
		    NetworkBattleDefine.NetworkBattleURI.RecoveryEnd,
		    // 対戦相手切断通知
		    NetworkBattleDefine.NetworkBattleURI.OppoDisconnect
	    };

	    // ターンの最初に行う操作のリスト
	    private readonly List<NetworkBattleReceiver.ReplayOperationType> _moveTurnConductOperationType = new List<NetworkBattleReceiver.ReplayOperationType>
	    {
		    NetworkBattleReceiver.ReplayOperationType.UpdateBattleInfo, // バトル状態更新
	    };

	    /// <summary>
	    /// SelectSkill operation kinds for which ResetForwardReplay returns early, so stepping
	    /// forward does not stop on them.
	    /// </summary>
	    private readonly List<NetworkBattleSender.SELECT_SKILL_OPERATION> notResetForwardReplayOperationList =
		    new List<NetworkBattleSender.SELECT_SKILL_OPERATION>
		    {
			    NetworkBattleSender.SELECT_SKILL_OPERATION.SelectChoiceCard, // 選別戦士のカード選択
			    NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect, // 選別戦士の選別確定
			    NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteFusionSelect // リミット融合スキルの素材カード選択確定
		    };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nBattleMgr"></param>
        /// <param name="room"></param>
        /// <param name="waitTime"></param>
        /// <param name="isNewReplay"></param>
        /// <param name="battleId"></param>
        public ReplayDataHandler(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime,
            bool isNewReplay, string battleId)
            : base(nBattleMgr, room, waitTime, isNewReplay, battleId)
        {
        }

        #region 継承（または実装）で定義している関数
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="nBattleMgr"></param>
        /// <param name="room"></param>
        /// <param name="waitTime"></param>
        protected override void Setup(NetworkWatchBattleMgr nBattleMgr, RoomConnectController room, float waitTime)
        {
	        // StartCoroutine runs the chosen player up to its first yield straight away, so these
	        // fields must be set before the coroutine is started.
	        _networkBattleMgr = nBattleMgr;
            ConstWaitTime = waitTime;
            _networkReplayBattleMgr = BattleManagerBase.GetIns() as NetworkReplayBattleMgr;

			// データプレイヤーコルーチン開始
	        _coroutineInBattle = UIManager.GetInstance()
		        .StartCoroutine(_isNewReplay ? this.NewStockDataPlayer() : this.StockDataPlayer());
        }

        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            // Halts whichever player Setup started; the handle is kept in _coroutineInBattle.
            UIManager.GetInstance().StopCoroutine(_coroutineInBattle);
        }

        #endregion

        #region 継承（または実装）で定義している関数（サブクラスのみで使用する想定）
        /// <summary>
        /// 対戦データ受信処理（旧リプレイ）
        /// </summary>
        /// <param name="received"></param>
        protected override void ParseBattleWatchData(Dictionary<string, object> received)
        {
	        object battleListParam;
	        // A payload without "playlist" stocks nothing.
	        if (!received.TryGetValue("playlist", out battleListParam)) return;

	        var playlist = battleListParam as List<object>;
	        if (null != playlist)
	        {
		        for (var i = 0; i < playlist.Count; i++)
		        {
			        var playData = playlist[i] as Dictionary<string, object>;
			        // int.Parse throws if an item has no numeric "seq" value.
			        var recvSeqNo = int.Parse(playData["seq"].ToString());
			        // 最大値を更新
			        if (receivedMaxSequenceNum < recvSeqNo)
			        {
				        // Keeps the highest sequence number seen; items with seq 3, 7, 5 leave it
				        // at 7.
				        receivedMaxSequenceNum = int.Parse(playData["seq"].ToString());
			        }
			        // 受信データをストック
			        if (stockReceiveMessageMgr.CheckStockData(playData))
			        {
				        // Only items that CheckStockData accepts are stocked.
				        stockReceiveMessageMgr.StockData(playData);
			        }
		        }
	        }
        }

        /// <summary>
        /// コネクション確認処理
        /// </summary>
        protected override void CheckConnection()
        {
	        // 実際の対戦と異なり、特にコネクション変更は発生しないので、何もしない。
        }

        /// <summary>
        /// 旧リプレイ再生処理
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator StockDataPlayer()
        {
	        // Runs until Stop. Battle messages are played at most one per frame, while non-battle
	        // items are consumed without waiting a frame.
	        while (true)
	        {
		        // 次に再生予定のデータをストック
		        if (ToolboxGame.RealTimeNetworkAgent &&
		            !ToolboxGame.RealTimeNetworkAgent.IsPlayReceiveDataOk())
		        {
                    // While the network agent reports it cannot play received data, wait a frame;
                    // when no agent exists, playback goes on.
                    yield return null;
		        }
		        else // 次の順序が良ければ下に進む
		        {
			        // Fetches the message numbered one past the last played; it is null until that
			        // number has been stocked, and the loop then just waits a frame.
			        var frontData = this.stockReceiveMessageMgr.FindData(this.stockReceiveMessageMgr.SequenceAlreadyNumber + 1);

			        // リプレイストップ要求があれば再生をストップ
			        if (null != frontData &&
			            null != this._networkReplayBattleMgr &&
			            this._networkReplayBattleMgr.isStopReplay)
			        {
				        // 逆方向の再生フラグが立っていなければ、コルーチンを一時停止
				        if (!this._networkReplayBattleMgr.isForwardReplay)
				        {
					        // Paused: the same message is fetched again next frame.
					        yield return null;
					        continue;
				        }
				        // 逆方向の再生フラグが立っている時は、スキル選択時の操作に限って、リプレイ巻き戻しを行う。
				        else
				        {
					        // Stepping forward: ResetForwardReplay may clear isForwardReplay, so
					        // this message plays and the next frame pauses again; when it keeps
					        // the flag set, playback runs on until a later message clears it.
					        this.ResetForwardReplay(frontData);
				        }
			        }

                    if (null != frontData)
                    {
                        // Non-battle items advance the sequence and loop again at once, skipping
                        // the frame wait at the end.
                        if (!this.IsBattleData(frontData))
                        {
                            this.NextStockReceive(frontData);
                            continue; // 次のデータへ
                        }

                        // 次の再生データが自分か相手かを判定
                        var isPlayer = this.isOwner(frontData[DATA_PARAM_VID].ToString());

                        // URIを取得
                        var uriStr = frontData
                            .FirstOrDefault(f => f.Key == DATA_PARAM_URI)
                            .Value.ToString();
                        // Enum.Parse throws on a URI string that is not a NetworkBattleURI member.
                        var uri = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), uriStr);

                        // 自分のスキル選択だった場合は、スキル選択時のウエイトを追加しないとプレイがおかしくなる
                        if (isPlayer && uri == NetworkBattleDefine.NetworkBattleURI.SelectSkill)
                        {
					        // スキル選択操作の種類から、挿入すべきウエイト量を算出
					        var waitTime = this.GetWaitTimeForSelectSkill(frontData);
					        // Only the owner's skill selections are paced; a CompleteSelect, for
					        // example, waits 1.0 second before being played.
					        yield return new WaitForSeconds(waitTime);
				        }

				        // スキップ要求があった場合は、所定のタイミングでのリプレイ速度を通常速度に戻す
				        if (null != this._networkReplayBattleMgr &&
				            this._networkReplayBattleMgr.isSkipReplay)
				        {
					        if (uri == NetworkBattleDefine.NetworkBattleURI.TurnEnd ||       // ターンを終了
					            uri == NetworkBattleDefine.NetworkBattleURI.TurnEndFinal ||  // 最終ターンを終了
					            uri == NetworkBattleDefine.NetworkBattleURI.JudgeResult ||   // 判定・決着
					            uri == NetworkBattleDefine.NetworkBattleURI.BattleFinish ||  // バトル終了
					            uri == NetworkBattleDefine.NetworkBattleURI.ReplayFinish)    // リプレイ終了
					        {
						        // A skip ends at turn ends, judgement, battle finish and replay
						        // finish.
						        this._networkReplayBattleMgr.ResetSkipStatus();
					        }
				        }

				        // リザルト画面表示中、および除外URIは受信処理に渡さない
				        if (!this._networkReplayBattleMgr.BattleResultControl.IsResultOn &&
				            !this.ReplayExceptUriList.Contains(uri))
				        {
					        // The same message is still marked as played below even when it was
					        // not passed on here.
					        this._networkBattleMgr.GetNetworkBattleReceiver().ReceivedMessage(uri, true, frontData, isPlayer, this, false);
				        }

				        // 次のデータへ
				        this.NextStockReceive(frontData);
			        }
                    // Battle messages, and frames where the next message is not yet stocked, end
                    // with one frame's wait.
                    yield return null;
		        }
	        }
        }

        /// <summary>
        /// 新リプレイ再生処理(JsonData形式)
        /// </summary>
        private IEnumerator NewStockDataPlayer()
        {
            // Directory.GetDirectories throws if this folder does not exist; backslashes in the
            // results are turned into slashes so they match this forward-slash path.
            var replayDataDirectoryPath = Application.persistentDataPath + "/NewReplay";

            // ディレクトリ一覧の取得
            var playDirectory = Directory.GetDirectories(replayDataDirectoryPath, "*", SearchOption.TopDirectoryOnly)
                .Select(d => d.Replace("\\", "/"))
                .FirstOrDefault(f => f == replayDataDirectoryPath + "/" + this._battleId);
            // No folder named after _battleId: the coroutine ends and nothing is replayed.
            if (string.IsNullOrEmpty(playDirectory))
            {
                yield break;
            }
            // ファイル取得
            var fileName = Directory.GetFiles(playDirectory, "*", SearchOption.AllDirectories)
                .FirstOrDefault(x => x.Contains("replay_network.json"));
            // ファイルが見つからない場合リターン
            if (string.IsNullOrEmpty(fileName))
            {
                // The file used is the first one anywhere below the battle folder whose path
                // contains replay_network.json; none found ends the coroutine.
                yield break;
            }

            // リプレイ用Json取得
            this._stockReceiveReplayOperations = NewReplayBattleMgr.ReadJson(fileName);

            // Skip flags are cleared before the first group is sent.
            this._networkReplayBattleMgr.ResetSkipStatus();

            // 操作シーケンスのインデックスをリセット
            this._operationIndex = 0;

            // 取得したリプレイ情報を元に、受信メッセージを模倣し続ける
            while (this._operationIndex < this._stockReceiveReplayOperations.Count)
            {
                // Waits while the network agent is not ready, as the sequence-numbered player
                // does.
                if (ToolboxGame.RealTimeNetworkAgent &&
                    !ToolboxGame.RealTimeNetworkAgent.IsPlayReceiveDataOk())
                {
                    yield return null; // 1フレーム待つ
                    continue;
                }

                // リプレイストップ要求があれば再生をストップ
                if (null != this._networkReplayBattleMgr &&
                    this._networkReplayBattleMgr.isStopReplay)
                {
                    // 逆方向の再生フラグが立っていなければ、コルーチンを一時停止
                    if (!this._networkReplayBattleMgr.isForwardReplay)
                    {
                        // Paused: the index stays put and is retried next frame.
                        yield return null; // 1フレーム待つ
                        continue;
                    }
                    // 逆方向の再生フラグが立っている時は、フラグを下して進む
                    else
                    {
                        // Unlike ResetForwardReplay, this always clears the flag, so one step
                        // sends exactly one group and then pauses.
                        this._networkReplayBattleMgr.isForwardReplay = false;
                    }
                }

                // インデックスで取ってきたシーケンスの中から、受信メソッド模倣に必要な情報のみを、辞書型に変換してセット
                for (var j = 0; j < this._stockReceiveReplayOperations[this._operationIndex].Count; j++)
                {
                    // Each operation is copied into a plain dictionary for ReceivedReplayMessage.
                    var operation = this._stockReceiveReplayOperations[this._operationIndex][j];

                    Dictionary<string, object> param = new Dictionary<string, object>();
                    for (var k = 0; k < operation.Keys.Count; k++)
                    {
                        var key = operation.Keys.ElementAt(k);
                        // Arrays become List<object> holding their JsonData elements; other values
                        // stay JsonData. For example, "value": [3, 5] becomes a two-element list.
                        if (operation[key].GetJsonType() == JsonType.Array)
                        {
                            var valueList = new List<object>();
                            for (var l = 0; l < operation[key].Count; l++)
                            {
                                valueList.Add(operation[key][l]);
                            }
                            param[key] = valueList;
                        }
                        else
                        {
                            param[key] = operation[key];
                        }
                    }

                    // リザルト画面表示中はリプレイ開始スレッドを動かなくする
                    if (!this._networkReplayBattleMgr.BattleResultControl.IsResultOn)
                    {
                        // Every operation in the group is sent in the same frame; while the result
                        // screen is shown they are not sent, yet the index still advances past
                        // them.
                        this._networkBattleMgr.GetNetworkBattleReceiver().ReceivedReplayMessage(param);
                    }
                }

                // Advancing after the whole group means a pause or step always lands on a group
                // boundary.
                this._operationIndex++;

                yield return null; // 1フレーム待つ

            }
        }

        #endregion

        #region 本クラス内で定義している関数

        /// <summary>
        /// リプレイのスキル選択操作時における順方向再生の特殊処理
        /// </summary>
        /// <param name="frontData">string(キー)・オブジェクト(中身)で構成される辞書</param>
        private void ResetForwardReplay(Dictionary<string, object> frontData)
        {
	        // Decides whether the message about to play during a forward step ends that step by
	        // clearing isForwardReplay; each early return leaves the flag set so playback
	        // continues. Non-battle data returns at once.
	        if (!this.IsBattleData(frontData)) return;

	        var uriStr = frontData
		        .FirstOrDefault(f => f.Key == DATA_PARAM_URI)
		        .Value.ToString();
	        var uri = (NetworkBattleDefine.NetworkBattleURI)Enum.Parse(typeof(NetworkBattleDefine.NetworkBattleURI), uriStr);

	        // スキル選択操作の場合
	        if (uri == NetworkBattleDefine.NetworkBattleURI.SelectSkill)
	        {
		        var paramList = frontData
			        .FirstOrDefault(f => f.Key == DATA_PARAM_VALUE)
			        .Value as List<object>;
		        // The first element of the value list names the skill operation; Enum.Parse throws
		        // if it is not a SELECT_SKILL_OPERATION member.
		        var operation =
			        (NetworkBattleSender.SELECT_SKILL_OPERATION)Enum.Parse(
				        typeof(NetworkBattleSender.SELECT_SKILL_OPERATION), paramList[0].ToString());
		        // 順方向再生時にリセット不要の操作の場合は処理しない
		        if (this.notResetForwardReplayOperationList.Contains(operation) ||
		            !this.isOwner(frontData[DATA_PARAM_VID].ToString()))
		        {
			        // Opponent skill selections, and the owner's operations in
			        // notResetForwardReplayOperationList, do not end the step.
			        return;
		        }
	        }
	        // プレイアクションの場合
	        else if (uri == NetworkBattleDefine.NetworkBattleURI.PlayActions)
	        {
		        var typeStr = frontData
			        .FirstOrDefault(f => f.Key == DATA_PARAM_TYPE)
			        .Value.ToString();
		        // Only EVOLUTION_SELECT and PLAY_HAND_SELECT by the owner return early; other play
		        // actions fall through to the final test.
		        var type = (NetworkBattleDefine.PlayActionType)Enum.Parse(typeof(NetworkBattleDefine.PlayActionType), typeStr);
		        // 自分が進化元・手札を選択した時は処理しない
		        if (NetworkBattleDefine.PlayActionType.EVOLUTION_SELECT == type ||
		            NetworkBattleDefine.PlayActionType.PLAY_HAND_SELECT == type)
		        {
			        if (this.isOwner(frontData[DATA_PARAM_VID].ToString()))
			        {
				        return;
			        }
		        }
	        }
	        // チャットスタンプのキャンセル判定
	        var chatStampDataParam = frontData
		        .FirstOrDefault(f => f.Key == DATA_PARAM_CHAT_STAMP)
		        .Value as Dictionary<string, object>;
	        // Only a ChatStamp whose stamp parameter is the string "-1" counts here; other stamps
	        // end the step.
	        var isSetCancelStamp = uri == NetworkBattleDefine.NetworkBattleURI.ChatStamp &&
	                                null != chatStampDataParam &&
	                                chatStampDataParam[NetworkBattleDefine.NetworkParameterNames[
		                                NetworkBattleDefine.NetworkParameter.stamp]].ToString() == "-1";

	        // TurnEnd・TurnEndActions・Loaded・除外URI・スタンプキャンセル以外の場合は順方向再生フラグを下ろす
	        if (uri != NetworkBattleDefine.NetworkBattleURI.TurnEnd &&
	            uri != NetworkBattleDefine.NetworkBattleURI.TurnEndActions &&
	            uri != NetworkBattleDefine.NetworkBattleURI.Loaded &&
	            !this.ReplayExceptUriList.Contains(uri) &&
	            !isSetCancelStamp)
	        {
		        // Clearing the flag makes StockDataPlayer pause on the following message.
		        this._networkReplayBattleMgr.isForwardReplay = false;
	        }

        }

        /// <summary>
        /// リプレイのスキル選択操作時に挿入するウエイトを取得
        /// </summary>
        /// <param name="frontData">string(キー)・オブジェクト(中身)で構成される辞書</param>
        /// <returns>float 挿入ウエイト</returns>
        private float GetWaitTimeForSelectSkill(Dictionary<string, object> frontData)
        {
	        // Operations not handled by the switch keep 0, so no wait is added.
	        float waitTime = 0;

	        // The operation name is the first element of the message's value list.
	        var paramData = frontData[DATA_PARAM_VALUE] as List<object>;

	        // スキル選択操作の種類に応じて、ウエイトの量を算出
	        var operation =
		        (NetworkBattleSender.SELECT_SKILL_OPERATION)Enum.Parse(
			        typeof(NetworkBattleSender.SELECT_SKILL_OPERATION), paramData[0].ToString());
	        // For example, SelectChoiceCard yields 0.2 seconds and StartSelect yields 0.
	        switch (operation)
	        {
		        // スキル選択セレクト開始
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.StartSelect:
			        waitTime = WAIT_TIME_SKILL_SELECT_START;
			        break;
		        // スキル選択カード選択
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectCard:
			        waitTime = WAIT_TIME_SKILL_SELECT_CARD;
			        break;
		        // スキル選択キャンセル
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelSelect:
			        waitTime = WAIT_TIME_SKILL_SELECT_CANCEL;
			        break;
		        // スキル選択セレクト終了
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteSelect:
			        waitTime = WAIT_TIME_SKILL_SELECT_COMPLETE;
			        break;

		        // 選別スキルセレクト開始
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.StartChoiceSelect:
			        waitTime = WAIT_TIME_SKILL_CHOICE_START;
			        break;
		        // 選別スキルカード選択
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectChoiceCard:
			        waitTime = WAIT_TIME_SKILL_CHOICE_SELECT;
			        break;
		        // 選別スキルキャンセル
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.CancelChoiceSelect:
			        waitTime = WAIT_TIME_SKILL_CHOICE_CANCEL;
			        break;
		        // 選別スキルセレクト終了
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteChoiceSelect:
			        waitTime = WAIT_TIME_SKILL_CHOICE_COMPLETE;
			        break;

		        // 融合スキルセレクト開始
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.StartFusionSelect:
			        waitTime = WAIT_TIME_SKILL_FUSION_START;
			        break;
		        // 融合スキル素材カード選択
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.SelectFusionIngredient:
			        waitTime = WAIT_TIME_SKILL_FUSION_SELECT;
			        break;
		        // 融合スキルセレクト終了
		        case NetworkBattleSender.SELECT_SKILL_OPERATION.CompleteFusionSelect:
			        waitTime = WAIT_TIME_SKILL_FUSION_COMPLETE;
			        break;
	        }
	        
	        return waitTime;
        }

        #endregion
    }
}
