/*
 * Changes how many more times each target card can use its Skybound Art, by giving every target a
 * count modifier. Start reads the option value, negates it and wraps it in
 * SkyboundArtCountAddModifier for each card. The modifier is skipped during a virtual battle.
 * Start returns an empty sequential effect, and GetGainSkyboundArtCount exposes the same option
 * value for other callers.
 */
using UnityEngine;

using Wizard.Battle.Collect;
using Wizard.Battle.Packet;
using Wizard.Battle.View.Resource;
using Wizard.Battle.View.Vfx;
using static SkillFilterCreator;

using Wizard.Battle;
using Wizard.Battle.Card;
using static Wizard.Battle.Card.CardBasePrm;

using Wizard.Battle.UI;
using Wizard.Battle.View;

using Wizard.Battle.Player;
using static Wizard.Battle.Card.BattleCardBase;


/// <summary>
/// スカイボンドのアーツ発動可能回数を変更するスキルを処理するクラス
/// </summary>
public class Skill_change_skybound_art_count : SkillBase
{
    // ==============================
    // Const field
    // ==============================
    private const string EFFECT_FILE_NAME = "stt_act_costdown_1";
    private const string SE_FILE_NAME = "se_stt_act_costdown_1";


    // ==============================
    // Public const field
    // ==============================
    public const int DEFAULT_SKYBOUND_ART_COUNT = 10;


    // ==============================
    // Constructor
    // ==============================
    public Skill_change_skybound_art_count(SkillParameter skillPrm, string option) : base(skillPrm, option)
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
        // Defaults to -1 when gain_skybound_art_count is absent. The value is negated below, so a
        // missing keyword produces a +1 modifier, while an option of 3 produces -3.
        int count = OptionValue.GetInt(ContentKeyword.gain_skybound_art_count, -1, true);

        // Nothing is registered into this sequence, so callers receive an effect that has no
        // loading or main steps.
        VfxWithLoadingSequential mainProcess = VfxWithLoadingSequential.Create();

        foreach (BattleCardBase card in parameter.targetCards)
        {
            // In a virtual battle the loop still runs, but no modifier is given to any card.
            if (!BattleManagerBase.GetIns().IsVirtualBattle)
            {
                // Each card gets its own modifier instance carrying the negated option value.
                card.SkillApplyInformation.GiveSkyboundArtCount(new SkyboundArtCountAddModifier(-count));
            }
        }

        return mainProcess;
    }

    /// <summary>
    ///　カードに付与されているスカイボンドのアーツ発動可能回数の変動値を取得する
    /// </summary>
    public int GetGainSkyboundArtCount()
    {
        // Unlike Start, this defaults to 0 and does not negate the value. An absent keyword
        // therefore reads as 0 here but becomes a +1 modifier in Start.
        return OptionValue.GetInt(ContentKeyword.gain_skybound_art_count, 0, true);
    }
}
