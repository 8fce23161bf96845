using System.Collections.Generic;
using LitJson;
using Wizard;





public class QuestFinish : HeaderData
{
	public QuestFinishDetail data;
}

/// <summary>
/// Mission, achievement and reward lists are read through AchievedInfo, so that object must exist
/// before any of those getters is used.
/// </summary>
public class QuestFinishDetail
{
	/// <summary>
	/// Text and point are fixed at construction and cannot be changed afterwards.
	/// </summary>
	public class MissionClearInfo
	{
		public string MissionText { get; private set; }
		public int MissionPoint { get; private set; }

		public MissionClearInfo(string missionText, int missionPoint)
		{
			this.MissionText = missionText;
			this.MissionPoint = missionPoint;
		}
	}

	public enum WinBonusStatus
	{
		/// <summary>
		/// 未達成です
		/// </summary>
		NotAchieved,

		/// <summary>
		/// 達成したばかりです
		/// </summary>
		NowAchieved,

		/// <summary>
		/// 既に達成済みです
		/// </summary>
		AlreadyAchieved,
	}
	
	
	/// <summary>
	/// 初期化時にLitJson.JsonDataのResponseDataを渡して初期化してください
	/// </summary>
	public LitJson.JsonData _responseData;

	/// <summary>
	/// The setter is private and only the constructor assigns it, so it is not null after
	/// construction.
	/// </summary>
	public AchievedInfo AchievedInfo { get; private set; }

	
	/// <summary>
	/// マイページに遷移するときに表示するダイアログのデータが入っています
	/// </summary>
	public Wizard.MyPageHomeDialogData HomeDialogData { get; set; }

	/// <summary>
	/// 現在のポイント数
	/// </summary>
	public int CurrentPoint { get; set; }
	/// <summary>
	/// 達成したミッションリスト
	/// </summary>
	public List<UserMission> achieved_mission_list { get { return AchievedInfo._missions; } }
	/// <summary>
	/// 獲得したデータアイテムリスト
	/// </summary>
	public List<UserAchievement> achieved_achievement_list { get { return AchievedInfo._achievements; } }
	/// <summary>
	/// 獲得した報酬リスト
	/// </summary>
	public List<ReceivedReward> Rewards { get { return AchievedInfo._rewards; } }

	/// <summary>
	/// 称号ボーナス（獲得したポイント）
	/// </summary>
	public int AddPoint { get; set; }

	/// <summary>
	/// クラスレベルの獲得経験値
	/// </summary>
	public int get_class_chara_experience;

	/// <summary>
	/// 通常クエストのクラス経験値
	/// </summary>
	public int class_chara_experience;

	/// <summary>
	/// クラスレベル
	/// </summary>
	public int class_chara_level;
	/// <summary>
	/// This list has no initializer; GetTotalCharacterMissionClearPoint throws if it is never
	/// assigned.
	/// </summary>
	public System.Collections.Generic.List<QuestFinishDetail.MissionClearInfo> CharacterMissionClearInfoList { get; set; }
	/// <summary>
	/// クラスボーナス（獲得したポイント）
	/// </summary>
	public int ClassBonusPoint { get; set; }

	/// <summary>
	/// 必要なポイント（現在のポイント+1から取得する必要がある数字が入っています）
	/// </summary>
	public System.Collections.Generic.List<int> NecessaryPointList { get; set; }
	/// <summary>
	/// フォーマットボーナス（獲得したポイント）
	/// </summary>
	public int FormatBonusPoint { get; set; }

	/// <summary>
	///勝利数ボーナス（獲得したポイント）
	/// </summary>
	public int WinBonusPoint { get; set; }
	/// <summary>
	/// 勝利数（ストーリー上で勝利した勝利数）
	/// </summary>
	public int WinCount { get; set; }
	/// <summary>
	/// 加算対象となる勝利数
	/// </summary>
	public int WinCountForWinBonusPoint { get; set; }
	/// <summary>
	/// This list has no initializer; GetTotalCommonMissionClearPoint throws if it is never
	/// assigned.
	/// </summary>
	public System.Collections.Generic.List<QuestFinishDetail.MissionClearInfo> CommonMissionClearInfoList { get; set; }

	/// <summary>
	/// 特別演出を再生するかどうか
	/// </summary>
	public bool IsSpecialResult { get; set; }
	
	/// <summary>
	/// 特別演出データ
	/// </summary>
	public bool IsSpecialEffect { get; set; }

	/// <summary>
	/// 現在ライフ
	/// </summary>
	public int CurrentLife { get; set; }

	/// <summary>
	/// 最大ライフ
	/// </summary>
	public int MaxLife { get; set; }

	/// <summary>
	/// ボスラッシュの最速ターン数が更新されたかどうか
	/// </summary>
	public bool IsEnableBossRushShortestTurn { get; set; }

	/// <summary>
	/// ボスラッシュの最速ターン数（過去最速ターン数とボスラッシュ中の最速ターン数のうち、数の小さい方）
	/// </summary>
	public int BossRushShortestTurn { get; set; }

	/// <summary>
	/// ボスラッシュ全体の総ターン数
	/// </summary>
	public int BossRushTotalTurn { get; set; }

	/// <summary>
	/// ボスラッシュの最速ターンの記録を更新したかどうか
	/// </summary>
	public bool IsBossRushNewRecord { get; set; }
	
	/// <summary>
	/// 勝利系のボーナスポイント
	/// リザルト表示用
	/// </summary>
	public QuestFinishDetail.WinBonusStatus WinBonusPointStatus { get; set; }
	public Wizard.PuzzleQuestInfo PuzzleQuestInfo { get; set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public QuestFinishDetail()
	{
		// Created here so the list getters can dereference it without null checks.
		AchievedInfo = new AchievedInfo();
	}

	/// <summary>
	/// ミッションに設定されたコモンポイントの合計を取得します
	/// </summary>
	public int GetTotalCommonMissionClearPoint()
	{
		var ret = 0;
		// An empty list gives 0. Points 10 and 5 give 15, with no overflow check.
		for (int i = 0; i < CommonMissionClearInfoList.Count; i++) {
			ret += CommonMissionClearInfoList[i].MissionPoint;
		}

		return ret;
	}

	/// <summary>
	/// ミッションに設定されたキャラクターポイントの合計を取得します
	/// </summary>
	public int GetTotalCharacterMissionClearPoint()
	{
		var ret = 0;
		for (int i = 0; i < CharacterMissionClearInfoList.Count; i++) {
			ret += CharacterMissionClearInfoList[i].MissionPoint;
		}

		return ret;
	}
	
	/// <summary>
	/// クラスやフォーマットで得られるボーナスポイントを取得します
	/// </summary>
	public int GetTotalBonusPoint()
	{
		// AddPoint, WinBonusPoint and mission points are not included. A class bonus of 30 and a
		// format bonus of 20 give 50.
		return ClassBonusPoint + FormatBonusPoint;
	}
}
