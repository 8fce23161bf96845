using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;
using Wizard;

/// <summary>
/// Base of the card-list screens. It keeps the 2D card objects that the last card load built
/// (UIManager hands them out and the screens copy them), sorts and filters card ids, and gives
/// card labels and sleeve textures their look.
/// </summary>
public partial class UIBase_CardManager : UIBase
{
	//! 初期スリーブ (the sleeve every player owns).
	public const int DEFAULT_SLEEVE_ID = 3000011;

	/// <summary>
	/// One card object built by a card load, with the texts its labels show.
	/// </summary>
	public class CardObjData
	{
		public GameObject CardObj;
		public int ids;
		public bool isPremiere;
		public CardBasePrm.ClanType clan;
		public string Names;
		public string Cost;
		public string Atks;
		public string lifes;
		public bool EvolOk;
		public string Evo_Names;
		public string Evo_Costs;
		public string Evo_Atks;
		public string Evo_lifes;

		public CardObjData(GameObject cardObj, int cardId, CardMaster.CardMasterId cardMasterId = CardMaster.CardMasterId.Default)
		{
			CardObj = cardObj;
			ids = cardId;
			CardParameter param = CardMaster.GetInstance(cardMasterId).GetCardParameterFromId(cardId);
			if (param == null)
			{
				return;
			}
			isPremiere = param.IsFoil;
			clan = param.Clan;
			Names = param.CardName;
			Cost = param.Cost.ToString();
			Atks = param.Atk.ToString();
			lifes = param.Life.ToString();
			// Only followers evolve; the evolved side keeps name and cost.
			EvolOk = param.IsFollower;
			Evo_Names = param.CardName;
			Evo_Costs = param.Cost.ToString();
			Evo_Atks = param.EvoAtk.ToString();
			Evo_lifes = param.EvoLife.ToString();
		}
	}

	/// <summary>
	/// The conditions of a card-list filter. Two parameters compare equal when every condition
	/// matches, so a screen can reuse its last result.
	/// </summary>
	public class FilterParameter
	{
		[Flags]
		public enum FavoriteBit
		{
			NONE = 0,
			ON = 1,
			OFF = 2,
			ALL = ON | OFF,
		}

		//! 1: only cards that can be crafted and destroyed (in craft lists).
		public int Craftable;
		//! 1: only cards the player owns.
		public int Own;
		//! Words the name, tribe or skill text must contain.
		public string Word = string.Empty;
		public FavoriteBit Favorite = FavoriteBit.ALL;
		//! The last cost of the cost filter: it takes that cost and above.
		public const int COST_MAX = 8;
		//! The classes, costs and keywords a card must have one of (none: any).
		public List<CardBasePrm.ClanType> Clans = new List<CardBasePrm.ClanType>();
		public List<int> Costs = new List<int>();
		//! Keywords the skill text must all contain.
		public List<string> KeyWords = new List<string>();

		public bool IsFavoriteState(FavoriteBit bit)
		{
			return (Favorite & bit) == bit;
		}

		public override bool Equals(object obj)
		{
			FilterParameter other = obj as FilterParameter;
			return other != null && Craftable == other.Craftable && Own == other.Own
				&& (Word ?? string.Empty) == (other.Word ?? string.Empty) && Favorite == other.Favorite
				&& Clans.SequenceEqual(other.Clans) && Costs.SequenceEqual(other.Costs) && KeyWords.SequenceEqual(other.KeyWords);
		}

		public override int GetHashCode()
		{
			return (Word ?? string.Empty).GetHashCode() ^ (Craftable << 1) ^ (Own << 2) ^ ((int)Favorite << 3);
		}

		public static bool operator ==(FilterParameter a, FilterParameter b)
		{
			return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
		}

		public static bool operator !=(FilterParameter a, FilterParameter b)
		{
			return !(a == b);
		}
	}

	//! The objects of the last card load; UIManager hands this list out, its readers clear it.
	public List<CardObjData> CardList2DObjs = new List<CardObjData>();

	//! 全アセットの読込が終わったか.
	public bool isAssetAllReady = true;

	private bool _createEndFlag = true;

	private static readonly Color FOIL_GRADIENT_TOP = new Color(1f, 0.96f, 0.7f);
	private static readonly Color FOIL_GRADIENT_BOTTOM = new Color(0.86f, 0.66f, 0.24f);
	private static readonly Color FOIL_OUTLINE = new Color(0.3f, 0.18f, 0f);

	/// <summary>カードの生成が終わったか.</summary>
	public bool getCreateEndFlag()
	{
		return _createEndFlag;
	}

	/// <summary>
	/// Sorts card ids in list order: class, cost, then followers, spells and amulets, then id.
	/// Ids the card master does not know go last.
	/// </summary>
	public List<int> SortIDList(List<int> idList, CardMaster.CardMasterId cardMasterId = CardMaster.CardMasterId.Default)
	{
		CardMaster master = CardMaster.GetInstance(cardMasterId);
		return idList.OrderBy(id => master.GetCardParameterFromId(id) == null ? 1 : 0)
			.ThenBy(id => SortKey(master.GetCardParameterFromId(id), p => (int)p.Clan))
			.ThenBy(id => SortKey(master.GetCardParameterFromId(id), p => p.Cost))
			.ThenBy(id => SortKey(master.GetCardParameterFromId(id), p => p.IsFollower ? 0 : (p.IsSpell ? 1 : 2)))
			.ThenBy(id => SortKey(master.GetCardParameterFromId(id), p => p.NormalCardId))
			.ThenBy(id => id)
			.ToList();
	}

	private static int SortKey(CardParameter param, Func<CardParameter, int> key)
	{
		return param == null ? 0 : key(param);
	}

	/// <summary>Cost, attack and life labels: gold gradient on premium cards, plain white else.</summary>
	public void SetNumberLabelStyle(UILabel label, bool isPremium)
	{
		SetLabelStyle(label, isPremium, Color.black);
	}

	/// <summary>Name labels: gold gradient on premium cards, plain white else.</summary>
	public void SetNameLabelStyle(UILabel label, bool isPremium)
	{
		SetLabelStyle(label, isPremium, new Color(0.1f, 0.1f, 0.1f));
	}

	private static void SetLabelStyle(UILabel label, bool isPremium, Color normalOutline)
	{
		if (label == null)
		{
			return;
		}
		label.applyGradient = isPremium;
		label.gradientTop = isPremium ? FOIL_GRADIENT_TOP : Color.white;
		label.gradientBottom = isPremium ? FOIL_GRADIENT_BOTTOM : Color.white;
		label.color = Color.white;
		label.effectStyle = UILabel.Effect.Outline;
		label.effectColor = isPremium ? FOIL_OUTLINE : normalOutline;
	}
}
