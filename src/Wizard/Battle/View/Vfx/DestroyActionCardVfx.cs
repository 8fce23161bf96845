/*
 * Hides an action card and moves it under the cemetery parent in one instant step, then unloads
 * its material if the card is evolved. It has no effect, no wait and no recovery check.
 */
using Wizard.Battle;
using Wizard.Battle.Resource;

namespace Wizard.Battle.View.Vfx
{
	/// <summary>
	/// アクションカードの破壊演出を行うVfx
	/// </summary>
	public class DestroyActionCardVfx : DestroyVfx
	{
		public DestroyActionCardVfx(IBattleCardView targetToDestroyView, BattlePlayerBase battlePlayerBase, IBattleResourceMgr resourceMgr)
			: base(targetToDestroyView, resourceMgr)
		{
			RegisterToMainVfx(InstantVfx.Create(() =>
			{
				targetToDestroyView.GameObject.SetActive(false);
				targetToDestroyView.Transform.parent = battlePlayerBase.BattleView.CemeteryParent.transform;
			}));

			RegisterToMainVfx(CreateUnloadResourceVfx());
		}
	}
}
