/*
 * For the owner of each target card, clears that player's destroyed and discarded card lists,
 * plays the returned effects in parallel, and logs the clearing when battle logging is on.
 */
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard.Common;

/// <summary>
///  破壊済・捨て札リスト全消去
///  FilterKeyword.target
/// </summary>
public class Skill_clear_destroyed_and_discarded_card_list : SkillBase {

    public Skill_clear_destroyed_and_discarded_card_list( SkillParameter skillPrm, string option ) : base( skillPrm, option ) {
    }

    //スキル開始.
    public override VfxWithLoading Start( CallParameter parameter ) {
        var vfxs = ParallelVfxPlayer.Create();

        foreach( var card in parameter.targetCards ) {
            var player = card.SelfBattlePlayer;
            // Targets sharing an owner clear and log that player's lists once per card.
            vfxs.Register( player.ClearDestroyedAndDiscardedCardList( this ) );

            // ログ.
            if( IsBattleLog ) {
                BattleLogManager.GetInstance().AddLogSkillClearDestroyedCardList( this, player );
                // Also empties the log manager's own destroyed-card record for that side, chosen
                // by whether the owner is the player.
                BattleLogManager.GetInstance().ClearDestroyedCardList( player.IsPlayer );
            }
        }

        return VfxWithLoading.Create( vfxs );
    }
}
