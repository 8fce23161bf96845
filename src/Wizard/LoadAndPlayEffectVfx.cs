/*
 * Builds an effect in two phases. A loading step waits for the named effect asset and passes the
 * loaded GameObject to a callback. A main step then plays that object and its sound together with
 * a timed wait. Both phases share one captured local: the loader writes the object into it, and
 * the player reads it through a lambda only when it plays, so it sees null unless loading has
 * already run. During recovery only LoadFileName is set and nothing is registered.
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
				public partial class LoadAndPlayEffectVfx : VfxWithLoadingSequential
				{
					public string LoadFileName
					{
						get;
						private set;
					}

					public WaitLoadEffectAndSetSeVfx WaitLoadEffectAndSetSeVfxData
					{
						get;
						private set;
					}

					public PlayEffectAndSeVfx PlayEffectAndSeVfxData
					{
						get;
						private set;
					}

					public LoadAndPlayEffectVfx(string fileName, string criSeName, Transform baseTransform, float waitTime)
					{
						// The lambda reads baseTransform.position each time it is called, so a
						// transform that moves between construction and play is placed where it is
						// at play time. A layer of -1 leaves the layer unchanged.
						this.Setup(fileName, criSeName, () => baseTransform.position, waitTime, -1);
					}

					public LoadAndPlayEffectVfx(string fileName, string criSeName, Transform baseTransform, float waitTime, bool isFollowAll)
					{
						this.Setup(fileName, criSeName, baseTransform, waitTime, isFollowAll);
					}

					/// <summary>
					/// Unlike the Transform overload, the position is captured by value here, so
					/// the effect always appears at this fixed point.
					/// </summary>
					public LoadAndPlayEffectVfx(string fileName, string criSeName, Vector3 position, float waitTime, int layer = -1)
					{
						this.Setup(fileName, criSeName, () => position, waitTime, layer);
					}

					public LoadAndPlayEffectVfx(string fileName, string criSeName, System.Func<Vector3> getPosition, float waitTime = 0f, int layer = -1)
					{
						this.Setup(fileName, criSeName, getPosition, waitTime, layer);
					}

					private void Setup(string fileName, string onePointName, System.Func<Vector3> getPosition, float waitTime, int layer = -1)
					{
						// Joins both names with a space, so "fx_a" and "se_b" give "fx_a se_b". It
						// is set before the recovery check, so it is filled even when nothing is
						// registered.
						this.LoadFileName = fileName + " " + onePointName;

						//コマンドからの再生なら、本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery)
						{
							return;
						}

						GameObject effectGameObject = null;
						this.WaitLoadEffectAndSetSeVfxData = new WaitLoadEffectAndSetSeVfx(fileName, onePointName, delegate(GameObject e)
						{
							effectGameObject = e;
						});
						this.RegisterToLoadingVfx(this.WaitLoadEffectAndSetSeVfxData);
						this.PlayEffectAndSeVfxData = new PlayEffectAndSeVfx(() => effectGameObject, getPosition, false, false, layer);
						// PlayEffectVfx.Play marks itself ended at once, so grouping it with
						// WaitVfx.Create(waitTime) is what keeps the main phase open for waitTime
						// seconds.
						this.RegisterToMainVfx(ParallelVfxPlayer.Create(new VfxBase[]
						{
							this.PlayEffectAndSeVfxData,
							WaitVfx.Create(waitTime)
						}));
					}

					private void Setup(string fileName, string onePointName, Transform transform, float waitTime, bool isFollowAll)
					{
						this.LoadFileName = fileName + " " + onePointName;

						//コマンドからの再生なら、本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery)
						{
							return;
						}

						GameObject effectGameObject = null;
						this.WaitLoadEffectAndSetSeVfxData = new WaitLoadEffectAndSetSeVfx(fileName, onePointName, delegate(GameObject e)
						{
							effectGameObject = e;
						});
						this.RegisterToLoadingVfx(this.WaitLoadEffectAndSetSeVfxData);
						// With isFollowAll set, FollowTarget later copies the transform's
						// position, rotation and scale (divided by 1.2) onto the effect. isFollow
						// and isFollowPosition stay false.
						this.PlayEffectAndSeVfxData = new PlayEffectAndSeVfx(() => effectGameObject, transform, false, false, isFollowAll);
						this.RegisterToMainVfx(ParallelVfxPlayer.Create(new VfxBase[]
						{
							this.PlayEffectAndSeVfxData,
							WaitVfx.Create(waitTime)
						}));
					}
				}
			}
		}
	}
}
