/*
 * Player-side class card vfx creator. It adds no behavior and only fixes isPlayer to true when
 * passing its arguments to the shared base constructor.
 */
using Wizard.Battle.Player.ClassCharacter;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    ///     プレイヤークラスカードのVfx作成クラス
    /// </summary>
    public class PlayerClassCardVfxCreator : ClassCardVfxCreatorBase
    {

        public PlayerClassCardVfxCreator(ClassBattleCardViewBase battleCardView, BattleCardBase card, IBattlePlayerView battleView, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr) : base(true, card, battleCardView, battleView, resourceMgr)
        {
        }
    }
}
