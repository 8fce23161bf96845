/*
 * Swaps a card's displayed art for its evolved action image. The constructor first queues a load
 * of that material. It then queues an instant step that fetches the loaded material and replaces
 * its shader. That step writes the material into the card's normal-mesh LOD renderers and the
 * evolved field mesh, and gives the field mesh a frame chosen by rarity.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
    public class EvolveImageChangeVfx : SequentialVfxPlayer
    {
        public EvolveImageChangeVfx(BattleCardBase card, Wizard.Battle.Resource.IBattleResourceMgr resourceMgr)
        {
            Register(resourceMgr.LoadCardImageMaterial(card.BaseParameter.CardId, isAction: true, isEvolve: true));

            Register(InstantVfx.Create(() =>
            {
                var cardTemp = card.BattleCardView.CardTemplate;
                var cardMaterial = resourceMgr.GetCardImageMaterial(card.BaseParameter.CardId, isAction: true, isEvolve: true);

                CardShaderDefine.ReplaceShader(cardMaterial);

                foreach (var lod in cardTemp.CardNormalTemp.GetComponent<LODGroup>().GetLODs())
                {
                    var mats = lod.renderers[0].materials;
                    // Renderer.materials returns a copy of the array, so the changed array has to
                    // be assigned back before the new image shows. Slot 1 is the card image here,
                    // and the other slots are left as they were.
                    mats[1] = cardMaterial;

                    lod.renderers[0].materials = mats;

                    var evolveMats = cardTemp.FieldEvolMeshTemp.materials;
                    evolveMats[0] = SBattleLoad.CardFrameMaterialHolder.GetInPlayEvolveUnitFrame(card.BaseParameter.Rarity);
                    evolveMats[1] = cardMaterial;

                    cardTemp.FieldEvolMeshTemp.materials = evolveMats;
                }
            }));
        }
    }
}
