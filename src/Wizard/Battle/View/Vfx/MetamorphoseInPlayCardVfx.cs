/*
 * Replaces an in-play card with its transformed version in four ordered steps. First the new
 * card's view is hidden, moved to the old card's position, parented under the deck anchor and
 * swapped into the old view's slot in the in-play view. Next a unit or field mask effect prepares
 * the new view, and then the supplied morph effect plays. A final step hides the old view, moves
 * it under the banish parent, and reveals the new view with its field mesh and, for units, the
 * field attack and life panels in place of the hand labels.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 出力されているカードのメタモルフォーゼをするVfx
    /// </summary>
    public class MetamorphoseInPlayCardVfx : SequentialVfxPlayer
    {
        public MetamorphoseInPlayCardVfx(BattleCardBase originalCard, BattleCardBase morphedCard, VfxBase morphVfx)
        {
            Register(InstantVfx.Create(() =>
            {
                // The new view stays inactive until the last step, so it is not seen while it is
                // repositioned and swapped in.
                morphedCard.BattleCardView.GameObject.SetActive(false);
                morphedCard.BattleCardView.GameObject.transform.position = originalCard.BattleCardView.GameObject.transform.position;
                morphedCard.BattleCardView.GameObject.transform.parent = BattleManagerBase.GetIns().GetBattlePlayer(morphedCard.IsPlayer).BattleView.SetDeck.transform;
                originalCard.SelfBattlePlayer.BattleView.InPlayView.Replacement(originalCard.BattleCardView, morphedCard.BattleCardView);
            }));

            // Units get the normal unit mask; every other card type takes the field mask.
            if (morphedCard.IsUnit)
            {
                Register(new NormalUnitMaskCardInPlayVfx(morphedCard.BattleCardView));
            }
            else
            {
                Register(new FieldMaskCardInPlayVfx(morphedCard.BattleCardView));
            }

            // モーフィングVFX
            Register(morphVfx);

            Register(InstantVfx.Create(() =>
            {
                originalCard.BattleCardView.GameObject.SetActive(false);
                var cardTemplate = morphedCard.BattleCardView.GameObject.GetComponent<CardTemplate>();
                cardTemplate.CardNormalTemp.gameObject.SetActive(false);
                cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(true);
                morphedCard.BattleCardView.InPlayModelActive = true;

                // Units swap the hand attack and life labels for the field panels, mirroring
                // NormalUnitMaskCardInPlayVfx.
                if (morphedCard.IsUnit) {
                    cardTemplate.NormalAtkLabelTemp.gameObject.SetActive(false);
                    cardTemplate.NormalLifeLabelTemp.gameObject.SetActive(false);
                    cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(true);
                    cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(true);
                }

                originalCard.BattleCardView.GameObject.transform.parent = originalCard.SelfBattlePlayer.BattleView.BanishParent.transform;
                // The new view is activated only after the old one has been hidden and reparented.
                morphedCard.BattleCardView.GameObject.SetActive(true);
                morphedCard.BattleCardView.GameObject.GetComponent<CardTemplate>().CardWrapObjTemp.gameObject.SetActive(true);
            }));
        }
    }
}
