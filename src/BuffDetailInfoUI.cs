/*
 * Builds the multi-line buff summary for a card detail panel, and reports whether a card has any
 * summary to show. For an ongoing battle, SetBuffDetailLabel flattens the card's buff skills
 * through GetAllBuffSkills, tests them by skill type, and appends one localized line per effect
 * through AppendBuffText. For a replay, SetBuffDetailLabelInReplay takes effect types from a
 * prepared label list instead. The static predicates, NeedBuffDetailText and its helpers, repeat
 * the same skill checks so callers can decide before any text is built. Initialize fills the
 * title, and Height depends on whatever text the buff label currently holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Wizard.Battle.UI;

public class BuffDetailInfoUI : MonoBehaviour
{
	/// <summary>
	/// Total panel height is the fixed 50-unit title plus the buff label's current height, so a
	/// label 60 high gives 110.
	/// </summary>
	public float Height
	{
		get
		{
			return TITLE_HEIGHT + this._buffLabel.height;
		}
	}
	/// <summary>
	/// Fills only the title label; the buff lines come from the two Set methods.
	/// </summary>
	public void Initialize()
	{
		this._titleLabel.text = Wizard.Data.SystemText.Get("BattleLog_0268");
	}
	/// <summary>
	/// Rebuilds the buff label from the card's current state. Non-class cards get cost, stat,
	/// keyword, attack-count, guard and EP lines, and every card, class cards included, gets shield
	/// and damage-cut lines. Each line is added only when its condition holds, so a card with no
	/// buffs ends up with an empty label.
	/// </summary>
	public void SetBuffDetailLabel(BattleCardBase cardBase)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Attach-skill buffs are expanded into the skills they attached to this card, so the type
		// checks below see the real skill types.
		List<SkillBase> allBuffSkills = BuffDetailInfoUI.GetAllBuffSkills(cardBase, (from b in cardBase.BuffInfoList
		select b.SkillFrom).ToList<SkillBase>());
		if (!cardBase.IsClass)
		{
			// The cost line shows the difference from base cost, with an explicit plus sign when
			// positive: Cost 5 and BaseCost 3 give "+2", while Cost 2 and BaseCost 3 give "-1"
			// because the negative number already carries its sign.
			if (cardBase.Cost != cardBase.BaseCost)
			{
				int costDiff = cardBase.Cost - cardBase.BaseCost;
				string changeCostValue = (costDiff <= 0) ? costDiff.ToString() : ("+" + costDiff.ToString());
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0273", new string[]
				{
					changeCostValue
				}));
			}
			// A power-change skill alone is not enough: the line appears only if the combined
			// current attack or life buff is nonzero, so buffs that cancel out show nothing.
			if (allBuffSkills.Any((SkillBase s) => s is Skill_powerup || s is Skill_power_down))
			{
				int currentAtkBuff = cardBase.GetCurrentAtkBuff();
				int currentLifeBuff = cardBase.GetCurrentLifeBuff();
				if (currentAtkBuff != 0 || currentLifeBuff != 0)
				{
					string atk = string.Empty;
					string life = string.Empty;
					BattleLogUtility.GetBuffValueStringFormatted(currentAtkBuff, currentLifeBuff, ref atk, ref life, false, false);
					this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0040", new string[]
					{
						atk,
						life
					}));
				}
			}
			// This filter recurs below. On a card not in hand every matching skill counts, but in
			// hand only skills whose OnWhenPlayStart is zero count.
			bool hasQuick = allBuffSkills.Any((SkillBase s) => s is Skill_quick && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U));
			bool hasRush = allBuffSkills.Any((SkillBase s) => s is Skill_rush && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U));
			bool hasKiller = allBuffSkills.Any((SkillBase s) => s is Skill_killer && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U));
			bool hasDrain = allBuffSkills.Any((SkillBase s) => s is Skill_drain && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U));
			// Copied buffs are checked separately. Once any copied buff needs detail, every copied
			// buff's SkillType string can turn on one of the four keyword flags, so a keyword
			// shows whether it came from a real or a copied skill. Unknown or null types change
			// nothing.
			if (BuffDetailInfoUI.ExistCopiedSkillNeedDetailText(cardBase))
			{
				IEnumerable<BuffInfo> copiedBuffs = from b in cardBase.BuffInfoList
				where b.IsCopied
				select b;
				for (int i = 0; i < copiedBuffs.Count<BuffInfo>(); i++)
				{
					SkillBaseCopy skillBaseCopy = copiedBuffs.ElementAt(i).SkillFrom as SkillBaseCopy;
					if (skillBaseCopy != null)
					{
						string skillType = skillBaseCopy.SkillType;
						if (skillType != null)
						{
							if (!(skillType == "quick"))
							{
								if (!(skillType == "rush"))
								{
									if (!(skillType == "killer"))
									{
										if (skillType == "drain")
										{
											hasDrain = true;
										}
									}
									else
									{
										hasKiller = true;
									}
								}
								else
								{
									hasRush = true;
								}
							}
							else
							{
								hasQuick = true;
							}
						}
					}
				}
			}
			// Keyword lines are appended only after the copied-skill pass, and each comes from a
			// single flag, so each keyword appears at most once.
			if (hasQuick)
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0011"));
			}
			if (hasRush)
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0012"));
			}
			if (hasKiller)
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0009"));
			}
			if (hasDrain)
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0006"));
			}
			// The number shown is the card's MaxAttackableCount, not a value taken from the skill.
			if (allBuffSkills.Any((SkillBase s) => s is Skill_attack_count && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U)))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0018", new string[]
				{
					cardBase.MaxAttackableCount.ToString()
				}));
			}
			if (allBuffSkills.Any((SkillBase s) => s is Skill_ignore_guard && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U)))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0008"));
			}
			// The EP line also appears when NeedNoConsumeEpText is true, and that check does not
			// apply the in-hand filter.
			if (allBuffSkills.Any((SkillBase s) => s is Skill_consume_ep_modifier && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U)) || BuffDetailInfoUI.NeedNoConsumeEpText(cardBase))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0201"));
			}
		}
		// The shield and damage-cut sections sit outside the class check, so class cards show them
		// too. Each shield kind adds one line no matter how many shields grant it.
		IEnumerable<Skill_shield> shieldSkills = from s in allBuffSkills
		where s is Skill_shield && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U)
		select s into s
		select (Skill_shield)s;
		if (shieldSkills.Any<Skill_shield>())
		{
			if (shieldSkills.Any((Skill_shield s) => s.IsAllDamageShield))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0274"));
			}
			if (shieldSkills.Any((Skill_shield s) => s.IsNextDamageShield))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0275"));
			}
			if (shieldSkills.Any((Skill_shield s) => s.IsSkillDamageShield))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0276"));
			}
			if (shieldSkills.Any((Skill_shield s) => s.IsSpellDamageShield))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0277"));
			}
		}
		// Turned into a list because it is enumerated many times below.
		List<Skill_damage_cut> damageCutSkills = (from s in allBuffSkills
		where s is Skill_damage_cut && (!cardBase.IsInHand || s.OnWhenPlayStart == 0U)
		select s into s
		select (Skill_damage_cut)s).ToList<Skill_damage_cut>();
		if (damageCutSkills.Any<Skill_damage_cut>())
		{
			// Cut amounts of the same kind are summed and then negated for display: two all-damage
			// cuts of 1 and 2 give -3.
			if (damageCutSkills.Any((Skill_damage_cut s) => s.IsAllDamageCut))
			{
				int allDamageCut = -damageCutSkills.Where((Skill_damage_cut s) => s.IsAllDamageCut).Sum((Skill_damage_cut s) => s.CutAmount);
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0278", new string[]
				{
					allDamageCut.ToString()
				}));
			}
			if (damageCutSkills.Any((Skill_damage_cut s) => s.IsNextDamageCut))
			{
				int nextDamageCut = -damageCutSkills.Where((Skill_damage_cut s) => s.IsNextDamageCut).Sum((Skill_damage_cut s) => s.CutAmount);
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0279", new string[]
				{
					nextDamageCut.ToString()
				}));
			}
			if (damageCutSkills.Any((Skill_damage_cut s) => s.IsSkillDamageCut))
			{
				int skillDamageCut = -damageCutSkills.Where((Skill_damage_cut s) => s.IsSkillDamageCut).Sum((Skill_damage_cut s) => s.CutAmount);
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0280", new string[]
				{
					skillDamageCut.ToString()
				}));
			}
			// Clipping produces a single line, built from the smallest cap among all candidate
			// values.
			if (damageCutSkills.Any((Skill_damage_cut s) => s.IsDamageClipping))
			{
				// A ClippingMax of int.MaxValue marks "no cap" and is left out.
				List<int> clippingValues = (from s in damageCutSkills
				where s.ClippingMax != 2147483647
				select s.ClippingMax).ToList<int>();
				// Life-floor limits join the candidates unless every damage-cut skill is hidden by
				// IsNotShowDamageCutLifeLowerLimitBuffDetail. A floor becomes the owner's life
				// minus 1, using the unit's own life or, for any other owner, the owning player's
				// class life.
				if (damageCutSkills.Any((Skill_damage_cut s) => !BuffDetailInfoUI.IsNotShowDamageCutLifeLowerLimitBuffDetail(s)))
				{
					clippingValues.AddRange(from s in damageCutSkills
					where s.LifeLowerLimit != -1
					select (!(s.SkillPrm.ownerCard is UnitBattleCard)) ? (s.SkillPrm.ownerCard.SelfBattlePlayer.Class.Life - 1) : (s.SkillPrm.ownerCard.Life - 1));
				}
				if (clippingValues.Any<int>())
				{
					// For example, a ClippingMax of 3 and a unit at 5 life with a floor give
					// candidates 3 and 4; the minimum, 3, is passed on as "4" and "3".
					int minClipping = clippingValues.Min();
					this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0281", new string[]
					{
						(minClipping + 1).ToString(),
						minClipping.ToString()
					}));
				}
			}
		}
		// Replaces the whole label text, so lines from a previous call never remain.
		this._buffLabel.text = stringBuilder.ToString();
	}
	/// <summary>
	/// Replay version: instead of inspecting skills, it checks which types appear in the given
	/// label list and reads any number from the first label of the matching type. The cost and stat
	/// lines still read the card's current values, and the same split between class and non-class
	/// cards applies.
	/// </summary>
	public void SetBuffDetailLabelInReplay(List<NetworkBattleReceiver.ReplayBuffInfoLabel> buffInfoTextTypeList, BattleCardBase card)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (!card.IsClass)
		{
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.Cost))
			{
				int costDiff = card.Cost - card.BaseCost;
				string changeCostValue = (costDiff <= 0) ? costDiff.ToString() : ("+" + costDiff.ToString());
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0273", new string[]
				{
					changeCostValue
				}));
			}
			// Unlike the SetBuffDetailLabel path, there is no nonzero check here; a StatusBuff
			// label being present is enough.
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.StatusBuff))
			{
				string atk = string.Empty;
				string life = string.Empty;
				BattleLogUtility.GetBuffValueStringFormatted(card.GetCurrentAtkBuff(), card.GetCurrentLifeBuff(), ref atk, ref life, false, false);
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0040", new string[]
				{
					atk,
					life
				}));
			}
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.Quick))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0011"));
			}
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.Rush))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0012"));
			}
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.Killer))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0009"));
			}
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.Drain))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0006"));
			}
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.AttackCount))
			{
				int maxAttackableCount = buffInfoTextTypeList.FirstOrDefault((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.AttackCount).Value;
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0018", new string[]
				{
					maxAttackableCount.ToString()
				}));
			}
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.IgnoreGuard))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0008"));
			}
			if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.ConsumeEpModifier))
			{
				this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0201"));
			}
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.AllDamageShield))
		{
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0274"));
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.NextDamageShield))
		{
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0275"));
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.SkillDamageShield))
		{
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0276"));
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.SpellDamageShield))
		{
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0277"));
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.AllDamageCut))
		{
			// Replay damage-cut values are negated just like the summed values, so a label Value
			// of 2 shows as -2.
			int allDamageCut = -buffInfoTextTypeList.FirstOrDefault((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.AllDamageCut).Value;
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0278", new string[]
			{
				allDamageCut.ToString()
			}));
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.NextDamageCut))
		{
			int nextDamageCut = -buffInfoTextTypeList.FirstOrDefault((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.NextDamageCut).Value;
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0279", new string[]
			{
				nextDamageCut.ToString()
			}));
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.SkillDamageCut))
		{
			int skillDamageCut = -buffInfoTextTypeList.FirstOrDefault((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.SkillDamageCut).Value;
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0280", new string[]
			{
				skillDamageCut.ToString()
			}));
		}
		if (buffInfoTextTypeList.Any((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.DamageClipping))
		{
			// The label Value is used directly as the cap and shown as Value+1 and Value, in the
			// same format as the clipping line in SetBuffDetailLabel.
			int clippingValue = buffInfoTextTypeList.FirstOrDefault((NetworkBattleReceiver.ReplayBuffInfoLabel b) => b.Type == NetworkBattleReceiver.ReplayBuffInfoTextType.DamageClipping).Value;
			this.AppendBuffText(stringBuilder, Wizard.Data.SystemText.Get("BattleLog_0281", new string[]
			{
				(clippingValue + 1).ToString(),
				clippingValue.ToString()
			}));
		}
		this._buffLabel.text = stringBuilder.ToString();
	}
	/// <summary>
	/// Recursively flattens attach-skill buffs. Each Skill_attach_skill is replaced by the skills
	/// it attached to this exact card, and those are expanded again in case they are attach skills
	/// themselves; all other skills pass through unchanged. For class cards, attached skills that
	/// ExistClassSkillNeedBuffDetailText accepts are dropped.
	/// </summary>
	public static List<SkillBase> GetAllBuffSkills(BattleCardBase cardBase, List<SkillBase> buffSkills)
	{
		List<SkillBase> list = new List<SkillBase>();
		foreach (SkillBase skillBase in buffSkills)
		{
			if (skillBase is Skill_attach_skill)
			{
				IEnumerable<SkillBase> attachedSkills = from b in skillBase.GetBuffInfoContainer()
				where cardBase == b._targetCard
				select b._attachSkill;
				list.AddRange(BuffDetailInfoUI.GetAllBuffSkills(cardBase, (from s in attachedSkills
				where !cardBase.IsClass || !BuffDetailInfoUI.ExistClassSkillNeedBuffDetailText(s)
				select s).ToList<SkillBase>()));
			}
			else
			{
				list.Add(skillBase);
			}
		}
		return list;
	}
	/// <summary>
	/// Puts a CRLF only between entries, so the text never starts with a line break; this relies on
	/// the builder holding nothing but buff lines.
	/// </summary>
	public void AppendBuffText(StringBuilder buffTextsStringBuilder, string buffText)
	{
		if (buffTextsStringBuilder.Length > 0)
		{
			buffTextsStringBuilder.Append("\r\n");
		}
		buffTextsStringBuilder.Append(buffText);
	}
	/// <summary>
	/// Decides whether a card has anything to show. Class cards qualify only through shield buffs
	/// or damage-cut buffs that are not hidden. Other cards qualify through any buff that passes
	/// ExistSkillNeedBuffDetailText, or through NeedNoConsumeEpText.
	/// </summary>
	public static bool NeedBuffDetailText(BattleCardBase cardBase)
	{
		if (cardBase is ClassBattleCardBase)
		{
			return cardBase.BuffInfoList.Any((BuffInfo s) => BuffDetailInfoUI.ExistClassSkillNeedBuffDetailText(s.SkillFrom));
		}
		return cardBase.BuffInfoList.Exists((BuffInfo b) => BuffDetailInfoUI.ExistSkillNeedBuffDetailText(cardBase, b.SkillFrom)) || BuffDetailInfoUI.NeedNoConsumeEpText(cardBase);
	}
	/// <summary>
	/// True only when all of these hold: the skill is a clipping damage cut with a life floor
	/// (LifeLowerLimit not -1), a special battle setting is active whose Id equals
	/// NOT_SHOW_BUFF_DETAIL_STORY_SPECIAL_BATTLE_ID, and the skill's owner is an
	/// EnemyClassBattleCard.
	/// </summary>
	public static bool IsNotShowDamageCutLifeLowerLimitBuffDetail(SkillBase skill)
	{
		Skill_damage_cut skill_damage_cut = skill as Skill_damage_cut;
		bool isLifeLowerLimitClipping = skill_damage_cut != null && skill_damage_cut.IsDamageClipping && skill_damage_cut.LifeLowerLimit != -1;
		DataMgr.SpecialBattleSetting specialBattleSettingInfo = GameMgr.GetIns().GetDataMgr().SpecialBattleSettingInfo;
		return isLifeLowerLimitClipping && specialBattleSettingInfo != null && specialBattleSettingInfo.Id == BuffDetailInfoUI.NOT_SHOW_BUFF_DETAIL_STORY_SPECIAL_BATTLE_ID && skill.SkillPrm.ownerCard is EnemyClassBattleCard;
	}
	/// <summary>
	/// For a card in hand, skills whose Option contains the when_play timing marker are excluded.
	/// Otherwise the skill qualifies by its type or by one of the helper checks, and attach skills
	/// recurse through ExistAttachSkillNeedDetailText.
	/// </summary>
	private static bool ExistSkillNeedBuffDetailText(BattleCardBase cardBase, SkillBase skill)
	{
		return (!cardBase.IsInHand || !skill.Option.Contains("(timing:when_play)")) && (skill is Skill_quick || skill is Skill_ignore_guard || skill is Skill_attack_count || skill is Skill_shield || skill is Skill_damage_cut || skill is Skill_rush || BuffDetailInfoUI.ExistSkillCostChangeNeedDetailText(cardBase, skill) || skill is Skill_consume_ep_modifier || skill is Skill_killer || skill is Skill_drain || BuffDetailInfoUI.ExistSKillPowerChangeNeedDetailText(cardBase, skill) || BuffDetailInfoUI.ExistAttachSkillNeedDetailText(cardBase, skill) || BuffDetailInfoUI.ExistCopiedSkillNeedDetailText(cardBase));
	}
	private static bool ExistClassSkillNeedBuffDetailText(SkillBase skill)
	{
		return skill is Skill_shield || (skill is Skill_damage_cut && !BuffDetailInfoUI.IsNotShowDamageCutLifeLowerLimitBuffDetail(skill));
	}
	public static bool NeedNoConsumeEpText(BattleCardBase cardBase)
	{
		// Any consume-EP modifier buff counts here, whether or not the card is in hand.
		return cardBase.BuffInfoList.Any((BuffInfo b) => b.SkillFrom is Skill_consume_ep_modifier) || DetailPanelControl.IsNeedNoConsumeEp(cardBase);
	}
	private static bool ExistSKillPowerChangeNeedDetailText(BattleCardBase cardBase, SkillBase skill)
	{
		if (skill is Skill_powerup || skill is Skill_power_down)
		{
			int currentAtkBuff = cardBase.GetCurrentAtkBuff();
			int currentLifeBuff = cardBase.GetCurrentLifeBuff();
			return currentAtkBuff != 0 || currentLifeBuff != 0;
		}
		return false;
	}
	private static bool ExistAttachSkillNeedDetailText(BattleCardBase cardBase, SkillBase skill)
	{
		// Qualifies only if some attached skill targets this card and itself passes
		// ExistSkillNeedBuffDetailText.
		return skill is Skill_attach_skill && skill.GetBuffInfoContainer().Any((SkillBase.BuffInfoContainer b) => cardBase == b._targetCard && BuffDetailInfoUI.ExistSkillNeedBuffDetailText(cardBase, b._attachSkill));
	}
	public static bool ExistCopiedSkillNeedDetailText(BattleCardBase cardBase)
	{
		// Needs a copied buff whose source is a SkillBaseCopy with IsNeedDetail set; every other
		// buff is ignored.
		return cardBase.BuffInfoList.Any(delegate(BuffInfo b)
		{
			if (!b.IsCopied)
			{
				return false;
			}
			SkillBaseCopy skillBaseCopy = b.SkillFrom as SkillBaseCopy;
			return skillBaseCopy != null && skillBaseCopy.IsNeedDetail;
		});
	}
	private static bool ExistSkillCostChangeNeedDetailText(BattleCardBase cardBase, SkillBase skill)
	{
		// Matches the cost-line condition in SetBuffDetailLabel, so a cost-change skill that
		// leaves the cost at its base value needs no text.
		if (!(skill is Skill_cost_change))
		{
			return false;
		}
		if (cardBase.Cost != cardBase.BaseCost)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Assigned through the Unity inspector via SerializeField; both labels must be set before any
	/// method that touches them runs.
	/// </summary>
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _buffLabel;
	/// <summary>
	/// Fixed title height that Height adds to the buff label's height.
	/// </summary>
	private const float TITLE_HEIGHT = 50f;
	/// <summary>
	/// Compared against SpecialBattleSettingInfo.Id in IsNotShowDamageCutLifeLowerLimitBuffDetail.
	/// </summary>
	public const string NOT_SHOW_BUFF_DETAIL_STORY_SPECIAL_BATTLE_ID = "42";
}
