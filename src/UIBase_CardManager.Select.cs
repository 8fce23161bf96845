using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// The card manager's part that picks a format's cards by a filter.
/// </summary>
public partial class UIBase_CardManager
{
	/// <summary>
	/// The ids of the format's cards (or of sourceIds) that meet every condition of the filter,
	/// sorted. Tokens never show; in craft lists Craftable drops basic cards too.
	/// </summary>
	public IEnumerable<int> SelectAllCardIDInConditionMask(FilterParameter filter, IFormatBehavior formatBehavior, IEnumerable<int> sourceIds, bool isIncludingSpotCard, bool isCraft)
	{
		CardMaster master = CardMaster.GetInstance(formatBehavior.CardMasterId);
		DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
		List<int> favorites = dataMgr.FavoriteCardList;
		string[] words = (filter.Word ?? string.Empty).Split(new char[] { ' ', '\u3000' }, StringSplitOptions.RemoveEmptyEntries);
		List<int> result = new List<int>();
		foreach (int id in sourceIds ?? formatBehavior.SortedDeckUsableCardList)
		{
			CardParameter param = master.GetCardParameterFromId(id);
			if (param == null || param.IsTokenCard)
			{
				continue;
			}
			if (isCraft && filter.Craftable == 1 && param.IsNotCraftDestruct)
			{
				continue;
			}
			if (filter.Own == 1 && formatBehavior.GetPossessionCardNum(id, isIncludingSpotCard) <= 0)
			{
				continue;
			}
			if ((filter.Clans.Count > 0 && !filter.Clans.Contains(param.Clan)) || (filter.Costs.Count > 0 && !filter.Costs.Contains(Math.Min(param.Cost, FilterParameter.COST_MAX))))
			{
				continue;
			}
			if (!filter.KeyWords.All(keyWord => Contains(param.SkillDescription, keyWord) || Contains(param.EvoSkillDescription, keyWord)))
			{
				continue;
			}
			FilterParameter.FavoriteBit favorite = favorites.Contains(id) ? FilterParameter.FavoriteBit.ON : FilterParameter.FavoriteBit.OFF;
			if (!filter.IsFavoriteState(favorite))
			{
				continue;
			}
			if (!words.All(word => Contains(param.CardName, word) || Contains(param.TribeName, word) || Contains(param.SkillDescription, word) || Contains(param.EvoSkillDescription, word)))
			{
				continue;
			}
			result.Add(id);
		}
		return SortIDList(result, formatBehavior.CardMasterId);
	}

	private static bool Contains(string text, string word)
	{
		return text != null && text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
	}
}
