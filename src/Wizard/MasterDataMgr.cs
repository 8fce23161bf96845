using System;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The master tables the client keeps after login (Data.Master): card set names, the
	/// categories and series, keyword tables, AI settings, puzzles and the master texts. Each
	/// table is read from Resources/Master (tab separated, a header line, '#' lines skipped); a
	/// table without a file stays empty until its loader fills it.
	/// </summary>
	public partial class MasterDataMgr
	{
		public const string MASTER_PATH = "Master/";
		public const string AI_PATH = "ai/";

		public bool isMasterDataLoaded { get; private set; }

		public CardSetNameMgr CardSetNameMgr { get; private set; } = new CardSetNameMgr();

		public Dictionary<int, EmblemCategory> EmblemCategoryIdDic { get; private set; } = new Dictionary<int, EmblemCategory>();
		public Dictionary<int, DegreeCategory> DegreeCategoryIdDic { get; private set; } = new Dictionary<int, DegreeCategory>();
		public Dictionary<int, SleeveCategory> SleeveCategoryIdDic { get; private set; } = new Dictionary<int, SleeveCategory>();
		public Dictionary<int, SleeveSeries> SleeveSeriesIdDic { get; private set; } = new Dictionary<int, SleeveSeries>();
		public Dictionary<int, BuildDeckSeries> BuildDeckSeriesIdDic { get; private set; } = new Dictionary<int, BuildDeckSeries>();
		public List<ClassCharacterMasterData> ClassCharacterList { get; private set; } = new List<ClassCharacterMasterData>();

		//! キーワード → 説明文.
		public Dictionary<string, string> BattleKeyWordDic { get; private set; } = new Dictionary<string, string>();
		//! 表記ゆれ → キーワード.
		public Dictionary<string, string> BattleKeywordReplaceDic { get; private set; } = new Dictionary<string, string>();
		//! 通常カード ID → 関連カード ID の並び.
		public Dictionary<int, List<int>> RelationCardSortDic { get; private set; } = new Dictionary<int, List<int>>();
		public List<string> CardDetailVoiceIgnoreList { get; private set; } = new List<string>();

		public List<Item> ItemList { get; private set; } = new List<Item>();

		//! The computer opponents of the story and of the quests: deck, style, emotes and logic level by AI id.
		public StoryAISettingDataSet StoryAISettingList { get; private set; } = new StoryAISettingDataSet();
		public StoryAISettingDataSet QuestAISettingList { get; private set; } = new StoryAISettingDataSet();

		//! The screens gifts lead to, by reward.
		public List<GiftTransition> GiftTransitionList { get; private set; } = new List<GiftTransition>();

		//! The countries a profile may show, in master order (country id, text id).
		public List<Country> CountryList { get; private set; } = new List<Country>();

		public List<PuzzleQuestData> PuzzleQuestDataList { get; private set; } = new List<PuzzleQuestData>();

		public AIDeckFileNameList AIDeckFileNameList { get; private set; } = new AIDeckFileNameList(new List<string[]>());

		// Master texts by text id, one table per kind.
		private Dictionary<string, string> _storySectionTitleTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _masterRankingSeasonTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _sleeveSeriesTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _sleeveProductTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _sleeveCategoryTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _itemTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _emblemCategoryTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _degreeCategoryTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _degreeAchievementTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _buildDeckSeriesTextDic = new Dictionary<string, string>();
		private Dictionary<string, string> _arenaTextDic = new Dictionary<string, string>();

		// AI files already read (deck, style and emote csv), by resource path.
		private readonly Dictionary<string, string> _aiCsvDic = new Dictionary<string, string>();

		/// <summary>
		/// Reads every master table again (texts first: the category and series rows resolve
		/// their names while being built), then the AI files the battle being resumed needs.
		/// </summary>
		public void Refresh(AICsvLoadingInfo addAiCsvLoadingInfo = null)
		{
			isMasterDataLoaded = false;

			_storySectionTitleTextDic = LoadText("text_story_section_title");
			_masterRankingSeasonTextDic = LoadText("text_master_ranking_season");
			_sleeveSeriesTextDic = LoadText("text_sleeve_series");
			_sleeveProductTextDic = LoadText("text_sleeve_product");
			_sleeveCategoryTextDic = LoadText("text_sleeve_category");
			_itemTextDic = LoadText("text_item");
			_emblemCategoryTextDic = LoadText("text_emblem_category");
			_degreeCategoryTextDic = LoadText("text_degree_category");
			_degreeAchievementTextDic = LoadText("text_degree_achievement");
			_buildDeckSeriesTextDic = LoadText("text_build_deck_series");
			_arenaTextDic = LoadText("text_arena");

			CardSetNameMgr = new CardSetNameMgr();
			foreach (string[] row in LoadRows("card_set_name"))
			{
				CardSetNameMgr.Add(new CardSetName(int.Parse(row[0]), row[1], row.Length > 2 ? row[2] : row[1]));
			}

			EmblemCategoryIdDic = ToIdDic(LoadRows("emblem_category"), row => new EmblemCategory(row), x => x.Id);
			DegreeCategoryIdDic = ToIdDic(LoadRows("degree_category"), row => new DegreeCategory(row), x => x.Id);
			SleeveCategoryIdDic = ToIdDic(LoadRows("sleeve_category"), row => new SleeveCategory(row), x => x.Id);
			SleeveSeriesIdDic = ToIdDic(LoadRows("sleeve_series"), row => new SleeveSeries(row), x => x.Id);
			BuildDeckSeriesIdDic = ToIdDic(LoadRows("build_deck_series"), row => new BuildDeckSeries(row), x => x.Id);

			BattleKeyWordDic = LoadText("battle_keyword");
			BattleKeywordReplaceDic = LoadText("battle_keyword_replace");
			RelationCardSortDic = new Dictionary<int, List<int>>();
			foreach (string[] row in LoadRows("relation_card_sort"))
			{
				var ids = new List<int>();
				foreach (string id in row[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					ids.Add(int.Parse(id));
				}
				RelationCardSortDic[int.Parse(row[0])] = ids;
			}
			CardDetailVoiceIgnoreList = new List<string>();
			foreach (string[] row in LoadRows("card_detail_voice_ignore"))
			{
				CardDetailVoiceIgnoreList.Add(row[0]);
			}

			TextAsset puzzle = Resources.Load<TextAsset>(MASTER_PATH + "puzzle_quest_master");
			PuzzleQuestDataList = puzzle != null && !string.IsNullOrEmpty(puzzle.text) ? PuzzleQuestData.ParseMaster(puzzle.text) : new List<PuzzleQuestData>();

			AIDeckFileNameList = new AIDeckFileNameList(LoadRows("ai_deck_file_name"));

			StoryAISettingList = LoadAISettings("story_ai_setting");
			QuestAISettingList = LoadAISettings("quest_ai_setting");

			GiftTransitionList = new List<GiftTransition>();
			foreach (string[] row in LoadRows("gift_transition"))
			{
				GiftTransitionList.Add(new GiftTransition(row));
			}

			CountryList = new List<Country>();
			Dictionary<string, string> countryTexts = LoadText("text_country");
			foreach (string[] row in LoadRows("country"))
			{
				if (row.Length > 1 && countryTexts.ContainsKey(row[1]))
				{
					CountryList.Add(new Country(row, countryTexts));
				}
			}

			ItemList = new List<Item>();
			foreach (string[] row in LoadRows("item"))
			{
				Item item = new Item(row);
				ItemList.Add(item);
				// Rewards and the ticket count name an item by its goods name.
				UserGoods.RegisterName(UserGoods.Type.Item, item.UserGoodsId, item.name);
			}

			_aiCsvDic.Clear();
			if (addAiCsvLoadingInfo != null)
			{
				LoadAICsv(addAiCsvLoadingInfo, null);
			}

			isMasterDataLoaded = true;
		}

		/// <summary>
		/// Reads the AI deck file of one enemy (looked up by deck id) unless it was read before,
		/// then calls onLoaded.
		/// </summary>
		public void LoadAICsv(AICsvLoadingInfo info, Action onLoaded)
		{
			// A negative id is no AI deck (a practice opponent plays its class's shipped deck): nothing to read.
			string path = info.DeckId < 0 ? null : AI_PATH + AIDeckFileNameList.GetFileName(info.DeckId);
			if (path != null && !_aiCsvDic.ContainsKey(path))
			{
				TextAsset asset = Resources.Load<TextAsset>(path);
				_aiCsvDic[path] = asset != null ? asset.text : string.Empty;
			}
			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		/// <summary>
		/// The card ids of an AI deck file read by LoadAICsv: every number of the file that names
		/// a card of the card master, in file order; empty when the file was not read or has none.
		/// </summary>
		public List<int> GetAIDeckCardIds(int deckId)
		{
			List<int> ids = new List<int>();
			string text;
			// A negative id is no AI deck (the opponent plays its class's shipped deck).
			if (deckId < 0 || !_aiCsvDic.TryGetValue(AI_PATH + AIDeckFileNameList.GetFileName(deckId), out text) || string.IsNullOrEmpty(text))
			{
				return ids;
			}
			CardMaster master = CardMaster.GetInstance();
			foreach (string token in text.Split(new[] { ',', '\t', '\n', '\r', ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int id;
				if (int.TryParse(token, out id) && master.CardExists(id))
				{
					ids.Add(id);
				}
			}
			return ids;
		}

		private static StoryAISettingDataSet LoadAISettings(string name)
		{
			StoryAISettingDataSet set = new StoryAISettingDataSet();
			foreach (string[] row in LoadRows(name))
			{
				set.AddData(new StoryAISettingData(row));
			}
			return set;
		}

		public void LoadAICsvList(List<AICsvLoadingInfo> infos, Action onLoaded)
		{
			foreach (AICsvLoadingInfo info in infos)
			{
				LoadAICsv(info, null);
			}
			if (onLoaded != null)
			{
				onLoaded();
			}
		}

		public string GetStorySectionTitleText(string key) { return GetText(_storySectionTitleTextDic, key); }
		public string GetMasterRankingSeasonText(int periodNum) { return GetText(_masterRankingSeasonTextDic, periodNum.ToString()); }
		public string GetSleeveSeriesText(string id) { return GetText(_sleeveSeriesTextDic, id); }
		public string GetSleeveProductText(string id) { return GetText(_sleeveProductTextDic, id); }
		public string GetSleeveCategoryText(string id) { return GetText(_sleeveCategoryTextDic, id); }
		public string GetItemText(string id) { return GetText(_itemTextDic, id); }
		public string GetEmblemCategoryText(string id) { return GetText(_emblemCategoryTextDic, id); }
		public string GetDegreeCategoryText(string id) { return GetText(_degreeCategoryTextDic, id); }
		public string GetDegreeAchievementText(string id) { return GetText(_degreeAchievementTextDic, id); }
		public string GetBuildDeckSeriesText(string id) { return GetText(_buildDeckSeriesTextDic, id); }
		public string GetArenaText(string id) { return GetText(_arenaTextDic, id); }

		//! 未登録の ID はそのまま表示する.
		private static string GetText(Dictionary<string, string> dic, string id)
		{
			string text;
			return id != null && dic.TryGetValue(id, out text) ? text : id;
		}

		private static Dictionary<int, T> ToIdDic<T>(List<string[]> rows, Func<string[], T> create, Func<T, int> getId)
		{
			var dic = new Dictionary<int, T>();
			foreach (string[] row in rows)
			{
				T value = create(row);
				dic[getId(value)] = value;
			}
			return dic;
		}

		//! 2 列 (ID, 文字列) のマスター.
		private static Dictionary<string, string> LoadText(string name)
		{
			var dic = new Dictionary<string, string>();
			foreach (string[] row in LoadRows(name))
			{
				dic[row[0]] = row.Length > 1 ? row[1].Replace("\\n", "\n") : string.Empty;
			}
			return dic;
		}

		private static List<string[]> LoadRows(string name)
		{
			var rows = new List<string[]>();
			TextAsset asset = Resources.Load<TextAsset>(MASTER_PATH + name);
			if (asset == null || string.IsNullOrEmpty(asset.text))
			{
				return rows;
			}
			bool header = true;
			foreach (string raw in asset.text.Replace("\r", "").Split('\n'))
			{
				if (string.IsNullOrWhiteSpace(raw) || raw.StartsWith("#"))
				{
					continue;
				}
				if (header)
				{
					header = false;
					continue;
				}
				string[] cols = raw.Split('\t');
				for (int i = 0; i < cols.Length; i++)
				{
					cols[i] = cols[i].Trim();
				}
				rows.Add(cols);
			}
			return rows;
		}
	}
}
