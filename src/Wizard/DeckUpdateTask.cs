/*
 * Saves, edits or deletes a deck on the server and applies the response locally. One of the two
 * SetParameter methods builds the request parameters and records the deck's format. Parse later
 * passes that format, together with the response data, to the deck list update. Parse also reads
 * the achievements and the reward counts that the server returns.
 */
using Cute;
using LitJson;
using System;

namespace Wizard
{
	public class DeckUpdateTask : BaseTask
	{
		public class DeckUpdateTaskParam : BaseParam
		{
			public int deck_no;

			public int class_id;

			public int leader_skin_id;

			public bool is_random_leader_skin;

			public int[] leader_skin_id_list;

			public long sleeve_id;

			public string deck_name;

			public int is_delete;

			public int[] card_id_array;

			public int deck_format;

			public string rotation_id;
		}

		/// <summary>
		/// Adds a sub-class id to the base parameters; SetParameterWithSubClass sends this shape
		/// and leaves rotation_id unset.
		/// </summary>
		public class DeckUpdateTaskParamWithSubClass : DeckUpdateTaskParam
		{
			public int sub_class_id;
		}

		private const int IS_DECK_DELETE_OFF = 0;

		private const int IS_DECK_DELETE_ON = 1;

		/// <summary>
		/// Format given to the last SetParameter call, kept so Parse can hand it to the deck info
		/// parsing; before any SetParameter call it holds the default Format value.
		/// </summary>
		private Format _updateDeckFormat;

		public AchievedInfo AchievedInfo
		{
			get;
			private set;
		}

		public DeckUpdateTask()
		{
			type = ApiType.Type.DeckUpdate;
		}

		public void SetParameter(int deck_no, int class_id, int leader_skin_id, bool isRandomLeaderSkin, int[] leaderSkinIdList, long sleeve_id, string deck_name, bool is_delete, int[] card_id_array, Format format, string myRotationId)
		{
			DeckUpdateTaskParam deckUpdateTaskParam = new DeckUpdateTaskParam();
			deckUpdateTaskParam.deck_no = deck_no;
			deckUpdateTaskParam.class_id = class_id;
			deckUpdateTaskParam.leader_skin_id = leader_skin_id;
			deckUpdateTaskParam.is_random_leader_skin = isRandomLeaderSkin;
			deckUpdateTaskParam.leader_skin_id_list = leaderSkinIdList;
			deckUpdateTaskParam.sleeve_id = sleeve_id;
			deckUpdateTaskParam.deck_name = deck_name;
			// The API takes 1 for delete and 0 to keep the deck, not a boolean.
			deckUpdateTaskParam.is_delete = (is_delete ? 1 : 0);
			deckUpdateTaskParam.card_id_array = card_id_array;
			deckUpdateTaskParam.deck_format = Data.FormatConvertApi(format);
			deckUpdateTaskParam.rotation_id = myRotationId;
			Params = deckUpdateTaskParam;
			_updateDeckFormat = format;
		}

		public void SetParameterWithSubClass(int deckNo, int classId, int subClassId, int leaderSkinId, bool isRandomLeaderSkin, int[] leaderSkinIdList, long sleeveId, string deckName, bool isDelete, int[] cardIdArray, Format format)
		{
			DeckUpdateTaskParamWithSubClass parameter = new DeckUpdateTaskParamWithSubClass
			{
				deck_no = deckNo,
				class_id = classId,
				sub_class_id = subClassId,
				leader_skin_id = leaderSkinId,
				is_random_leader_skin = isRandomLeaderSkin,
				leader_skin_id_list = leaderSkinIdList,
				sleeve_id = sleeveId,
				deck_name = deckName,
				is_delete = (isDelete ? 1 : 0),
				card_id_array = cardIdArray,
				deck_format = Data.FormatConvertApi(format)
			};
			Params = parameter;
			_updateDeckFormat = format;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			// All three updates read from the same data object; a failed result code returns
			// above, so none of them run.
			DeckListUtility.ParseDeckInfoResponceData(ResponseData["data"], _updateDeckFormat);
			AchievedInfo = new AchievedInfo(ResponseData["data"]["achieved_info"]);
			PlayerStaticData.UpdateHaveUserGoodsNumByJsonData(ResponseData["data"]["reward_list"]);
			return result;
		}
	}
}
