/*
 * Shows the owner's deck size on the status panel, reading DeckCardList.Count when played rather
 * than when built, then ends at once.
 */
namespace Wizard.Battle.View.Vfx
{
    public class DeckChangeVfx : VfxBase
    {
        private readonly BattlePlayerBase battlePlayerBase;

        public DeckChangeVfx(BattlePlayerBase battlePlayerBase)
        {
            this.battlePlayerBase = battlePlayerBase;
        }

        public override void Play()
        {
            battlePlayerBase.StatusPanelControl.SetDeck(battlePlayerBase.DeckCardList.Count);
            IsEnd = true;
        }
    }
}
