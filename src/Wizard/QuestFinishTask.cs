/*
 * Reports the end of a normal quest or puzzle battle to the server and turns the reply into the
 * shared quest result. The constructor picks the puzzle or normal finish API. The caller then
 * fills the request with the matching setter: SetParameter for normal quests or
 * SetParameterForPuzzle for puzzles. On success, Parse replaces Data.QuestFinish.data with a fresh
 * QuestFinishDetail built from the response data node. It also refreshes badge notifications and
 * held goods counts from the same reply.
 */
namespace Wizard
{
	using System;
	using System.Collections.Generic;
	using LitJson;
	using Wizard.Battle.Recovery;
	using Wizard.Scripts.Network.Data;

	/// <summary>
	/// クエスト終了queTask.
	/// </summary>
	public class QuestFinishTask : BaseTask
	{
	    public QuestFinishTask(bool isPuzzle = false)
	    {
	        // The chosen type also steers Parse, which reads PuzzleQuestInfo only for
	        // QuestPuzzleFinish.
	        this.type = isPuzzle ? ApiType.Type.QuestPuzzleFinish : ApiType.Type.QuestFinish;
	    }

		/// <summary>
		/// パラメータを設定する.
		/// </summary>
		/// <param name="quest_stage_id">ステージID</param>
		/// <param name="deck_no">デッキ番号</param>
		/// <param name="is_win">バトルに勝利したかどうか</param>
		/// <param name="format">バトルのフォーマット</param>
		/// <param name="isPreBuildDeck">プリビルドデッキかどうか</param>
		/// <param name="isTrialDeck"> 対戦用デッキかどうか </param>
		/// <param name="isFirst">プレイヤーがターン開始に先行だったかどうか</param>
		/// <param name="totalTurn">経過ターン数</param>
		public void SetParameter(int quest_stage_id, int deck_no, bool is_win, Format format, bool isPreBuildDeck, bool isTrialDeck, bool isFirst, int totalTurn)
		{
			var param = new QuestFinishTaskParam();

			param.quest_stage_id = quest_stage_id;
			param.deck_no = deck_no;
			param.is_win = is_win;
			param.deck_format = Data.FormatConvertApi(format);
			param.is_prebuild_deck = isPreBuildDeck;
			param.is_trial_deck = isTrialDeck;
			// Encodes who moved first as a number: 0 when the player went first, 1 otherwise.
			param.turn_state = isFirst? 0 : 1;
			param.total_turn = totalTurn;

			// The player data and the mission snapshot below come from the current battle manager
			// instance, so this has to run while it still holds the finished battle.
			var battle = BattleManagerBase.GetIns();
			var mgr = GameMgr.GetIns().GetDataMgr();
			var playerPair = battle.GetBattlePlayerPair(true);
			var playerClass = battle.GetBattlePlayer(true).Class;

			// With no recovery data loaded, it is read again from recovery_single.json under the
			// record directory so the ToJson call below has something to serialize.
			if (mgr.RecoveryData == null)
			{
				// 自動生成リカバリデータの読み込みに失敗した場合のニクロムなどに対応するための暫定対応
				mgr.SetRecoveryData(RecoveryOperationInfo.ReadRecoveryFile(OperationRecorderBase.RecordDirectoryPath + "recovery_single.json"));
			}

			param.recovery_data = mgr.RecoveryData.ToJson();
			param.mission = mgr.MissionNecessaryInformation.GetMissionNecessaryInfo(playerPair, playerClass);
			this.Params = param;
		}

		/// <summary>
		/// パラメータを設定する.
		/// </summary>
		/// <param name="puzzleId">ステージID</param>
		/// <param name="isWin">バトルに勝利したかどうか</param>
		public void SetParameterForPuzzle(int puzzleId, bool isWin)
		{
			var param = new QuestFinishTaskParamForPuzzle();
			param.puzzle_id = puzzleId;
			param.is_win = isWin;
			// Precondition: the current battle manager must be a PuzzleBattleManager, otherwise
			// the as cast yields null and reading RetryCount throws.
			param.retry_count = (BattleManagerBase.GetIns() as PuzzleBattleManager).RetryCount;
			this.Params = param;
		}

