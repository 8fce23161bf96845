/*
 * Switches an in-play card from its normal card face to the evolved-unit field look. It hides the
 * card face and the normal field mesh, and shows the attack and life panels, the evolved mesh and
 * the skill icon. It then copies the card's evolve tiling and offset onto the evolved mesh's
 * second material. The effect either finishes at once or, when particle shaders are requested,
 * finishes from the effect manager's callback after the UI particle shader is set on the evolve
 * frame effect.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    /// <summary>
    /// 出力されている状態からEvolveユニット状態に変更するVFX
    /// </summary>
    public class EvolveUnitMaskCardInPlayVfx : VfxBase
    {
        private readonly IBattleCardView _cardView;

        /// <summary>
        /// When true (the default), Play does not finish by itself and waits for the
        /// particle-shader callback.
        /// </summary>
        private readonly bool _setParticleShader;

        public EvolveUnitMaskCardInPlayVfx(IBattleCardView cardView, bool setParticleShader = true)
        {
            _cardView = cardView;
            _setParticleShader = setParticleShader;
        }

        public override void Play()
        {
            base.Play();
            var cardTemplate = _cardView.CardTemplate;

            cardTemplate.CardNormalTemp.gameObject.SetActive(false);
            cardTemplate.AtkLabelTemp.transform.parent.gameObject.SetActive(true);
            cardTemplate.LifeLabelTemp.transform.parent.gameObject.SetActive(true);
            cardTemplate.FieldEvolMeshTemp.gameObject.SetActive(true);
            cardTemplate.FieldNormalMeshTemp.gameObject.SetActive(false);
            cardTemplate.SkillIconTemp.gameObject.SetActive(true);

            // The array is indexed at 1, so the evolved field mesh renderer needs at least two
            // materials.
            var rendererMaterials = cardTemplate.FieldEvolMeshTemp.materials;
            rendererMaterials[1].mainTextureScale = _cardView.CardInfo.BaseParameter.EvolTilling;
            rendererMaterials[1].mainTextureOffset = _cardView.CardInfo.BaseParameter.EvolOffset;

            if (_setParticleShader)
            {
                // IsEnd stays false until the effect manager invokes this callback.
                GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(cardTemplate.FrameEffectEvolve, () => IsEnd = true);
            }
            else
            {
                IsEnd = true;
            }
        }
    }
}
