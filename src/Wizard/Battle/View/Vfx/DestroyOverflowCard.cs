/*
 * Plays the discard of a card that does not fit. Outside recovery, it loads and plays the banish
 * effect on the card's wrap object. In every case it then hides the card, moves it under the
 * cemetery parent, waits 0.1 seconds and unloads the material of an evolved card.
 */
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	public class DestroyOverflowCard : DestroyVfx
	{
		public DestroyOverflowCard(IBattleCardView targetToDestroyView, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			// Recovery skips only the effect. The hide and the reparent are still registered, so
			// the view ends under the cemetery either way.
			if (!BattleManagerBase.GetIns().IsRecovery)
			{
				// The banish pair is used whatever the cause. That gives "cmn_card_destroy_6", or
				// "cmn_card_destroy_11" for a listed card in a story battle.
				var destroyEffectVfx = CreateBanishFileNamePair(targetToDestroyView);		
				RegisterVfxWithLoading(new LoadAndPlayEffectVfx(destroyEffectVfx.ObjectFileName, destroyEffectVfx.SeFileName, targetToDestroyView.CardWrapObject.transform));
			}

			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToDestroyView.GameObject.SetActive(false);
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
			}));

			RegisterToMainVfx(WaitVfx.Create(0.1f));

			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}
