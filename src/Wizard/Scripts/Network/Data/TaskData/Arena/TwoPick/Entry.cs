/*
 * Reads the candidate IDs for a two-pick arena entry from JSON.
 */
using LitJson;

namespace Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick
{
	/// <summary>
	/// Arenaマッチのエントリー
	/// </summary>
	public class Entry : HeaderData
	{
		public int[] candidateClassIds;	// 候補者リスト

		public Entry()
		{
			// なにもしない
		}

		public Entry(JsonData data)
		{
			// Uses candidate_class_ids when it is present and falls back to candidate_chaos_ids
			// otherwise. Both end up in candidateClassIds.
			var candidateData = data.Keys.Contains("candidate_class_ids")
				? data["candidate_class_ids"]
				: data["candidate_chaos_ids"];
			// The array is sized to the JSON array, and elements are copied in order.
			this.candidateClassIds = new int[candidateData.Count];

			for (int i = 0; i < candidateData.Count; i++)
			{
				int candidate = candidateData[i].ToInt();
				this.candidateClassIds[i] = candidate;
			}
		}
	}
}
