/*
 * Registers one instant step and then a wait as long as the fade. The step starts an attack effect
 * at the card, fades its mesh to white and refreshes its labels.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// A skill changed the card's class: the card flashes and its view shows its values again.
    /// </summary>
    public class ChangeAffiliationVfx : SequentialVfxPlayer
    {
        private const float FLASH_TIME = 0.2f;

        public ChangeAffiliationVfx(BattleCardBase card, CardBasePrm.ClanType clan)
        {
            var view = card.BattleCardView;
            // Without a view nothing is registered, so the sequence has no steps.
            if (view == null || view.GameObject == null)
            {
                return;
            }
            Register(InstantVfx.Create(() =>
            {
                GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.CMN_CARD_ATTACK_1, view.CardWrapObject.transform.position, null);
                iTween.ColorTo(view.GetCardMeshGameObject(), iTween.Hash("color", Color.white, "time", FLASH_TIME));
                view.UpdateParameterView(card.Atk, card.Life, card.Cost, card.BaseParameter.CardName, card.IsInplay);
            }));
            Register(WaitVfx.Create(FLASH_TIME));
        }
    }
}
