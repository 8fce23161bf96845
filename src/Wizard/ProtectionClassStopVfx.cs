/*
 * Stops the STT_LOOP_PROTECTION_2 loop on the given object and ends at once. Despite the parameter
 * name, this is the object passed to StopBuff, the same kind of mesh object the start vfx use.
 */
using UnityEngine;
// using Wizard.Battle.Data;  (no such namespace; nothing here used it)

namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class ProtectionClassStopVfx : VfxBase
				{
					private GameObject _cardMesh;

					public ProtectionClassStopVfx(GameObject cardView)
					{
						this._cardMesh = cardView;
					}

					public override void Play()
					{
						GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, this._cardMesh);
						this.IsEnd = true;
					}
				}
			}
		}
	}
}
