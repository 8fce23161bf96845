using System.Linq;

namespace Wizard.Battle.UI
{
	/// <summary>
	/// The texts of the battle log rows and of the buff details: card names, counts, turns,
	/// costs and stat changes.
	/// </summary>
	public static class BattleLogUtility
	{
		private const string COUNT_MARK = "×";

		/// <summary>
		/// The name shown for a card in the log.
		/// </summary>
		public static string GetCardName(BattleCardBase card)
		{
			if (card == null || card.BaseParameter == null)
			{
				return string.Empty;
			}
			return card.BaseParameter.CardName ?? string.Empty;
		}

		/// <summary>
		/// The card name followed by "×count" when more than one came at once. BattleLogItem
		/// reads the count back from the text after the last '×'.
		/// </summary>
		public static string GetCardWithCountText(BattleCardBase card, int count)
		{
			string name = GetCardName(card);
			return count > 1 ? name + COUNT_MARK + count : name;
		}

		public static string BuildTextTurn(bool isSelfTurn, int turn)
		{
			return Wizard.SystemText.Get(isSelfTurn ? "BattleLog_TurnSelf" : "BattleLog_TurnOpponent", turn);
		}

		public static string BuildTextCost(int cost)
		{
			return Wizard.SystemText.Get("BattleLog_Cost", cost);
		}

		public static string BuildTextTimingCallSkill(BattleCardBase card)
		{
			return Wizard.SystemText.Get("BattleLog_SkillEffect", GetCardName(card));
		}

		public static string BuildTextMulliganChanged(int changedNum)
		{
			return Wizard.SystemText.Get(changedNum == 1 ? "BattleLog_MulliganChangedOne" : "BattleLog_MulliganChanged", changedNum);
		}

		public static string BuildTextPlay(BattleCardBase card)
		{
			return GetCardName(card);
		}

		public static string BuildTextEvolve()
		{
			return Wizard.SystemText.Get("BattleLog_Evolve");
		}

		public static string BuildTextFusion()
		{
			return Wizard.SystemText.Get("BattleLog_Fusion");
		}

		public static string BuildTextGeton()
		{
			return Wizard.SystemText.Get("BattleLog_Geton");
		}

		public static string BuildTextGetoff()
		{
			return Wizard.SystemText.Get("BattleLog_Getoff");
		}

		/// <summary>
		/// "+2/-1": the signed attack and defense changes. isMinusZero* writes a 0 as "-0" (a
		/// stat brought down by nothing, e.g. a minimum already reached).
		/// </summary>
		public static string BuildTextBuffAdd(int addAttack, int addLife, bool isMinusZeroAttack, bool isMinusZeroLife)
		{
			string atk = string.Empty;
			string life = string.Empty;
			GetBuffValueStringFormatted(addAttack, addLife, ref atk, ref life, isMinusZeroAttack, isMinusZeroLife);
			return atk + "/" + life;
		}

		public static string BuildTextBuffMultiply(int multiplyAttack, int multiplyLife)
		{
			return COUNT_MARK + multiplyAttack + "/" + COUNT_MARK + multiplyLife;
		}

		public static string BuildTextRandomArray(int[] randomArray)
		{
			if (randomArray == null)
			{
				return string.Empty;
			}
			return string.Join(", ", randomArray.Select(v => v.ToString()).ToArray());
		}

		/// <summary>
		/// The attack and defense buffs as signed texts ("+1", "-2", "+0" or "-0").
		/// </summary>
		public static void GetBuffValueStringFormatted(int atkBuff, int lifeBuff, ref string atk, ref string life, bool isMinusZeroAttack, bool isMinusZeroLife)
		{
			atk = FormatSigned(atkBuff, isMinusZeroAttack);
			life = FormatSigned(lifeBuff, isMinusZeroLife);
		}

		private static string FormatSigned(int value, bool isMinusZero)
		{
			if (value == 0)
			{
				return isMinusZero ? "-0" : "+0";
			}
			return value > 0 ? "+" + value : value.ToString();
		}
	}
}
