using System.Collections.Generic;
using System.Linq;

namespace Wizard
{
	/// <summary>
	/// The card filter keywords (category, keyword key) in their categories' order.
	/// </summary>
	public class CardFilterKeyWord
	{
		private readonly List<KeyValuePair<string, string>> _rows;

		public CardFilterKeyWord(IEnumerable<string[]> rows)
		{
			_rows = rows.Where(r => r.Length > 1).Select(r => new KeyValuePair<string, string>(r[0], r[1])).ToList();
		}

		/// <summary>The categories' text keys, in order.</summary>
		public List<string> CategoryList { get { return _rows.Select(r => r.Key).Distinct().ToList(); } }

		/// <summary>The keyword keys of a category.</summary>
		public List<string> GetCategory(string categoryName)
		{
			return _rows.Where(r => r.Key == categoryName).Select(r => r.Value).ToList();
		}
	}

	/// <summary>
	/// The masters the battle screen and the card filter read, loaded when first asked for:
	/// the rank match AI settings, the card filter keywords and the keywords' titles.
	/// </summary>
	public partial class MasterDataMgr
	{
		private RankMatchAISettingDataSet _rankMatchAISettingList;
		private CardFilterKeyWord _cardFilterKeyWord;
		private Dictionary<string, string> _battleKeyWordTitleDic;

		public RankMatchAISettingDataSet RankMatchAISettingList
		{
			get
			{
				if (_rankMatchAISettingList == null)
				{
					_rankMatchAISettingList = new RankMatchAISettingDataSet();
					foreach (string[] row in LoadRows("rank_match_ai_setting"))
					{
						_rankMatchAISettingList.AddData(new RankMatchAISettingData(row));
					}
				}
				return _rankMatchAISettingList;
			}
		}

		public CardFilterKeyWord CardFilterKeyWord
		{
			get { return _cardFilterKeyWord ?? (_cardFilterKeyWord = new CardFilterKeyWord(LoadRows("card_filter_keyword"))); }
		}

		/// <summary>A keyword key's title, as the keyword filter shows it.</summary>
		public Dictionary<string, string> BattleKeyWordTitleDic
		{
			get { return _battleKeyWordTitleDic ?? (_battleKeyWordTitleDic = LoadText("battle_keyword_title")); }
		}
	}
}
