/*
 * Requests the featured decks for one card series and turns the response into three kinds of
 * results: introduction entries, parallel series lists, and an optional map from alternative
 * formats to series names. SetParameter stores the series id as the request parameter. Parse runs
 * only after the base parse succeeds, and it fills the public lists and properties. IsExistClass
 * and IsExistFormat then scan the collected entries, so they only answer meaningfully after Parse
 * has run.
 */
using Cute;
using LitJson;
using System;
using System.Collections.Generic;

namespace Wizard
{
	public class DeckIntroductionTask : BaseTask
	{
		public class IntroductionDataTaskParam : BaseParam
		{
			public int series_id;
		}

		public class IntroductionData
		{
			public DeckData Deck
			{
				get;
				private set;
			}

			public string PlayerName
			{
				get;
				private set;
			}

			public string Detail
			{
				get;
				private set;
			}

			public int TopCardId
			{
				get;
				private set;
			}

			public IntroductionData(DeckData deck, string playerName, string detail, int topCardId)
			{
				Deck = deck;
				PlayerName = playerName;
				Detail = detail;
				TopCardId = topCardId;
			}
		}

		public Dictionary<Format, string> AlternativeFormatAndSeries;

		/// <summary>
		/// Parse only ever appends to this list, so a task whose Parse runs again keeps the entries
		/// from its earlier responses alongside the new ones.
		/// </summary>
		public List<IntroductionData> _result = new List<IntroductionData>();

		public List<int> ResultDeckSeriesIdList
		{
			get;
			private set;
		}

		public List<string> ResultDeckSeriesNameList
		{
			get;
			private set;
		}

		/// <summary>
		/// Index-aligned with ResultDeckSeriesIdList and ResultDeckSeriesNameList: entry i of all
		/// three lists comes from the same series_list element.
		/// </summary>
		public List<bool> IsTimeSlipRotationList
		{
			get;
			private set;
		}

		public int DisplaySeriesId
		{
			get;
			private set;
		}

		public Format DisplayFormat
		{
			get;
			private set;
		}

		public DeckIntroductionTask()
		{
			type = ApiType.Type.DeckIntroduction;
		}

		public void SetParameter(int series_id)
		{
			IntroductionDataTaskParam introductionDataTaskParam = new IntroductionDataTaskParam();
			introductionDataTaskParam.series_id = series_id;
			Params = introductionDataTaskParam;
		}

		protected override int Parse()
		{
			int result = base.Parse();
			if (result != ReturnCodeDef.Success)
			{
				return result;
			}
			JsonData jsonData = ResponseData["data"];
			DisplaySeriesId = jsonData["series_id"].ToInt();
			DisplayFormat = Data.ParseApiFormat(jsonData["display_format"].ToInt());
			JsonData deckListJson = jsonData["display_deck_list"];
			for (int i = 0; i < deckListJson.Count; i++)
			{
				JsonData deckJson = deckListJson[i];
				// The deck starts with placeholder format and attribute values before Initialize
				// reads the deck JSON; IsExistFormat and IsExistClass later compare against the
				// deck's Format and class.
				DeckData deck = new DeckData(Format.Max, DeckAttributeType.Invalid);
				deck.Initialize(deckJson);
				string playerName = deckJson["player_name"].ToString();
				string detail = deckJson["introduction"].ToString();
				int topCardId = deckJson["thumbnail_card_id"].ToInt();
				IntroductionData introductionData = new IntroductionData(deck, playerName, detail, topCardId);
				_result.Add(introductionData);
			}
			ResultDeckSeriesIdList = new List<int>();
			ResultDeckSeriesNameList = new List<string>();
			IsTimeSlipRotationList = new List<bool>();
			JsonData seriesListJson = jsonData["series_list"];
			for (int j = 0; j < seriesListJson.Count; j++)
			{
				JsonData seriesJson = seriesListJson[j];
				int seriesId = seriesJson["series_id"].ToInt();
				string seriesName = seriesJson["series_name"].ToString();
				// is_ts_rotation arrives as an integer; only the value 1 counts as true, so 0, 2
				// or any other number gives false.
				bool isTimeSlipRotation = seriesJson["is_ts_rotation"].ToInt() == 1;
				ResultDeckSeriesIdList.Add(seriesId);
				ResultDeckSeriesNameList.Add(seriesName);
				IsTimeSlipRotationList.Add(isTimeSlipRotation);
			}
			// alternative_list is optional. When it is missing, AlternativeFormatAndSeries keeps
			// its previous value, which is null on a fresh task. When two entries map to the same
			// format, the later name overwrites the earlier one.
			if (jsonData.TryGetValue("alternative_list", out JsonData alternativeList))
			{
				AlternativeFormatAndSeries = new Dictionary<Format, string>();
				foreach (JsonData alternativeJson in alternativeList)
				{
					Format key = Data.ParseApiFormat(alternativeJson["alternative_format"].ToInt());
					AlternativeFormatAndSeries[key] = alternativeJson["alternative_series_name"].ToString();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true at the first entry whose deck has both the given class and format; returns
		/// false when nothing matches or no entries have been parsed yet.
		/// </summary>
		public bool IsExistClass(CardBasePrm.ClanType classType, Format format)
		{
			for (int i = 0; i < _result.Count; i++)
			{
				if (_result[i].Deck.GetDeckClassID() == (int)classType && _result[i].Deck.Format == format)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsExistFormat(Format format)
		{
			for (int i = 0; i < _result.Count; i++)
			{
				if (_result[i].Deck.Format == format)
				{
					return true;
				}
			}
			return false;
		}
	}
}
