using System;
using System.Collections.Generic;
using Cute;
using LitJson;

namespace Wizard
{
	/// <summary>
	/// リプレイ情報一覧
	/// </summary>
	public class ReplayInfo : HeaderData
	{
		/// <summary>
		/// Not initialised, so this stays null until assigned.
		/// </summary>
		public List<ReplayInfoItem> Items;
	}

	public class ReplayInfoItem
	{
		public BattleParameter BattleParameter;

		/// <summary> 対戦ID </summary>
		public long BattleId;
		/// <summary> 対戦相手の名前 </summary>
		public string OpponentName;
		/// <summary> 自分の選択したクラス </summary>
		public int ClassId;
		/// <summary> 自分の選択したスカウトクラス（目安としてニュートラルで入ります） </summary>
		public int SubClassId;
		/// <summary> 対戦相手の選択したクラス </summary>
		public int OpponentClassId;
		/// <summary> 対戦相手の選択したスカウトクラス（目安としてニュートラルで入ります） </summary>
		public int OpponentSubClassId;
		/// <summary> 自分のキャラクター </summary>
		public int CharaId;
		/// <summary> 対戦相手のキャラクター </summary>
		public int OpponentCharaId;
		/// <summary> 対戦相手の国コード
		/// NOTE: 国旗表示のため、ここでは JP などの二文字の国コードのみくる
		/// </summary>
		public string OpponentCountryCode;
		/// <summary> 対戦相手のエンブレム </summary>
		public string OpponentEmblemId;
		/// <summary> 対戦相手の称号 </summary>
		public string OpponentDegreeId;
		/// <summary> 対戦結果 </summary>
		public bool IsWin;
		/// <summary> 対戦日時 </summary>
		public DateTime BattleStartTime;
		/// <summary> フォーマット </summary>
		public Format BattleFormat { get; set; }
		/// <summary> 対戦相手のローテーションID </summary>
		public string OpponentRotationId { get; private set; }
		/// <summary> 自分のローテーションID </summary>
		public string RotationId { get; private set; }

		/// <summary>
		/// JSONから生成する
		/// </summary>
		/// <param name="data"></param>
		public ReplayInfoItem(JsonData data)
		{
			this.BattleParameter = BattleParameter.JsonToBattleParameter(data);
			this.BattleId = data["battle_id"].ToLong();
			this.OpponentName = data["opponent_name"].ToString();
			this.ClassId = data["class_id"].ToInt();
			// Missing sub-class ids fall back to 10, missing chara ids to 0 and missing rotation
			// ids to null. Every other key is read directly.
			this.SubClassId = data.GetValueOrDefault<int>("sub_class_id", 10);
			this.OpponentClassId = data["opponent_class_id"].ToInt();
			this.OpponentSubClassId = data.GetValueOrDefault<int>("opponent_sub_class_id", 10);
			this.CharaId = data.GetValueOrDefault<int>("chara_id", 0);
			this.OpponentCharaId = data.GetValueOrDefault<int>("opponent_chara_id", 0);
			this.OpponentCountryCode = data["opponent_country_code"].ToString();
			this.OpponentEmblemId = data["opponent_emblem_id"].ToString();
			this.OpponentDegreeId = data["opponent_degree_id"].ToString();
			// Compared as text, so only the string "1" counts as a win and any other value reads
			// as a loss.
			this.IsWin = data["is_win"].ToString().Equals("1");
			// Parsed with the current thread culture.
			this.BattleStartTime = DateTime.Parse(data["battle_start_time"].ToString());
			this.BattleFormat = Data.ParseApiFormat(data["deck_format"].ToInt());
			this.OpponentRotationId = data.GetValueOrDefault<string>("opponent_rotation_id", null);
			this.RotationId = data.GetValueOrDefault<string>("rotation_id", null);
		}
	}
}
