using System;
using LitJson;
using Wizard;

/// <summary>
/// バトルの勝敗リザルトを返します。
/// </summary>

public class RankMatchFinish : HeaderData
{
	public RankMatchFinishDetail data;
}

public class RankMatchFinishDetail : MatchFinishBase
{

	/// <summary>
	/// マイページに遷移するときに表示するダイアログのデータが入っています
	/// </summary>
	public Wizard.MyPageHomeDialogData HomeDialogData;

	/// <summary>
	/// ユーザーのランク（RankLogicUtil.RedBeads or RankLogicUtil.GreenBeads）
	/// </summary>
	public int UserRank { get; set; }

	/// <summary>
	/// バトル後のポイント
	/// </summary>
	public int AfterBattlePoint { get; set; }

	/// <summary>
	/// バトル後の経験値
	/// </summary>
	public int AfterExp {
		// The format is checked on every read, not when the response arrives, so a format change
		// later switches which value is returned.
		get {
			if (!PlayerStaticData.IsMasterRankCurrentFormat())
			{
				return AfterBattlePoint;
			}
			else {
				return AfterMasterPoint;
			}
		}
	}
	/// <summary>
	/// バトル後のマスター経験値
	/// </summary>	
	public int AfterMasterPoint { get; set; }

	/// <summary>
	/// ポイント上乗せされる前の本来の増減ポイント
	/// </summary>
	public int BasicBattlePoint_and_SuperiorBonus { private get; set; }

	/// <summary>
	/// 経験値上乗せされる前の本来の増減ポイント
	/// </summary>
	public int BasicMasterPoint_and_SuperiorBonus { private get; set; }

	/// <summary>
	/// ポイント上乗せされる前の本来の経験ポイント
	/// </summary>
	public int BasicExp_and_SuperiorBonus {
		// The two source properties have private getters, so this property is the only way to read
		// them; it uses the same format switch as AfterExp.
		get {
			if (!PlayerStaticData.IsMasterRankCurrentFormat())  {
				return BasicBattlePoint_and_SuperiorBonus;
			} else {
				return BasicMasterPoint_and_SuperiorBonus;
			}
		}
	}

	/// <summary>
	/// 連勝中の場合の連勝数（使わないなら0を返す）
	/// </summary>
	public int SuccessiveWinNumber { get; set; }

	/// <summary>
	/// 連勝報酬ポイント（使わないなら0を返す）
	/// </summary>
	public int SuccessiveWinBonus { get; set; }

	/// <summary>
	/// スピードチャレンジの秒読みを開始する時刻
	/// </summary>
	public System.DateTime? SpeedChallengeAnnounceTime { get; set; }
}
