/*
 * Clears a card's grey tint. It sets _Color to white on the materials of the first renderer in
 * each LOD.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class StopCardMaskVfx : VfxBase
	{
		private readonly IBattleCardView m_cardView;

		public StopCardMaskVfx (IBattleCardView card)
		{
			this.m_cardView = card;
		}

		public override void Play ()
		{
			base.Play ();
			LOD[] localOfDetails = this.m_cardView.CardTemplate.CardNormalLodGroup.GetLODs ();
			for (int i = 0; i < localOfDetails.Length; i++) {
				// Only renderer 0 of each LOD is reset, the same one the grey tint touched.
				Material[] materials = localOfDetails [i].renderers [0].materials;
				for (int j = 0; j < materials.Length; j++) {
					Material material = materials [j];
					material.SetColor ("_Color", Color.white);
				}
			}
			base.IsEnd = true;
		}
	}
}
