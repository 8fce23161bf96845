/*
 * Stops the STT_LOOP_PROTECTION_2 loop on the card mesh, the same effect type StartReflectionVfx
 * starts, then ends at once.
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
				public class StopReflectionVfx : VfxBase
				{
					private readonly GameObject m_cardMesh;

					public StopReflectionVfx(GameObject cardMesh)
					{
						m_cardMesh = cardMesh;
					}

					public override void Play()
					{
						GameMgr.GetIns().GetEffectMgr().StopBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);
						this.IsEnd = true;
					}
				}
			}
		}
	}
}
