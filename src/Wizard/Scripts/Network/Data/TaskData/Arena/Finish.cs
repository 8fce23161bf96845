namespace Wizard.Scripts.Network.Data.TaskData.Arena
{
	/// <summary>
	/// Arenaマッチの終了受信
	/// </summary>
	public class Finish : HeaderData
	{
		/// <summary>
		/// Starts non-null, so a reply that never fills data still leaves a detail object to read.
		/// </summary>
		public FinishDetail	data;	// 終了情報詳細

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Finish()
		{
			data = new FinishDetail();
		}
	}

	/// <summary>
	/// 対戦 終了情報詳細
	/// </summary>
	public partial class FinishDetail : MatchFinishBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FinishDetail()
		{
			// Arena2ではクラのみ育成なので、固定値入れる
			this.class_chara_experience = 0;
			this.class_chara_level = 0;
		}
	}
}
