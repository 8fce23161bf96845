/*
 * Skill whose Start changes no card state and only returns the shared empty loading effect.
 */
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using UnityEngine;
using Wizard.Battle.View;
using SkUtil;

/// <summary>
/// 常駐詠唱カウント増減不能
/// </summary>
public class Skill_not_attached_resident_chant_count_change : SkillBase {
	
	public Skill_not_attached_resident_chant_count_change(SkillParameter skillPrm, string option) : base(skillPrm, option) {
	}

	/// <summary>
	/// Nothing is applied, so there is no Stop override or recorded container to undo.
	/// </summary>
	override public VfxWithLoading Start(CallParameter parameter) {
		return NullVfxWithLoading.GetInstance();
	}
}
