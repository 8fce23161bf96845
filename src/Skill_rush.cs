/*
 * Gives Rush to target cards and records each grant in buffInfoContainer so that the grant can be
 * undone later. Start filters out cards that already hold a matching grant, gives Rush, registers
 * each card's attach abilities and queues the visual effects in sequence. A grant is undone either
 * by Stop, which removes every remaining record at once, or by a one-time lose-skill handler on
 * the card. Both paths remove the record, so the container holds only grants that are still
 * active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard;

public class Skill_rush : SkillBase
{
    /// <summary>
    /// Holds the filtered targets of the most recent Start call; each call overwrites it.
    /// </summary>
    protected List<BattleCardBase> _targetCards;

    public Skill_rush(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
        SetDuplicateBanSkillNum();
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        VfxWithLoadingSequential result
            = VfxWithLoadingSequential.Create();

        // ToList copies the targets so the filter can replace the list without touching
        // parameter.targetCards. For example, with ban number "A", a card already holding a
        // RushInfo tagged "A" is skipped. When IsDuplicateBanSelfSkill is true, only tags from
        // this skill's owner card count.
        _targetCards = parameter.targetCards.ToList();

        // 重複防止用の番号が設定されていれば、重複付与しているカードに付与しない
        if (DuplicateBanSkillNum != string.Empty)
            _targetCards = _targetCards.Where(c => !c.SkillApplyInformation.RushInfo
                .Any(g => (IsDuplicateBanSelfSkill ? g.OwnerCard == SkillPrm.ownerCard : true)
                    && g.DuplicateBanSkillNum == DuplicateBanSkillNum)).ToList();

        foreach (var targetCard in _targetCards)
        {
            // Each card gets its own RushInfo, tagged with the owner card and ban number. The
            // duplicate filter above matches on these tags, and Stop passes the same object to
            // DepriveRush.
            RushInfo rushInfo = new RushInfo(SkillPrm.ownerCard, DuplicateBanSkillNum);
            VfxBase giveVfx = targetCard.SkillApplyInformation.GiveRush(rushInfo);
            BuffInfo buff = AddBuffInfoIfNeeded(targetCard);

            var moveBuffInfo = new RushInfoContainer(targetCard, buff, rushInfo);

            buffInfoContainer.Add(moveBuffInfo);
            // Sets up the one-time cleanup, so that losing the skill undoes this grant even if
            // Stop never runs.
            SetOnLoseEvent(targetCard, buff, moveBuffInfo);

            var targets = new List<BattleCardBase>();
            targets.Add(targetCard);

            var pair = new BattlePlayerPair(targetCard.SelfBattlePlayer, targetCard.OpponentBattlePlayer);
            // A single-card list ensures that only this card's attach abilities react to this
            // grant.
            parameter.skillProcessor.Register(targetCard.Skills.CreateWhenAttachAbilityInfo(parameter.skillProcessor, pair, this, targets.ConvertToSkillInfoCollection()));

            result.RegisterToMainVfx(giveVfx);
        }

        // Uses the filtered list, so skipped duplicate cards get no skill effect.
        result.RegisterVfxWithLoading(CreateSkillEffect(SkillPrm.resourceMgr, _targetCards));

        // Writes a log entry only when at least one card actually gained Rush.
        if (IsBattleLog && _targetCards.Count() > 0)
        {
            BattleLogManager.GetInstance().AddLogSkillGain(_targetCards.ToList(), this, SkillGainType.Rush, 0);
        }

        return result;
    }

    public override VfxWithLoading Stop(SkillProcessor skillProcessor)
    {
        base.Stop(skillProcessor);

        var result = ParallelVfxPlayer.Create();
        var targetCards = new List<BattleCardBase>();

        // The cast is valid for the entries Start adds, because Start adds only RushInfoContainer.
        foreach (RushInfoContainer moveInfo in buffInfoContainer)
        {
            result.Register<VfxBase>(moveInfo._targetCard.SkillApplyInformation.DepriveRush(moveInfo.RushInfo));
            targetCards.Add(moveInfo._targetCard);
            moveInfo._targetCard.RemoveBuffInfo(moveInfo._buffInfo);
        }
        CallOnUpdateSkillEffect(targetCards, true);

        // The container is cleared after the loop rather than inside it, so the collection is not
        // modified while it is being iterated.
        buffInfoContainer.Clear();

        return VfxWithLoading.Create(result);
    }

    /// <summary>
    /// スキルが失われたときのイベントを設定する
    /// </summary>
    /// <param name="targetCard">イベントを設定するカード</param>
    /// <param name="buff">バフの情報</param>
    /// <param name="container">対象のrushInfo。</param>
    public override void SetOnLoseEvent(BattleCardBase targetCard, BuffInfo buff, SkillBase.BuffInfoContainer container)
    {
        // １回限りのイベントなので、カード側のＯｎＬｏｓｅＳｋｉｌｌＯｎｅＴｉｍｅプロパティに登録する。
        // (これにより、このメソッドを呼び出したスキルが消滅しても、スキル側で登録した１回限りのイベントは消滅しない）
        targetCard.OnLoseSkillOneTime += delegate (SkillBase loseSkill, SkillProcessor skillProcessor, BattleCardBase card)
        {
            card.RemoveBuffInfo(buff);
            // Dropping the record keeps a later Stop from depriving this card a second time.
            buffInfoContainer.Remove(container);
            return card.SkillApplyInformation.ForceDepriveRush();
        };
    }

    /// <summary>
    /// Carries the exact RushInfo that was given, so that Stop can remove that specific grant. The
    /// other base values are fixed as -1, "" and null.
    /// </summary>
    private class RushInfoContainer : SkillBase.BuffInfoContainer
    {
        public RushInfo RushInfo { get; private set; }

        public RushInfoContainer(BattleCardBase card, BuffInfo info, RushInfo rushInfo)
            : base(card, info, -1, "", null)
        {
            RushInfo = rushInfo;
        }
    }
}
