using LitJson;

namespace Wizard
{
	/// <summary>
	/// The do_matching request of every matched mode (rank, free, two-pick, colosseum,
	/// competition): sends the deck, whether the server starts a new matching (need_init), the
	/// retry count (log) and, when asked, the card master's hash; its answer (the matching state,
	/// how long to wait and retry, the battle and the node server to join) goes to
	/// Data.DoMatchingDetail.
	/// </summary>
	public class DoMatchingBase : BaseTask
	{
		public class DoMatchingParam : BaseParam
		{
			public int deck_no;
			public int need_init;
			public int log;
			public string card_master_hash;
		}

		public virtual void SetParameter(int deck_no, int need_init, int log, bool includeCardMasterHash = false)
		{
			DoMatchingParam param = new DoMatchingParam();
			param.deck_no = deck_no;
			param.need_init = need_init;
			param.log = log;
			param.card_master_hash = includeCardMasterHash ? CardMasterLocalFileUtility.GetCardMasterHash() : string.Empty;
			Params = param;
		}

		/// <summary>
		/// Reads data {matching_state, timeout_period, retry_period, battle_id, node_server_url}
		/// into Data.DoMatchingDetail; a node server named there is the one the battle joins. The
		/// winner reward found before is kept.
		/// </summary>
		protected void SettingDoMatchingData()
		{
			JsonData data = ResponseData[data_str];
			if (Data.DoMatchingDetail.data == null)
			{
				Data.DoMatchingDetail.data = new DoMatchingDetail();
			}
			DoMatchingDetail detail = Data.DoMatchingDetail.data;
			detail.matchingState = data.GetValueOrDefault("matching_state", 0);
			detail.timeoutPeriod = data.GetValueOrDefault("timeout_period", detail.timeoutPeriod);
			detail.retryPeriod = data.GetValueOrDefault("retry_period", detail.retryPeriod);
			detail.battleId = data.GetValueOrDefault("battle_id", string.Empty);
			detail.nodeServerUrl = data.GetValueOrDefault("node_server_url", string.Empty);
			if (!string.IsNullOrEmpty(detail.nodeServerUrl))
			{
				Cute.CustomPreference.SetNodeServerURL(detail.nodeServerUrl);
			}
		}
	}
}
