/*
 * Fetches practice decks for all formats. The constructor already sets the request, so no
 * SetParameter call is needed. Parse records maintenance card ids, builds the deck group list and
 * also stores it as the data manager's current deck list.
 */
using LitJson;
using System;

namespace Wizard
{
	public class PracticeDeckInfoTask : BaseTask
	{
		public class PracticeDeckInfoTaskParam : BaseParam
		{
			public int deck_format;
		}

		public DeckGroupListData DeckGroupListData
		{
			get;
			private set;
		}

		public PracticeDeckInfoTask()
		{
			type = ApiType.Type.PracticeDeckInfo;
			PracticeDeckInfoTaskParam practiceDeckInfoTaskParam = new PracticeDeckInfoTaskParam();
			practiceDeckInfoTaskParam.deck_format = Data.FormatConvertApi(Format.All);
			Params = practiceDeckInfoTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			JsonData data = ResponseData["data"];
			GameMgr.GetIns().GetDataMgr().SetMaintenanceCardIds(ResponseData["data"]["maintenance_card_list"]);
			DeckGroupListData = new DeckGroupListData(data, Format.All);
			GameMgr.GetIns().GetDataMgr().CurrentDeckListParamData = DeckGroupListData;
			return result;
		}
	}
}
