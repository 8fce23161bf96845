/*
 * Holds the rules chosen for a room (battle parameter, friend and guild watch flags, decide and
 * cancel callbacks) and turns a BattleParameter or rule into localized text through
 * Data.SystemText. GetTopBarString first resolves two-pick battle types by TwoPickFormat, then by
 * the tournament flag, the special two-pick rule list and the match rule. Any two-pick combination
 * it does not match falls through to the deck-format table. A combination that matches nothing
 * logs an error and returns an empty string. GetBattleTypeString and GetWinTypeString are simpler
 * one-level lookups on the battle type and on the rule.
 */
using System;
using UnityEngine;
using Wizard.Battle;
using Wizard.RoomMatch;

namespace Wizard.RoomMatch
{
public class RoomRuleSetting
{
	/// <summary>
	/// Invoked by whoever owns this setting; CopyFrom copies the delegate reference, so a copy
	/// calls the same handlers as its source.
	/// </summary>
	public Action OnDecide;

	public Action OnCancel;

	public bool EnableFriendWatch { get; set; }

	public bool EnableGuildWatch { get; set; }

	/// <summary>
	/// Starts as an open room with Format.Max, no two-pick format, Bo1 and no open deck. Format.Max
	/// has no case in GetTopBarString, so a title lookup needs DeckFormat set to a listed format
	/// first.
	/// </summary>
	public BattleParameter BattleParameterInstance { get; set; } = new BattleParameter(NetworkDefine.ServerBattleType.OpenRoom, Format.Max, TwoPickFormat.None, RoomConnectController.BattleRule.Bo1, isOpenDeckRoom: false);


	/// <summary>
	/// Checks only BattleType; TwoPickFormat is not consulted, so a RoomTwoPick parameter counts as
	/// two-pick even with TwoPickFormat.None.
	/// </summary>
	public bool Is2Pick => BattleParameterInstance.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick;

	public RoomRuleSetting()
	{
		// EnableGuildWatch is not set here and keeps the bool default, false.
		EnableFriendWatch = false;
	}

	/// <summary>
	/// Rebuilds the battle parameter from src's five fields instead of sharing src's object, so
	/// changes to this instance's new parameter object do not reach src. A null src throws before
	/// anything is copied.
	/// </summary>
	public void CopyFrom(RoomRuleSetting src)
	{
		BattleParameterInstance = new BattleParameter(src.BattleParameterInstance.BattleType, src.BattleParameterInstance.DeckFormat, src.BattleParameterInstance.TwoPickFormat, src.BattleParameterInstance.Rule, src.BattleParameterInstance.IsOpenDeckRoom);
		EnableFriendWatch = src.EnableFriendWatch;
		EnableGuildWatch = src.EnableGuildWatch;
		OnDecide = src.OnDecide;
		OnCancel = src.OnCancel;
	}

