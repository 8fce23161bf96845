/*
 * Looks up a deck by its deck code on the deck builder server and replaces the shared
 * Data.DeckDataFromDeckCode with a new object holding the class ids, rotation id and card ids.
 */
using Cute;
using LitJson;
using System;

namespace Wizard
{
	public class GetDeckDataFromCodeTask : BaseTask
	{
		public class GetDeckDataFromCodeTaskParam : BaseParam
		{
			public string deck_code;
		}

		public override string Url
		{
			get
			{
				return string.Format("{0}{1}", CustomPreference.GetDeckBuilderServerURL(), ApiType.ApiList[type]);
			}
		}

		public GetDeckDataFromCodeTask()
		{
			type = ApiType.Type.GetDeckInfoFromDeckCode;
		}

		public void SetParameter(string deck_code)
		{
			GetDeckDataFromCodeTaskParam getDeckDataFromCodeTaskParam = new GetDeckDataFromCodeTaskParam();
			getDeckDataFromCodeTaskParam.deck_code = deck_code;
			Params = getDeckDataFromCodeTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			Data.DeckDataFromDeckCode = new DeckBuilder.GetDeckDataFromCode();
			JsonData jsonData = ResponseData["data"]["deck"];
			// clan is parsed from its string form, so a plain JSON number such as 3 goes through
			// ToString to "3" and then back to 3.
			int clanId = int.Parse(jsonData["clan"].ToString());
			// When sub_clan is missing, 10 is used; IsSubClanSet then records whether the
			// resulting sub-class value is a usable class.
			int subClanId = jsonData.GetValueOrDefault("sub_clan", 10);
			Data.DeckDataFromDeckCode.ClanId = clanId;
			Data.DeckDataFromDeckCode.SubClanId = subClanId;
			Data.DeckDataFromDeckCode.IsSubClanSet = CardBasePrm.ClanTypeIsUseable((CardBasePrm.ClanType)Data.DeckDataFromDeckCode.SubClanId);
			// The typed local makes a missing rotation_id come back as a null string.
			string defaultValue = null;
			Data.DeckDataFromDeckCode.MyRotationId = jsonData.GetValueOrDefault("rotation_id", defaultValue);
			JsonData cardIdListJson = jsonData["cardID"];
			int count = cardIdListJson.Count;
			Data.DeckDataFromDeckCode.CardIds = new int[count];
			for (int i = 0; i < count; i++)
			{
				Data.DeckDataFromDeckCode.CardIds[i] = cardIdListJson[i].ToInt();
			}
			return result;
		}
	}
}
