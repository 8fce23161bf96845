/*
 * Switches an in-play card to its field state by showing the skill icon, the normal field mesh and
 * the card wrap object, then finishes in the same Play call; it hides nothing and changes no
 * materials.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 出力されている状態からフィールド状態に変更するVFX
    /// </summary>
    public class FieldMaskCardInPlayVfx : VfxBase
    {
        private readonly IBattleCardView _cardView;

        public FieldMaskCardInPlayVfx(IBattleCardView cardView)
        {
            _cardView = cardView;
        }

        public override void Play()
        {
            base.Play();
            var cardTemplate = _cardView.CardTemplate;

            cardTemplate.SkillIconTemp.gameObject.SetActive(true);
            cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(true);
            cardTemplate.CardWrapObjTemp.gameObject.SetActive(true);

            IsEnd = true;
        }
    }
}
