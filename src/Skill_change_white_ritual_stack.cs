/*
 * Adds to or removes from the White Ritual stack of one follower on the owning player's board,
 * destroying it if the stack falls to zero or below. The target is the last in-play card that has
 * the White Ritual tribe and the White Ritual stack skill. The stack change, its view effect and
 * any destroy effect are queued in order on one sequential player. A battle log entry is written
 * afterwards, and two empty virtual hooks let subclasses react to the change or the destruction.
 */
using System.Collections.Generic;
using System.Linq;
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
/// 白の儀強化のスキルを処理するClass
/// </summary>
public class Skill_change_white_ritual_stack : SkillBase
{
    // ==============================
    // Constructor
    // ==============================
    public Skill_change_white_ritual_stack(SkillParameter skillPrm, string option) : base(skillPrm, option) {}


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
        // This wrapper receives the sequential player only as its main step, and no loading step
        // is registered.
        var waitLoadEffVfxs = VfxWithLoadingSequential.Create();
        var mainProcess = SequentialVfxPlayer.Create();
        // Uses the add option, defaulting to -1, so a missing keyword removes one stack.
        int stack = OptionValue.GetInt(ContentKeyword.add, -1, true);

        // 白の儀スタックを持っている最新の出ているフォロワーにスタックを増減させる
        var target = SkillPrm.selfBattlePlayer.InPlayCards.Where(c => c.IsTribe(TribeType.WHITE_RITUAL) && c.HasSkillStackWhiteRitual).LastOrDefault();
        // If no card qualifies, nothing changes and the empty sequence is still returned.
        if (target != null)
        {
            // The count is changed before the zero check below reads WhiteRitualCount, so the
            // check sees the updated value.
            target.SkillApplyInformation.GiveWhiteRitualCount(stack);
            mainProcess.Register(new ChangeWhiteRitualCountVfx(target, stack));
            // Both this hook and CallOnSkillDestroy are empty here, so only subclasses give them
            // behaviour.
            CallOnChangeWhiteRitualStack(target, stack);
            // 増減後0個になっていた場合墓地に送る
            if (target.SkillApplyInformation.WhiteRitualCount <= 0)
            {
                // The hook runs before the card is flagged and destroyed. For example, a count of
                // 1 with stack -1 reaches 0 and takes this path.
                CallOnSkillDestroy();
                target.FlagCardAsDestroyedBySkill();
                // The destroy effect is queued after the count-change effect, so the stack change
                // is shown before the card leaves the board.
                mainProcess.Register<VfxBase>(target.SelfBattlePlayer.CardManagement(target, parameter.skillProcessor, BattlePlayerBase.CARD_MANAGEMENT.DESTROY, false, null, null, this, null, false));
            }
            if (IsBattleLog)
            {
                // Checked after any destruction: a card found in SkillInfoCemeterys is logged as a
                // skill death instead of a stack change.
                if (SkillPrm.selfBattlePlayer.SkillInfoCemeterys.Any(c => c == target))
                {
                    BattleLogManager.GetInstance().AddLogSkillDeath(new List<BattleCardBase> { target }, this);
                }
                else if (stack >= 0)
                {
                    // A stack of 0 also takes this branch and is logged as a gain.
                    BattleLogManager.GetInstance().AddLogGiveWhiteRitualStack(stack, target, this);
                }
                else
                {
                    BattleLogManager.GetInstance().AddLogDepriveWhiteRitualStack(stack, target, this);
                }
            }
        }

        // The change and destroy effects play in the order they were registered.
        waitLoadEffVfxs.RegisterToMainVfx(mainProcess);
        return waitLoadEffVfxs;
    }

    /// <summary>
    /// スキャッドによる白の意式のスキルスタックの変動があったときに呼び出されるイベント
    /// リプレイ保存用
    /// </summary>
    /// <param name="changeCount">変動個数</param>
    protected virtual void CallOnChangeWhiteRitualStack(BattleCardBase target, int changeCount) { }

    /// <summary>
    /// 白の儀が0以下になりスキルにより破壊されたときに呼び出されるイベント
    /// </summary>
    protected virtual void CallOnSkillDestroy() { }
}
