/*
 * Marks a skill as a choice-type skill through IsChoiceType, which always returns true. Start
 * applies no effect and returns the shared empty effect.
 */
using UnityEngine;

using Wizard.Battle.Collect;
using Wizard.Battle.Packet;
using Wizard.Battle.View.Resource;
using Wizard.Battle.View.Vfx;
using static SkillFilterCreator;

using Wizard.Battle;
using Wizard.Battle.Card;
using static Wizard.Battle.Card.BattleCardBase;
using static Wizard.Battle.Card.CardBasePrm;

using Wizard.Battle.View;
using Wizard.Battle.UI;

using Wizard.Battle.Player;
using static Wizard.Battle.Card.BattleCardBase.SkillApply;


/// <summary>
/// 選択のスキルを処理するClass
/// </summary>
public class Skill_choice : SkillBase
{
    // ==============================
    // Public property
    // ==============================
    public override bool IsChoiceType { get { return true; } }


    // ==============================
    // Constructor
    // ==============================
    public Skill_choice(SkillParameter skillPrm, string option) : base(skillPrm, option) {}


    // ==============================
    // Public function
    // ==============================
    /// <summary>
    /// 効果開始時に呼び出す関数
    /// この効果でサウンドエフェクト、サウンドエフェクトの後処理、エフェクト、エフェクトの後処理のどれかを使用している場合は、
    /// それぞれのサウンドエフェクトやエフェクトが使用しているファイル名を出力する
    /// その際に、使用するサウンドエフェクトが条件によって変化する場合はそれらを
    /// setDynamicSE(), setDynamicDestroySE(), setDynamicEffect(), setDynamicDestroyEffect()
    /// で設定してから、覗いたファイル名の前に、それぞれ[SE], [DestroySE], [EFFECT], [DestroyEFFECT]
    /// を付ける。
    /// 各リストには、addListToWholeVfxList()を用いて、他のスキルの内容を追加することも可能。
    /// 1度に複数種類のサウンドエフェクトやエフェクトの後処理をさせると
    /// 最初のもの以外の後処理が終わらない場合があるので注意
    /// </summary>
    /// <param name="parameter">スキルの条件と対象</param>
    /// <returns>スキル内容で使用する可能性がある音響ファイルの名前リスト</returns>
    public override VfxWithLoading Start(CallParameter parameter)
    {
        // No target is changed here, so starting this skill has no visible or game-state result.
        // Other code that checks IsChoiceType is what gives this class meaning, since its own
        // Start does nothing beyond handing back the null effect instance.
        return NullVfxWithLoading.GetInstance();
    }
}
