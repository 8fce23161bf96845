/*
 * Queues one instant step that puts the card's current name on its normal name label and then
 * repositions that label to fit the new text.
 */
namespace Wizard.Battle.View.Vfx
{
    public class EvolveNameChangeVfx : SequentialVfxPlayer
    {
        public EvolveNameChangeVfx(BattleCardBase card)
        {
            Register(InstantVfx.Create(() =>
            {
                card.BattleCardView.CardTemplate.NormalNameLabelTemp.text = card.BaseParameter.CardName;
                Global.SetRepositionNameLabel(card.BattleCardView.CardTemplate.NormalNameLabelTemp, card.BaseParameter.CardName, false);
            }));
        }
    }
}
