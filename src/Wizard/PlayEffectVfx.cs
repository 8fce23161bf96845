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
				/// <summary>
				/// Plays a preloaded effect GameObject. The constructors store how to fetch the
				/// object and its position, along with follow flags. Play fetches the object,
				/// activates and places it, optionally changes its layer, starts its Effect
				/// component and then ends at once. After that the owner calls UpdateEffect
				/// repeatedly; it moves the object according to the flags and destroys it once
				/// Effect.IsPlay() is false, which sets IsEffectEnd. During recovery the
				/// constructors store nothing and Play does nothing.
				/// </summary>
				public class PlayEffectVfx : VfxBase, IEffectVfx
				{
					/// <summary>
					/// Separate from IsEnd: IsEnd turns true as soon as Play has started the
					/// effect, while this turns true only when the object is destroyed or was never
					/// obtained.
					/// </summary>
					public bool IsEffectEnd
					{
						get;
						private set;
					}

					public bool IsFollow
					{
						get;
						private set;
					}

					public bool IsFollowPosition
					{
						get;
						private set;
					}

					public bool IsFollowAll
					{
						get;
						private set;
					}

					private System.Func<GameObject> _getLoadedEffectObject;

					private System.Func<Vector3> _getPosition;

					protected GameObject _effectObject;

					private Effect _effect;

					/// <summary>
                    /// もし基準となるTransformに追従する場合、そのTransformを置く
                    /// </summary>
                    private Transform _targetTransform;

					/// <summary>
					/// もし特定のレイヤーに変更させたい場合指定する
					/// </summary>
					private int LAYER = -1;

					public System.Func<GameObject> GetLoadedGameObject
					{
						get
						{
							return this._getLoadedEffectObject;
						}
					}

					public PlayEffectVfx(System.Func<GameObject> getLoadedEffectObject, Transform baseTransform, bool isFollow = false, bool isFollowPosition = false, bool isFollowAll = false)
					{
						//コマンドからの再生なら、リカバリー中は本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery)
						{
							return;
						}
						this.IsFollow = isFollow;
						this.IsFollowPosition = isFollowPosition;
						this.IsFollowAll = isFollowAll;
						this._targetTransform = baseTransform;
						this.LAYER = -1;
						// Reads the transform's position when called, not now. The layer is fixed
						// at -1 for this overload, so Play never changes the layer.
						this.Setup(getLoadedEffectObject, () => baseTransform.position);
					}

					/// <summary>
					/// _targetTransform is null here, so IsFollow does nothing. Only
					/// IsFollowPosition re-applies the fixed position.
					/// </summary>
					public PlayEffectVfx(System.Func<GameObject> getLoadedEffectObject, Vector3 position, bool isFollow = false, bool isFollowPosition = false)
					{
						//コマンドからの再生なら、リカバリー中は本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery)
						{
							return;
						}
						this.IsFollow = isFollow;
						this.IsFollowPosition = isFollowPosition;
						this._targetTransform = null;
						this.LAYER = -1;
						this.Setup(getLoadedEffectObject, () => position);
					}

					public PlayEffectVfx(System.Func<GameObject> getLoadedEffectObject, System.Func<Vector3> getPosition, bool isFollow = false, bool isFollowPosition = false, int layer = -1)
					{
						//コマンドからの再生なら、リカバリー中は本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery)
						{
							return;
						}
						this.IsFollow = isFollow;
						this.IsFollowPosition = isFollowPosition;
						this._targetTransform = null;
						this.LAYER = layer;
						this.Setup(getLoadedEffectObject, getPosition);
					}

					/// <summary>
					/// Repeats the recovery check that every constructor has already made before
					/// calling here.
					/// </summary>
					private void Setup(System.Func<GameObject> getLoadedEffectObject, System.Func<Vector3> getPosition)
					{
						//コマンドからの再生なら、本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery)
						{
							return;
						}
						this._getLoadedEffectObject = getLoadedEffectObject;
						this._getPosition = getPosition;
					}

					public override void Play()
					{
						//コマンドからの再生なら、本来の処理が起動しないように。
						if (BattleManagerBase.GetIns().IsRecovery)
						{
							return;
						}
						base.Play();
						// The loader is called at play time rather than at construction, so it can
						// return an object that a loading step delivered after this vfx was built.
						this._effectObject = this._getLoadedEffectObject();
						if (this._effectObject == null)
						{
							// With no object the vfx still ends, and a later UpdateEffect sets
							// IsEffectEnd through its null check.
							this.IsEnd = true;
							return;
						}
						this._effectObject.SetActive(true);
						this._effectObject.transform.position = this._getPosition();
						// -1 is the marker for keeping the prefab's own layer.
						if (LAYER != -1)
						{
							this._effectObject.SetLayer(LAYER, true);
						}
						// The effect object must carry an Effect component; RemoveCheck and
						// DestroyEffect use this reference later.
						this._effect = this._effectObject.GetComponent<Effect>();
						this._effect.Play();
						this.IsEnd = true;
					}

					/// <summary>
					/// エフェクトの更新
					/// </summary>
					public void UpdateEffect()
					{
						// _effectObject is assigned only in Play. Calling this before Play, or
						// when no object loaded, therefore reports the effect as ended straight
						// away.
						if (this._effectObject == null)
						{
							this.IsEffectEnd = true;
							return;
						}
						this.FollowTarget();
						this.RemoveCheck();
					}

                    /// <summary>
                    /// 削除判定
                    /// </summary>
                    public void RemoveCheck()
					{
						// Relies on _effect having been set by Play; UpdateEffect's null check is
						// what keeps this from running without an object.
						if (this._effect.IsPlay())
						{
							return;
						}
						this.DestroyEffect();
					}

                    /// <summary>
                    /// エフェクトを対象に追従する
                    /// </summary>
                    public void FollowTarget()
					{
						// The three checks run in order, and each later one overwrites position.
						// If IsFollow and IsFollowPosition are both set, _getPosition wins. Under
						// IsFollowAll a target scale of (1.2,1.2,1.2) gives the effect (1,1,1).
						if (this.IsFollow && this._targetTransform != null)
						{
							this._effectObject.transform.position = this._targetTransform.position;
						}
						if (this.IsFollowPosition && this._getPosition != null)
						{
							this._effectObject.transform.position = this._getPosition();
						}
						if (this.IsFollowAll && this._targetTransform != null)
						{
							this._effectObject.transform.position = this._targetTransform.position;
							this._effectObject.transform.localScale = this._targetTransform.localScale / 1.2f;
							this._effectObject.transform.rotation = this._targetTransform.rotation;
						}
					}

					/// <summary>
					/// エフェクトを削除する
					/// </summary>
					public void DestroyEffect()
					{
						// _effect was taken from _effectObject, so this destroys the same
						// GameObject that Play activated.
						UnityEngine.Object.Destroy(this._effect.gameObject);
						this.IsEffectEnd = true;
					}
				}
			}
		}
	}
}
