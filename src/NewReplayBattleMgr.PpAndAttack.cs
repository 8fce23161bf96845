using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// Playback of the recorded PP changes and of an attack's start.
/// </summary>
public partial class NewReplayBattleMgr
{
    /// <summary>
    /// The recorded PP maximum change of a side: the maximum goes up (or down) by the count and
    /// the PP becomes the recorded value.
    /// </summary>
    public VfxBase AddPpTotal(BattleCardBase ownerCard, BattlePlayerBase player, int addPpTotalCount, int pp, bool bySkill = false)
    {
        VfxBase totalVfx = player.SetPpTotal(player.PpTotal + addPpTotalCount, false);
        VfxBase ppVfx = player.UsePp(player.Pp - pp, bySkill);
        return SequentialVfxPlayer.Create(totalVfx, ppVfx);
    }

    /// <summary>The recorded PP change of a side (a negative count spends it).</summary>
    public VfxBase AddPp(BattleCardBase ownerCard, BattlePlayerBase player, int addPpCount)
    {
        return player.UsePp(-addPpCount, ownerCard != null);
    }

    /// <summary>
    /// A recorded attack begins: the attacker is the acting card and no pick is left open; the
    /// attack's outcome comes as the following Attack step.
    /// </summary>
    public VfxBase AttackStart(BattlePlayerBase player, BattleCardBase attackCard, BattleCardBase targetCard)
    {
        ActCard = attackCard;
        IsEvolve = false;
        IsSelecting = false;
        IsChoiceSelecting = false;
        IsFusionSelecting = false;
        return NullVfx.GetInstance();
    }

    /// <summary>The recorded EP change of a side by a card's skill (isAdd adds the count, otherwise sets it), after the skill's effect.</summary>
    public VfxBase EpModifier(BattleCardBase ownerCard, BattlePlayerBase player, int count, bool isAdd, NetworkBattleReceiver.EffectInfo effectInfo)
    {
        VfxBase effect = CreateEffectVfx(effectInfo, ownerCard, null);
        return SequentialVfxPlayer.Create(effect, player.ModifyEp(count, isAdd));
    }
}
