/*
 * Fetches the player's own title ranking history, either for rotation and unlimited together or
 * for crossover. The results go into Data.RankingMasterMyHistories, keyed by format.
 */
namespace Wizard
{
	using System;
	using LitJson;

	/// <summary>
	/// 自分の称号ランキング履歴情報取得Task
	/// </summary>
	public class RankingMasterMyHistoriesTask : BaseTask
	{
		/// <summary>
		/// ランキングのフォーマット指定
		/// </summary>
		public enum FormatType
		{
			Default = 0, // ローテ＆アンリミ分取得
			Crossover = 1, // クロスオーバー分取得
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="formatType">ローテ＆アンリミ or クロスオーバーの指定</param>
		public RankingMasterMyHistoriesTask(FormatType formatType)
		{
			// An unknown format type is logged and falls back to the rotation and unlimited API.
			switch (formatType)
			{
				case FormatType.Default:
					this.type = ApiType.Type.RankingMasterMyHistories;
					break;
				case FormatType.Crossover:
					this.type = ApiType.Type.CrossoverRankingMasterMyHistories;
					break;
				default:
					Debug.LogError($"invalid format type : {formatType}");
					this.type = ApiType.Type.RankingMasterMyHistories;
					break;
			}
		}

		protected override int Parse()
		{
			int returnCode = base.Parse();
			var data = this.ResponseData["data"];
			if (returnCode != ReturnCode.OK || data == null)
			{
				// On failure all three format entries are cleared, whichever API was called.
				Data.RankingMasterMyHistories[Format.Rotation] = null;
				Data.RankingMasterMyHistories[Format.Unlimited] = null;
				Data.RankingMasterMyHistories[Format.Crossover] = null;
				return returnCode;
			}

			// ランキング結果読み込み
			JsonData subData = data["periods"];

			// 最初から見れるようにする
			if (subData.IsObject)
			{
				// Rotation and Unlimited both come from the "normal" block and Crossover from the
				// "crossover" block, each built from the whole data node. A format whose block is
				// absent keeps its old entry, and a non-object periods changes nothing.
				if (subData.Keys.Contains("normal"))
				{
					Data.RankingMasterMyHistories[Format.Rotation] =
						new Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories(data, Format.Rotation);
					Data.RankingMasterMyHistories[Format.Unlimited] =
						new Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories(data, Format.Unlimited);
				}

				if (subData.Keys.Contains("crossover"))
				{
					Data.RankingMasterMyHistories[Format.Crossover] =
						new Scripts.Network.Data.TaskData.Ranking.MyMasterPointHistories(data, Format.Crossover);
				}
			}

			return returnCode;
		}
	}
}
