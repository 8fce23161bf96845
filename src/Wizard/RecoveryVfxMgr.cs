/*
 * Drops vfx registration while data recovery runs. Between StartDataRecovery and EndDataRecovery,
 * every immediate and sequential registration returns without reaching the base VfxMgr, so those
 * vfx are never queued or played later.
 */
namespace Wizard
{
	namespace Battle
	{
		namespace View
		{
			namespace Vfx
			{
				public class RecoveryVfxMgr : VfxMgr
				{
					/// <summary>
					/// False by default, so registrations pass through until StartDataRecovery is
					/// called.
					/// </summary>
					private bool m_isRecovering;

					public override void RegisterImmediateVfx<T>(T vfx)
					{
						if (m_isRecovering)
						{
							return;
						}
						base.RegisterImmediateVfx(vfx);
					}

					public override void RegisterSequentialVfx<T>(T vfx)
					{
						if (m_isRecovering)
						{
							return;
						}
						base.RegisterSequentialVfx(vfx);
					}

					public void StartDataRecovery()
					{
						m_isRecovering = true;
					}

					public void EndDataRecovery()
					{
						m_isRecovering = false;
					}
				}
			}
		}
	}
}
