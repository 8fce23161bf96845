/*
 * Plays a one-shot reflection effect just off the card mesh, then starts the STT_LOOP_PROTECTION_2
 * loop on the mesh and ends at once. Unlike ProtectionClassStartVfx, it does not check for a loop
 * that is already running before starting one.
 */
using UnityEngine;
// using Wizard.Battle.Data; (no such namespace; nothing here used it)

namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class StartReflectionVfx : VfxBase
				{
					private readonly GameObject m_cardMesh;

					/// <summary>
					/// リフレクションエフェクトのオフセット
					/// </summary>
					private readonly Vector3 EFFECT_OFFSET_FROM_MESH = new Vector3(0.00f, 0.00f, -0.01f);

					public StartReflectionVfx(GameObject cardMesh)
					{
						m_cardMesh = cardMesh;
					}

					public override void Play()
					{
						GameMgr.GetIns().GetEffectMgr().Start(EffectMgr.EffectType.STT_ACT_REFLECTION_1, m_cardMesh.transform.position + this.EFFECT_OFFSET_FROM_MESH, null);
						GameMgr.GetIns().GetEffectMgr().StartBuff(EffectMgr.EffectType.STT_LOOP_PROTECTION_2, m_cardMesh);
						this.IsEnd = true;
					}
				}
			}
		}
	}
}
