/*
 * Wraps one environment particle effect. Init creates the content prefab as a child Effect,
 * offsets it, records its foreground and filter renderers, and resets visibility, position, facing
 * and scale. Visibility and activation are separate states, and both go through the Effect's alpha
 * controller. Hiding drops alpha to zero while the object stays active. Deactivating may fade out
 * first and only disable the object when the fade ends. Scale is the product of a screen-dependent
 * factor and a per-effect factor, and it is recomputed whenever either factor changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class EnvironmentEffect : MonoBehaviour
	{
		#region Constants

		static readonly Vector3 EFFECT_POSITION = new Vector3(0f, -20f, 0f);

		#endregion


		#region Protected member variables

		protected Effect _effect;

		#endregion


		#region Private member variables

		float _fadeOutTime;

		/// <summary>
		/// Starts false, so the SetVisible(true) call in Init always gets past the early return and
		/// restores the materials' original alpha.
		/// </summary>
		bool _isVisible;

		float _screenDependentScale;
		float _scale;

		/// <summary>
		/// Renderers on the foreground or filter sorting layers. SetNonBackgroundLayer moves only
		/// their GameObjects and leaves the rest of the hierarchy on the layer given to SetLayer.
		/// </summary>
		IReadOnlyList<ParticleSystemRenderer> _nonBackgroundRenderers;

		#endregion


		#region Public member variables

		public bool IsLoop => _effect.IsLoop;
		public bool IsFilter { get; private set; }

		#endregion


		#region Public member methods

		public void Init(float fadeOutTime, GameObject contentPrefab)
		{
			_fadeOutTime = fadeOutTime;

			_effect = CreateEffect(gameObject, contentPrefab);
			_effect.transform.localPosition = EFFECT_POSITION;

			_nonBackgroundRenderers = _effect.Renderers.Where(x => x.sortingLayerName == SortingLayerName.FOREGROUND_LAYER || x.sortingLayerName == SortingLayerName.FILTER_LAYER).ToArray();
			// True when any renderer sits on the filter sorting layer. The manager uses it to
			// reparent the effect under its filter parent.
			IsFilter = _effect.Renderers.Any(x => x.sortingLayerName == SortingLayerName.FILTER_LAYER);

			SetVisible(true);
			SetPosition(0f, 0f);
			SetHorizontalDirection(true);
			SetScreenDependentScale(1f);
			SetScale(1f);
		}

		static Effect CreateEffect(GameObject parent, GameObject contentPrefab)
		{
			var go = NGUITools.AddChild(parent, contentPrefab);
			var effect = go.AddComponent<Effect>();
			effect.Init(go);
			return effect;
		}

		public void SetCustomizedActive(bool isActive)
		{
			var alphaController = _effect.AlphaController;
			// While a fade-out runs, the object is still active, so the activeSelf check cannot
			// tell the state. Activating stops the fade and falls through to reactivate and
			// restore alpha. A repeated deactivate returns, because the running fade will disable
			// the object itself.
			if (alphaController.IsFadingOut)
			{
				if (isActive)
				{
					alphaController.StopFadeOut(); // Set active then set alpha
				}
				else
				{
					return;
				}
			}
			else if (gameObject.activeSelf == isActive)
			{
				return;
			}

			if (isActive)
			{
				gameObject.SetActive(true);
				if (_isVisible)
				{
					alphaController.ResetAlpha();
				}
			}
			else
			{
				// A hidden effect is already at alpha zero, so it is disabled at once instead of
				// fading.
				if (_isVisible && _fadeOutTime > 0f)
				{
					alphaController.FadeOut(_fadeOutTime, () => gameObject.SetActive(false));
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
		}

		public void SetVisible(bool isVisible)
		{
			if (_isVisible == isVisible)
			{
				return;
			}

			var alphaController = _effect.AlphaController;
			_isVisible = isVisible;
			if (isVisible)
			{
				alphaController.ResetAlpha();
			}
			else
			{
				// Hiding during a fade-out drops the fade, and with it the callback that would
				// have disabled the object, so the object is disabled here directly.
				if (alphaController.IsFadingOut)
				{
					alphaController.StopFadeOut();
					gameObject.SetActive(false);
				}
				else
				{
					alphaController.SetAlpha(0f);
				}
			}
		}

		public void SetLayer(int layer)
		{
			gameObject.SetLayer(layer, true);
		}

		public void SetPosition(float? x, float? y)
		{
			var localPos = transform.localPosition;
			if (x.HasValue)
			{
				localPos.x = x.Value;
			}
			if (y.HasValue)
			{
				localPos.y = y.Value;
			}
			transform.localPosition = localPos;
		}

		public void SetHorizontalDirection(bool isDefaultDir)
		{
			var localEulerAngles = transform.localEulerAngles;
			// 180 degrees about y mirrors the effect horizontally.
			localEulerAngles.y = isDefaultDir ? 0f : 180f;
			transform.localEulerAngles = localEulerAngles;
		}

		public void SetScreenDependentScale(float scale)
		{
			_screenDependentScale = scale;
			UpdateScale();
		}

		public void SetScale(float scale)
		{
			_scale = scale;
			UpdateScale();
		}

		void UpdateScale()
		{
			// For example, a screen-dependent factor of 0.8 and a scale of 1.5 give 1.2 on x and
			// y; z stays 1.
			var totalScale = _screenDependentScale * _scale;
			transform.localScale = new Vector3(totalScale, totalScale, 1f);
		}

		public void SetNonBackgroundLayer(int layer)
		{
			foreach (var nonBackgroundRenderer in _nonBackgroundRenderers)
			{
				nonBackgroundRenderer.gameObject.layer = layer;
			}
		}

		public void Play()
		{
			_effect.Play();
		}

		public void PlayOnlyLoopPart()
		{
			_effect.PlayOnlyLoopPart();
		}

		public void Stop()
		{
			_effect.Stop();
		}

		#endregion
	}
}
