/*
 * Plays the enemy's mulligan draw by passing the drawn cards to the opponent draw base class;
 * isHideCard is accepted but not forwarded.
 */
using System.Collections.Generic;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 敵のマリガンでのドロー時のVFX
    /// </summary>
    public class EnemyMulliganDrawVfx : OpponentMulliganDrawCardVfx
    {
        public EnemyMulliganDrawVfx(IEnumerable<BattleCardBase> drawCards, bool isHideCard) :
            base(drawCards) // MLG開始時はカードは移動のみなので、ここはisHideCardが使われない
        {
        }
    }
}
