/*
 * Extends PlayEffectVfx so that the effect's own CriAtomSource, if it has one, is played right
 * after the effect starts. The constructors only forward to the base.
 */
using System;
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
				public class PlayEffectAndSeVfx : PlayEffectVfx
				{
					/// <summary>
					/// Records how far Play got: 0 when there was no effect object, 1 when the
					/// object has no CriAtomSource, and 2 when the sound was started.
					/// </summary>
					public int NowStep
					{
						get;
						private set;
					}

					public PlayEffectAndSeVfx(System.Func<GameObject> getLoadedEffectObject, Transform baseTransform, bool isFollow = false, bool isFollowPosition = false, bool isFollowAll = false) : base(getLoadedEffectObject, baseTransform, isFollow, isFollowPosition, isFollowAll)
					{
					}

					public PlayEffectAndSeVfx(System.Func<GameObject> getLoadedEffectObject, Vector3 position, bool isFollow = false, bool isFollowPosition = false) : base(getLoadedEffectObject, position, isFollow, isFollowPosition)
					{
					}

					public PlayEffectAndSeVfx(System.Func<GameObject> getLoadedEffectObject, System.Func<Vector3> getPosition, bool isFollow = false, bool isFollowPosition = false, int layer = -1) : base(getLoadedEffectObject, getPosition, isFollow, isFollowPosition, layer)
					{
					}

					public override void Play()
					{
						// base.Play fills _effectObject, so it must run first. It leaves the
						// object null during recovery or when the loader returned null, and the
						// check below then stops before touching components.
						base.Play();
						this.NowStep = 0;
						if (this._effectObject == null)
						{
							return;
						}
						var eSource = this._effectObject.GetComponent<CriWare.CriAtomSource>();
						this.NowStep = 1;
						if (eSource != null)
						{
							this.NowStep = 2;
							eSource.Play();
						}
					}
				}
			}
		}
	}
}
