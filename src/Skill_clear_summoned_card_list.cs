/*
 * Removes every entry whose base card ID equals the card_id option from the summoned card list of
 * each target card's owner, logging per owner when battle logging is on; no effect is registered,
 * so the returned player is empty.
 */
using System;
using System.Linq;
using Wizard.Battle;
using Wizard.Battle.UI;
using Wizard.Battle.View.Vfx;
using Wizard.Common;

/// <summary>
/// 召喚済カードリストから指定カードIDのカードを消去.
/// </summary>
/// FilterKeyword.target
public class Skill_clear_summoned_card_list : SkillBase {

    public Skill_clear_summoned_card_list( SkillParameter skillPrm, string option ) : base( skillPrm, option ) {
    }

    //スキル開始.
    public override VfxWithLoading Start( CallParameter parameter ) {
		// Without a card_id option this is -1, so only entries whose base ID is -1 match.
		int cardId = OptionValue.GetInt( SkillFilterCreator.ContentKeyword.card_id , -1 );
        var vfxs = ParallelVfxPlayer.Create();

        for( int i = 0; i < parameter.targetCards.Count(); ++i ) {
            var player = parameter.targetCards.ElementAt( i ).SelfBattlePlayer;
            player.GameSummonCards.RemoveAll( c => c.Card.BaseParameter.BaseCardId == cardId );

            // ログ.
            if( IsBattleLog ) {
                BattleLogManager.GetInstance().AddLogSkillClearSummonedCardList( this, player );
            }
        }

        return VfxWithLoading.Create( vfxs );
    }
}
