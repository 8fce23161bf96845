/*
 * Ends the game for each target card's player by a special loss, unless that player's class card
 * offers a when-special-lose ability. In that case the ability is queued instead, provided the
 * invalid_ability option is not set to when_special_lose. The skill effect, activation voice and
 * optional screen shake play in parallel. The opponents' special-win effects play afterwards.
 * During a forecast the skill returns at once.
 */
using System.Collections.Generic;
using Wizard;
using Wizard.Battle.Ability.Filter;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;

public class Skill_special_lose : SkillBase
{
    protected const string OPTION_TRUE = "true";
    const string OPTION_WHEN_SPECIAL_LOSE = "when_special_lose";

    public Skill_special_lose(SkillParameter skillPrm, string option)
        : base(skillPrm, option)
    {
    }

    public override VfxWithLoading Start(CallParameter parameter)
    {
        // Returns before any player is flagged or any ability is queued, so a forecast run changes
        // nothing here.
        if (BattleManagerBase.IsForecast)
            return NullVfxWithLoading.GetInstance();

        var result = SequentialVfxPlayer.Create();

        IEnumerable<BattleCardBase> targetCards = parameter.targetCards;

        // Only the exact string "true" turns the shake off; a missing option or any other value
        // keeps it.
        bool ignoreVibration = OptionValue.GetString(SkillFilterCreator.ContentKeyword.ignore_vibration, OPTION_NULL) == OPTION_TRUE;
        // Only the exact value when_special_lose makes the loop ignore an available ability and
        // force the loss.
        bool isInvalidAbility = OptionValue.GetString(SkillFilterCreator.ContentKeyword.invalid_ability, OPTION_NULL) == OPTION_WHEN_SPECIAL_LOSE;

        foreach (BattleCardBase card in parameter.targetCards)
        {
            var pair = new BattlePlayerReadOnlyInfoPair(card.SelfBattlePlayer, card.OpponentBattlePlayer);
            var processInfo = card.SelfBattlePlayer.Class.Skills.CreateWhenSpecialLose(parameter.skillProcessor, pair);
            // The continue skips both the flag and the win effect for this card, so only the
            // queued ability runs.
            if (processInfo != null && !isInvalidAbility)
            {
                parameter.skillProcessor.Register(processInfo);
                continue;
            }
            card.SelfBattlePlayer.Class.FlagCardAsDestroyedBySkill();
            result.Register(card.OpponentBattlePlayer.BattleMgr.PlaySpecialWin(card.OpponentBattlePlayer));
        }

        var classCards = new List<BattleCardBase>();
        // Collects class cards from every target, including those whose ability was queued. Two
        // targets of the same player add that class card twice.
        foreach (var card in targetCards)
        {
            classCards.Add(card.SelfBattlePlayer.Class);
        }
        var skillEffect = CreateSkillEffect(SkillPrm.resourceMgr, classCards, isVib: false);

        // Waits for the build info's effect time, then shakes the screen with strength 10.
        VfxBase shakeScreen = SequentialVfxPlayer.Create(
            WaitVfx.Create(SkillPrm.buildInfo._effectTime),
            InstantVfx.Create(() =>
            {
                Skill_special_win.ShakeScreen(10);
            })
            );

        SetInductionVoiceIndex(plusQueue: true);
        var vfx = ParallelVfxPlayer.Create(
            skillEffect.MainVfx,
            CreateSkillActivationVoiceVfx()
            );

        if (!ignoreVibration)
            vfx.Register(shakeScreen);

        // The special-win effects play only after the skill effect, voice and shake have finished.
        var sequence = SequentialVfxPlayer.Create(
            vfx,
            result
            );

        return VfxWithLoading.Create(skillEffect.LoadingVfx, sequence);
    }
}