	    protected override int Parse()
	    {
            // On failure the error code goes to DeleteRecoveryFileIfBattleAlreadyEnded before it
            // is returned, and the previous quest result is left untouched.
            var result = base.Parse();
            if (result != ReturnCode.OK)
            {
                this.DeleteRecoveryFileIfBattleAlreadyEnded(result);
                return result;
            }

	        // Each successful parse replaces the shared result object, so no field from an earlier
	        // quest survives; the raw response is kept next to the parsed fields.
	        Data.QuestFinish.data = new QuestFinishDetail();
	        Data.QuestFinish.data._responseData = this.ResponseData;

	        var readData = this.ResponseData["data"];

            if (this.type == ApiType.Type.QuestPuzzleFinish)
	        {
	            Data.QuestFinish.data.PuzzleQuestInfo = new PuzzleQuestInfo(readData);
	        }

            // These keys are read with no fallback, unlike the win bonus and special result fields
            // below, which default to 0 or false when absent.
            Data.QuestFinish.data.get_class_chara_experience = readData["get_class_experience"].ToInt();	//今回ゲットしたクラス経験値
            Data.QuestFinish.data.class_chara_experience = readData["class_experience"].ToInt();		//全クラス総合経験値
            Data.QuestFinish.data.class_chara_level = readData["class_level"].ToInt();				//全クラス総合レベル
            Data.QuestFinish.data.CurrentPoint = readData["current_point"].ToInt();	// リワードポイントの現在値
            Data.QuestFinish.data.AddPoint = readData["add_point"].ToInt();	// リワードポイント加算
            Data.QuestFinish.data.ClassBonusPoint = readData["class_bonus_point"].ToInt();	// クラスボーナスポイント
            Data.QuestFinish.data.FormatBonusPoint = readData["format_bonus_point"].ToInt();	// フォーマットボーナスポイント

            // Both mission lists are rebuilt as name and point pairs, one per entry; an empty
            // array gives an empty list.
            var missionsReward = readData["clear_mission_list"]["common_mission"];
            Data.QuestFinish.data.CommonMissionClearInfoList = new List<QuestFinishDetail.MissionClearInfo>();
            for (int i = 0; i < missionsReward.Count; i++)
            {
                Data.QuestFinish.data.CommonMissionClearInfoList.Add(new QuestFinishDetail.MissionClearInfo(missionsReward[i]["name"].ToString(), missionsReward[i]["point"].ToInt()));
            }

            var characterMissionReward = readData["clear_mission_list"]["character_mission"];
            Data.QuestFinish.data.CharacterMissionClearInfoList = new List<QuestFinishDetail.MissionClearInfo>();
            for (int i = 0; i < characterMissionReward.Count; i++)
            {
                Data.QuestFinish.data.CharacterMissionClearInfoList.Add(new QuestFinishDetail.MissionClearInfo(characterMissionReward[i]["name"].ToString(), characterMissionReward[i]["point"].ToInt()));
            }

            // These, like the mission lists above, must be set before AddPoint is reduced below:
            // add_point 150 minus win bonus 20, a GetTotalBonusPoint result of 30 and mission
            // totals of 40 and 10 leaves 50.
            Data.QuestFinish.data.WinBonusPoint = JsonDataExtension.GetValueOrDefault(readData, "win_bonus_point", 0); // 勝利ボーナスポイント
            Data.QuestFinish.data.WinCount = JsonDataExtension.GetValueOrDefault(readData, "win_count", 0); // 今回で連続白星
            Data.QuestFinish.data.WinCountForWinBonusPoint = JsonDataExtension.GetValueOrDefault(readData, "required_win_count_for_win_bonus_point", 0); // 勝利ボーナスポイントがもらえる白星数 0=無効 
            Data.QuestFinish.data.WinBonusPointStatus = (QuestFinishDetail.WinBonusStatus)JsonDataExtension.GetValueOrDefault(readData, "win_bonus_point_status", 0);
            
            // 獲得ポイントからそれ以外の加算ポイントを計算してセットする
            // 本来、サーバーからはそれぞれのポイント獲得分を返したいが、現状出来ないので無理やり割り出す。
            Data.QuestFinish.data.AddPoint = Data.QuestFinish.data.AddPoint - Data.QuestFinish.data.WinBonusPoint - Data.QuestFinish.data.GetTotalBonusPoint() - Data.QuestFinish.data.GetTotalCommonMissionClearPoint() - Data.QuestFinish.data.GetTotalCharacterMissionClearPoint();

            // 必要ポイントセットの作成
            Data.QuestFinish.data.NecessaryPointList = new List<int>();
            // The server sends cumulative thresholds and the list stores the step between
            // neighbours: points 100, 250 and 500 become 100, 150 and 250.
            int base_need_point = 0;
            for (int i = 0; i < readData["point_reward_list"].Count; i++)
            {
                int need_point = readData["point_reward_list"][i]["point"].ToInt();
                Data.QuestFinish.data.NecessaryPointList.Add(need_point - base_need_point);
                base_need_point = need_point;
            }
            // A -1 always ends the list, so an empty reward list yields just [-1].
            Data.QuestFinish.data.NecessaryPointList.Add(-1);

            Data.QuestFinish.data.IsSpecialResult = JsonDataExtension.GetValueOrDefault(readData, "is_special_result", false);
            Data.QuestFinish.data.IsSpecialEffect = JsonDataExtension.GetValueOrDefault(readData, "is_special_effect", false);

            // This reads the same data node as readData, through the full path.
            var achievedDatas = this.ResponseData["data"]["achieved_info"];

            Data.QuestFinish.data.AchievedInfo.Read(achievedDatas);

            Data.QuestFinish.data.HomeDialogData = new MyPageHomeDialogData(readData, "battle_dialog_list");

            // Badge info is parsed from the whole response, not just the data node.
            Data.MyPageNotifications.ParseBadgeInfos(this.ResponseData);

            PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(this.ResponseData["data"]["reward_list"]);

            return result;
	    }

		/// <summary>
		/// Request body for normal quests, filled by SetParameter.
		/// </summary>
		public class QuestFinishTaskParam : BaseParam
		{
			public int quest_stage_id = 0;                            //ステージID
			public int deck_no = 0;                              //デッキ番号
			public bool is_win = false;                           //勝敗
			public int deck_format = 0;							//バトルしたフォーマット
			public bool is_prebuild_deck = false;					//プリビルドデッキかどうか
			public bool is_trial_deck = false;						//対戦用デッキかどうか（解放前用）
			public int total_turn;								//経過ターン数
			public int turn_state = 0;							//ターン開始に先行だったかどうか
			public Dictionary<string, int> mission;                     // 終了時点でのミッション達成状況
			/// <summary>
			/// Holds the recovery data already converted to JSON text.
			/// </summary>
			public string recovery_data = null;					//再戦ファイル
			public string[] prosessing_time_data = null;			//処理時間テストデータ（任意）
		}

		/// <summary>
		/// Request body for puzzle quests, filled by SetParameterForPuzzle.
		/// </summary>
		public class QuestFinishTaskParamForPuzzle : BaseParam
		{
			public int puzzle_id;                              //ステージID
			public bool is_win = false;                           //勝敗
			public int retry_count;                                // 挑戦回数
		}
	}
}
