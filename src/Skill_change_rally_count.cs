/*
 * Adds a fixed amount to the rally count of the player who owns each target card. The amount is
 * read once from the skill's option string. Each target then forwards it to its owning player. The
 * skill has no visual part and returns the shared empty effect.
 */
using Cute;
using System.Linq;
using TMPro;
using UnityEngine;
using Wizard;
using Wizard.Battle;
using Wizard.Battle.Card;
using Wizard.Battle.Collect;
using Wizard.Battle.Packet;
using Wizard.Battle.UI;
using Wizard.Battle.View;
using Wizard.Battle.View.Asset.Card;
using Wizard.Battle.View.AutoPlay;
using Wizard.Battle.View.ConfigView;
using Wizard.Battle.View.CursorInformation;
using Wizard.Battle.View.Jukebox;
using Wizard.Battle.View.ProtocolViewController;
using Wizard.Battle.View.Resource;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.ViewModel.ProtocolViewController;
using static SkillFilterCreator;
using static Wizard.Battle.Card.BattleCardBase;
using static Wizard.Battle.Card.BattleCardBase.SkillApply;
using static Wizard.Battle.Card.CardBasePrm;
using static Wizard.Battle.ParameterContainer;
using static Wizard.Battle.Player.BattlePlayerBase;
using static Wizard.Battle.View.Vfx.SkillBreakCharacter;
using static Wizard.Battle.View.Vfx.VfxBase;
using App;

/// <summary>
/// ラリー回数を変更するスキルを処理するClass
/// </summary>
public class Skill_change_rally_count : SkillBase
{
    // ==============================
    // Constructor
    // ==============================
    public Skill_change_rally_count(SkillParameter skillPrm, string option) : base(skillPrm, option)
    {
    }

    // ==============================
    // Public function
    // ==============================
    /// <summary>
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
    /// <returns>スキル内容で使用する可能性がある音響ファイルの名前リスト。</returns>
    public override VfxWithLoading Start(CallParameter parameter)
    {
        // Reads the add_rally_count option, with 0 when the keyword is absent, so a missing value
        // changes nothing. The same amount is applied to every target.
        int count = OptionValue.GetInt(ContentKeyword.add_rally_count, 0, true);
        // Iterates over an array copy of the targets, so the loop is unaffected if the original
        // collection changes during AddRallyCount.
        foreach (BattleCardBase skillTarget in parameter.targetCards.ToArray())
        {
            // The count goes to the card's owning player, not to the card. If two targets belong
            // to the same player, that player receives the amount twice: for example, 2 per card
            // gives +4 in total.
            skillTarget.SelfBattlePlayer.AddRallyCount(count);
        }

        // The change has no animation, so the shared null effect is returned instead of a new
        // sequence.
        return NullVfxWithLoading.GetInstance();
    }
}
