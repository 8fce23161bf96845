/*
 * Changes the remaining Super Skybound Art use count on each target card and plays a highlight
 * effect on cards that have that art. The option value is negated into a
 * SuperSkyboundArtCountAddModifier, except during a virtual battle. Cards owned by the player, or
 * any card while IsAdminWatch is set, get a load step and a matching play step. Both steps are
 * queued in one sequential effect, and that effect is returned.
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
/// 破軍のアーツ発動可能回数を変更するスキルを処理するクラス
/// </summary>
public class Skill_change_super_skybound_art_count : SkillBase
{
    // ==============================
    // Const field
    // ==============================
    private const string EFFECT_FILE_NAME = "stt_act_costdown_1";
    private const string SE_FILE_NAME = "se_stt_act_costdown_1";


    // ==============================
    // Public const field
    // ==============================
    public const int DEFAULT_SUPER_SKYBOUND_ART_COUNT = 15;


    // ==============================
    // Constructor
    // ==============================
    public Skill_change_super_skybound_art_count(SkillParameter skillPrm, string option) : base(skillPrm, option)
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
        // The default of -1 combined with the negation below means a missing keyword yields a +1
        // modifier, while an option of 2 yields -2.
        int count = OptionValue.GetInt(ContentKeyword.gain_super_skybound_art_count, -1, true);

        VfxWithLoadingSequential mainProcess = VfxWithLoadingSequential.Create();

        foreach (BattleCardBase card in parameter.targetCards)
        {
            // Only the count change depends on this check. The highlight below is still queued in
            // a virtual battle.
            if (!BattleManagerBase.GetIns().IsVirtualBattle)
            {
                card.SkillApplyInformation.GiveSuperSkyboundArtCount(new SuperSkyboundArtCountAddModifier(-count));
            }

            // Cards without a Super Skybound Art get the modifier but no visual feedback.
            if (card.HasSuperSkyboundArt)
            {
                // The opponent's cards are only animated when IsAdminWatch is set.
                if (card.IsPlayer || GameMgr.GetIns().IsAdminWatch)
                {
                    // This is declared inside the loop, so each card's two lambdas share their own
                    // variable. The loading step stores the loaded object here, and the play step
                    // reads it later.
                    GameObject effectGameObject = null;
                    // The loading step is registered first, so the effect object is assigned
                    // before the main step asks for it.
                    mainProcess.RegisterToLoadingVfx
                    (
                        new WaitLoadEffectAndSetSeVfx
                        (
                            EFFECT_FILE_NAME,
                            SE_FILE_NAME,
                            e => effectGameObject = e
                        )
                    );
                    // The object is passed as a lambda rather than a value because it is still
                    // null when this step is created.
                    mainProcess.RegisterToMainVfx
                    (
                        new PlayEffectAndSeVfx
                        (
                            () => effectGameObject,
                            card.BattleCardView.Transform,
                            false,
                            false,
                            true
                        )
                    );
                }
            }
        }

        // Contains one load-and-play pair per animated card, or nothing if no target qualified.
        return mainProcess;
    }

    /// <summary>
    ///　カードに付与されている破軍のアーツ発動可能回数の変動値を取得する
    /// </summary>
    public int GetGainSkyboundArtCount()
    {
        // Returns the raw option with a default of 0 and no negation. Note the name matches the
        // Skybound getter even though it reads the Super Skybound keyword.
        return OptionValue.GetInt(ContentKeyword.gain_super_skybound_art_count, 0, true);
    }
}