	public static string GetTopBarString(BattleParameter battleParameter, bool isTournament)
	{
		SystemText systemText = Data.SystemText;
		// Two-pick rooms try the format-specific titles first; a break out of this block continues
		// into the deck-format switch below instead of returning.
		if (battleParameter.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick)
		{
			switch (battleParameter.TwoPickFormat)
			{
			case TwoPickFormat.Cube:
				// The tournament check comes before the special-rule list, so a tournament Cube
				// room gets its tournament title even when Cube is in that list.
				if (isTournament)
				{
					return systemText.Get("RoomBattle_0149");
				}
				// When the server-provided special list contains Cube, one title is used for every
				// rule.
				if (Data.MyPageNotifications.data.RoomRule.SpecialTwoPickRuleFormatList.Contains(TwoPickFormat.Cube))
				{
					return systemText.Get("RoomBattle_0112");
				}
				// Only Bo1, Bo3 and Bo5 are handled; for example RoomTwoPick, Cube, Bo3Ban, not a
				// tournament and not in the special list breaks out and is looked up by DeckFormat
				// instead.
				switch (battleParameter.Rule)
				{
				case RoomConnectController.BattleRule.Bo1:
					return systemText.Get("RoomBattle_0212");
				case RoomConnectController.BattleRule.Bo3:
					return systemText.Get("RoomBattle_0213");
				case RoomConnectController.BattleRule.Bo5:
					return systemText.Get("RoomBattle_0214");
				}
				break;
			case TwoPickFormat.Chaos:
				if (isTournament)
				{
					return systemText.Get("Chaos_ConventionRoomTitle");
				}
				if (Data.MyPageNotifications.data.RoomRule.SpecialTwoPickRuleFormatList.Contains(TwoPickFormat.Chaos))
				{
					return systemText.Get("Chaos_RoomTitle");
				}
				switch (battleParameter.Rule)
				{
				case RoomConnectController.BattleRule.Bo1:
					return systemText.Get("RoomBattle_0209");
				case RoomConnectController.BattleRule.Bo3:
					return systemText.Get("RoomBattle_0210");
				case RoomConnectController.BattleRule.Bo5:
					return systemText.Get("RoomBattle_0211");
				}
				break;
			case TwoPickFormat.Backdraft:
				if (isTournament)
				{
					return systemText.Get("RoomBattle_0147");
				}
				return systemText.Get("RoomBattle_0081");
			// Both backdraft variants ignore the tournament flag and the rule.
			case TwoPickFormat.BackdraftCube:
				return systemText.Get("RoomBattle_0216");
			case TwoPickFormat.BackdraftChaos:
				return systemText.Get("RoomBattle_0215");
			// Normal two-pick picks the tournament key or the regular key per rule; ban rules are
			// not listed here and fall through.
			case TwoPickFormat.Normal:
				switch (battleParameter.Rule)
				{
				case RoomConnectController.BattleRule.Bo1:
					return systemText.Get(isTournament ? "RoomBattle_0144" : "RoomBattle_0054");
				case RoomConnectController.BattleRule.Bo3:
					return systemText.Get(isTournament ? "RoomBattle_0145" : "RoomBattle_0131");
				case RoomConnectController.BattleRule.Bo5:
					return systemText.Get(isTournament ? "RoomBattle_0146" : "RoomBattle_0132");
				}
				break;
			}
		}
		// Reached by every non-two-pick room and by two-pick combinations left unmatched above.
		switch (battleParameter.DeckFormat)
		{
		case Format.Rotation:
			switch (battleParameter.Rule)
			{
			case RoomConnectController.BattleRule.Bo1:
				return systemText.Get(isTournament ? "RoomBattle_0135" : "RoomBattle_0108");
			case RoomConnectController.BattleRule.Bo3:
				return systemText.Get(isTournament ? "RoomBattle_0136" : "RoomBattle_0082");
			case RoomConnectController.BattleRule.Bo5:
				return systemText.Get(isTournament ? "RoomBattle_0137" : "RoomBattle_0083");
			case RoomConnectController.BattleRule.Bo3Ban:
				return systemText.Get(isTournament ? "RoomBattle_0158" : "RoomBattle_0152");
			case RoomConnectController.BattleRule.Bo5Ban:
				return systemText.Get(isTournament ? "RoomBattle_0159" : "RoomBattle_0153");
			}
			break;
		case Format.Unlimited:
			switch (battleParameter.Rule)
			{
			case RoomConnectController.BattleRule.Bo1:
				return systemText.Get(isTournament ? "RoomBattle_0138" : "RoomBattle_0109");
			case RoomConnectController.BattleRule.Bo3:
				return systemText.Get(isTournament ? "RoomBattle_0139" : "RoomBattle_0110");
			case RoomConnectController.BattleRule.Bo5:
				return systemText.Get(isTournament ? "RoomBattle_0140" : "RoomBattle_0111");
			case RoomConnectController.BattleRule.Bo3Ban:
				return systemText.Get(isTournament ? "RoomBattle_0160" : "RoomBattle_0154");
			case RoomConnectController.BattleRule.Bo5Ban:
				return systemText.Get(isTournament ? "RoomBattle_0161" : "RoomBattle_0155");
			}
			break;
		// Hof ignores the rule, and Windfall ignores both the rule and the tournament flag.
		case Format.Hof:
			return systemText.Get(isTournament ? "RoomBattle_0148" : "RoomBattle_0124");
		case Format.Windfall:
			return systemText.Get("RoomBattle_0169");
		case Format.Avatar:
			return systemText.Get(isTournament ? "RoomBattle_0207" : "RoomBattle_0206");
		case Format.PreRotation:
			switch (battleParameter.Rule)
			{
			case RoomConnectController.BattleRule.Bo1:
				return systemText.Get(isTournament ? "RoomBattle_0141" : "RoomBattle_0125");
			case RoomConnectController.BattleRule.Bo3:
				return systemText.Get(isTournament ? "RoomBattle_0142" : "RoomBattle_0126");
			case RoomConnectController.BattleRule.Bo5:
				return systemText.Get(isTournament ? "RoomBattle_0143" : "RoomBattle_0127");
			case RoomConnectController.BattleRule.Bo3Ban:
				return systemText.Get(isTournament ? "RoomBattle_0162" : "RoomBattle_0156");
			case RoomConnectController.BattleRule.Bo5Ban:
				return systemText.Get(isTournament ? "RoomBattle_0163" : "RoomBattle_0157");
			}
			break;
		case Format.Crossover:
			switch (battleParameter.Rule)
			{
			case RoomConnectController.BattleRule.Bo1:
				return systemText.Get(isTournament ? "RoomBattle_0180" : "RoomBattle_0175");
			case RoomConnectController.BattleRule.Bo3:
				return systemText.Get(isTournament ? "RoomBattle_0181" : "RoomBattle_0176");
			case RoomConnectController.BattleRule.Bo5:
				return systemText.Get(isTournament ? "RoomBattle_0182" : "RoomBattle_0177");
			case RoomConnectController.BattleRule.Bo3Ban:
				return systemText.Get(isTournament ? "RoomBattle_0183" : "RoomBattle_0178");
			case RoomConnectController.BattleRule.Bo5Ban:
				return systemText.Get(isTournament ? "RoomBattle_0184" : "RoomBattle_0179");
			}
			break;
		case Format.MyRotation:
			switch (battleParameter.Rule)
			{
			case RoomConnectController.BattleRule.Bo1:
				return systemText.Get(isTournament ? "RoomBattle_0200" : "RoomBattle_0195");
			case RoomConnectController.BattleRule.Bo3:
				return systemText.Get(isTournament ? "RoomBattle_0201" : "RoomBattle_0196");
			case RoomConnectController.BattleRule.Bo5:
				return systemText.Get(isTournament ? "RoomBattle_0202" : "RoomBattle_0197");
			case RoomConnectController.BattleRule.Bo3Ban:
				return systemText.Get(isTournament ? "RoomBattle_0203" : "RoomBattle_0198");
			case RoomConnectController.BattleRule.Bo5Ban:
				return systemText.Get(isTournament ? "RoomBattle_0204" : "RoomBattle_0199");
			}
			break;
		}
		// Logs all four fields so the unmatched combination can be identified, then returns an
		// empty string rather than null.
		Debug.LogError($"unknown BattleParameter\n  BattleType : {battleParameter.BattleType}\n  DeckParameter : {battleParameter.DeckFormat}\n  Rule : {battleParameter.Rule}\n  TwoPickFormat : {battleParameter.TwoPickFormat}");
		return "";
	}

