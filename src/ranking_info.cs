using System.Collections.Generic;

/// <summary>
/// ランキングを返します。
/// </summary>
public class RankingInfo : HeaderData
{
	/// <summary>
	/// No field in the detail is initialized, so ranking_list is null until the response fills it.
	/// </summary>
	public RankingInfoDetail data;
}

/// <summary>
/// info status message 以外の中身
/// </summary>
public class RankingInfoDetail
{
	/// <summary>
	/// ランキングに自分がいるかどうか
	/// </summary>
	public bool is_has_self;

	/// <summary>
	/// Selfの時は常に0を返す
	/// </summary>
	public int self_id;

	/// <summary>
	/// 開始時刻
	/// </summary>
	public string ranking_start_time;
	/// <summary>
	/// 終了時刻
	/// </summary>
	public string ranking_end_time;

	/// <summary>
	/// ランキング一覧
	/// </summary>
	public List<RankingList> ranking_list;

}