	/// <summary>
	/// For two-pick rooms each backdraft, Cube and Chaos format has its own key, and Normal or any
	/// other format falls back to one shared two-pick key. Every other battle type returns the same
	/// key whatever its deck format.
	/// </summary>
	public static string GetBattleTypeString(BattleParameter battleParameter)
	{
		SystemText systemText = Data.SystemText;
		if (battleParameter.BattleType == NetworkDefine.ServerBattleType.RoomTwoPick)
		{
			if (battleParameter.TwoPickFormat == TwoPickFormat.Backdraft)
			{
				return systemText.Get("RoomBattle_0080");
			}
			if (battleParameter.TwoPickFormat == TwoPickFormat.BackdraftCube)
			{
				return systemText.Get("RoomBattle_0218");
			}
			if (battleParameter.TwoPickFormat == TwoPickFormat.BackdraftChaos)
			{
				return systemText.Get("RoomBattle_0217");
			}
			if (battleParameter.TwoPickFormat == TwoPickFormat.Cube)
			{
				return systemText.Get("RoomBattle_0113");
			}
			if (battleParameter.TwoPickFormat == TwoPickFormat.Chaos)
			{
				return systemText.Get("Chaos_FormatName");
			}
			return systemText.Get("RoomBattle_0093");
		}
		return systemText.Get("Battle_0463");
	}

	/// <summary>
	/// Maps each of the five rules to its own key; any other value logs an error and returns an
	/// empty string.
	/// </summary>
	public static string GetWinTypeString(RoomConnectController.BattleRule rule)
	{
		SystemText systemText = Data.SystemText;
		switch (rule)
		{
		case RoomConnectController.BattleRule.Bo1:
			return systemText.Get("RoomBattle_0079");
		case RoomConnectController.BattleRule.Bo3:
			return systemText.Get("RoomBattle_0077");
		case RoomConnectController.BattleRule.Bo5:
			return systemText.Get("RoomBattle_0078");
		case RoomConnectController.BattleRule.Bo3Ban:
			return systemText.Get("RoomBattle_0150");
		case RoomConnectController.BattleRule.Bo5Ban:
			return systemText.Get("RoomBattle_0151");
		default:
			Debug.LogError("未知のルール：" + rule);
			return "";
		}
	}
}
}
