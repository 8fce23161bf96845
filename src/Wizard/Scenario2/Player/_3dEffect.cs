/*
 * Effect wraps an instantiated particle prefab. It gathers the prefab's particle systems, enabled
 * renderers, their materials and animations, and it plays them, stops them or jumps to their
 * looping part. It releases the materials and loaded assets when destroyed. EffectAlphaController
 * sets the alpha of those materials, either at once or as a linear fade-out driven from its own
 * Update; the wrappers check IsFadingOut to decide how to activate or deactivate. _3dEffect owns
 * one Effect as a child and offers per-axis position and rotation, uniform scale and fading
 * activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class Effect : MonoBehaviour
	{
		#region Constants

		private static readonly float LOOP_PART_SIMULATE_TIME = 5f;

		#endregion


		#region Private member variables

		/// <summary>
		/// Paths returned by SetUIParticleShader, handed back to the resources manager in
		/// OnDestroy.
		/// </summary>
		private List<string> _loadedAssetPaths;
		private ParticleSystem _particleSystem;
		private IReadOnlyList<ParticleSystem> _loopParticleSystems;
		private IReadOnlyList<ParticleSystemRenderer> _renderers;
		private IReadOnlyList<Material> _materials;
		private IReadOnlyList<Animation> _animations;

		#endregion


		#region Public member variables

		public IReadOnlyList<ParticleSystemRenderer> Renderers => _renderers;
		public EffectAlphaController AlphaController { get; private set; }
		public bool IsLoop => _loopParticleSystems.Any();

		#endregion


		#region MonoBehaviour methods

		void OnDestroy()
		{
			DestroyMaterials();
			UnloadAssets();
		}

		#endregion


		#region Private methods

		void DestroyMaterials()
		{
			if (_materials != null)
			{
				foreach (var material in _materials)
				{
					UnityEngine.Object.Destroy(material);
				}
				_materials = null;
			}
		}

		void UnloadAssets()
		{
			if (_loadedAssetPaths != null)
			{
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadedAssetPaths);
				_loadedAssetPaths = null;
			}
		}

		#endregion


		#region Public methods

		public void Init(GameObject effectObject)
		{
			//  HD Profile
			//  配置するパーティクルの文言を、2DView と IntroView で共用しているため、2DView と同じスケールで表示されてしまっている
			//  スケールを戻す
			var uiScale = UIManager.GetInstance().UIManagerRoot.transform.localScale;
			// The inverse of the UI root's scale; for example, a root scale of 0.5 gives this
			// object a scale of 2.
			effectObject.transform.localScale = new Vector3(1f / uiScale.x, 1f / uiScale.y, 1f / uiScale.z);

			_loadedAssetPaths = GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectObject, () =>
			{
				effectObject.SetActive(true);
			}, false, false);
			_particleSystem = effectObject.GetComponent<ParticleSystem>();
			// Only renderers enabled at Init time are kept. Alpha, sorting layer and the wrappers'
			// non-background filtering all work on this list.
			_renderers = effectObject.GetComponentsInChildren<ParticleSystemRenderer>().Where(x => x.enabled).ToArray();
			// Renderer.materials returns per-renderer material instances, which is why
			// DestroyMaterials destroys them in OnDestroy.
			_materials = _renderers.SelectMany(x => x.materials).ToArray();
			// The root's own particle system is excluded, so IsLoop and PlayOnlyLoopPart depend
			// only on looping children.
			_loopParticleSystems = effectObject.GetComponentsInChildren<ParticleSystem>().Where(x => x.gameObject != effectObject && x.main.loop).ToArray();
			// The controller's Init snapshots each material's current alpha as the value
			// ResetAlpha later restores.
			AlphaController = gameObject.AddComponent<EffectAlphaController>();
			AlphaController.Init(_materials);
			_animations = effectObject.GetComponentsInChildren<Animation>().ToArray();
		}

		public void SetSortingLayer(string layerName)
		{
			foreach (var renderer in _renderers)
			{
				renderer.sortingLayerName = layerName;
			}
		}

		public void Play()
		{
			_particleSystem.Play(true);
		}

		public void PlayOnlyLoopPart()
		{
			foreach (var loopParticleSystem in _loopParticleSystems)
			{
				// Simulates 5 seconds, with children and a restart, so the loop starts already
				// filled with particles; Play then keeps it running.
				loopParticleSystem.Simulate(LOOP_PART_SIMULATE_TIME, true, true);
				loopParticleSystem.Play(true);
			}
			foreach (var animation in _animations)
			{
				foreach (AnimationState state in animation)
				{
					// Setting each state's time to its length jumps the animations to their end.
					state.time = state.length;
				}
			}
		}

		public void Stop()
		{
			// Clears live particles as well as stopping emission, so the effect disappears at once
			// instead of dying out.
			_particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
		}

		#endregion
	}
	
	public class EffectAlphaController : MonoBehaviour
	{
		#region Private nested classes

		class MaterialAlphaController
		{
			readonly Material _material;
			readonly float _originalAlpha;

			public float CurrentAlpha => _material.color.a;

			public MaterialAlphaController(Material material)
			{
				_material = material;
				_originalAlpha = material.color.a;
			}

			public void SetAlpha(float alpha)
			{
				var color = _material.color;
				color.a = alpha;
				_material.color = color;
			}

			public void ResetAlpha()
			{
				SetAlpha(_originalAlpha);
			}
		}

		class FadeOutController
		{
			#region Private member variables

			readonly IReadOnlyList<MaterialAlphaController> _materialAlphaControllers;
			readonly IReadOnlyList<float> _startAlphas;
			readonly float _fadeOutTime;
			readonly Action _onFinish;

			float _elapsedTime;

			#endregion


			#region Properties

			public bool IsFinished { get; private set; }

			#endregion


			#region Constructors

			public FadeOutController(IReadOnlyList<MaterialAlphaController> materialAlphaControllers, float time, Action finishCallback)
			{
				_materialAlphaControllers = materialAlphaControllers;
				// Start alphas are snapshotted here, so a fade begun part-way ramps down from the
				// current alpha, not the original one.
				_startAlphas = materialAlphaControllers.Select(x => x.CurrentAlpha).ToArray();
				_fadeOutTime = time;
				_onFinish = finishCallback;
			}

			#endregion


			#region Public methods

			public void Update(float deltaTime)
			{
				if (IsFinished)
				{
					return;
				}
				_elapsedTime += deltaTime;
				var remainingTime = Mathf.Max(_fadeOutTime - _elapsedTime, 0f);
				// Linear ramp: with a fade time of 2 and a start alpha of 0.8, after 0.5 seconds
				// the ratio is 0.75 and the alpha is 0.6. _fadeOutTime is never zero here, because
				// FadeOut only builds this controller for positive times.
				var ratio = remainingTime / _fadeOutTime;
				for (var index = 0; index < _materialAlphaControllers.Count; index++)
				{
					_materialAlphaControllers[index].SetAlpha(_startAlphas[index] * ratio);
				}
				// Mathf.Max clamps the remaining time to exactly 0. So this test is met on the
				// first frame past the end, the alphas land at 0, and IsFinished blocks further
				// calls to the callback.
				if (remainingTime == 0f)
				{
					IsFinished = true;
					_onFinish.Call();
				}
			}

			#endregion
		}

		#endregion


		#region Private member variables

		IReadOnlyList<MaterialAlphaController> _materialAlphaControllers;
		FadeOutController _fadeOutController;

		#endregion


		#region Public member variables

		/// <summary>
		/// True from a FadeOut with a positive time until the fade finishes or StopFadeOut is
		/// called.
		/// </summary>
		public bool IsFadingOut => _fadeOutController != null;

		#endregion


		#region MonoBehaviour methods

		void Update()
		{
			UpdateFadeOut(Time.deltaTime);
		}

		#endregion


		#region Private methods

		static MaterialAlphaController[] CreateMaterialAlphaControllers(IReadOnlyList<Material> materials)
		{
			return materials.Select(x => new MaterialAlphaController(x)).ToArray();
		}

		#endregion


		#region Public methods

		public void Init(IReadOnlyList<Material> materials)
		{
			_materialAlphaControllers = CreateMaterialAlphaControllers(materials);
		}

		public void SetAlpha(float alpha)
		{
			foreach (var controller in _materialAlphaControllers)
			{
				controller.SetAlpha(alpha);
			}
		}

		public void ResetAlpha()
		{
			foreach (var controller in _materialAlphaControllers)
			{
				controller.ResetAlpha();
			}
		}

		public void FadeOut(float time, Action finishCallback)
		{
			if (time > 0f)
			{
				// Replaces any running fade; the new one starts from the current alphas.
				_fadeOutController = new FadeOutController(_materialAlphaControllers, time, () => finishCallback.Call());
			}
			else
			{
				// A non-positive time ends the fade at once without a controller, so IsFadingOut
				// stays false.
				SetAlpha(0f);
				finishCallback.Call();
			}
		}

		public void StopFadeOut()
		{
			// Leaves the alphas where the fade left them; callers restore them with ResetAlpha or
			// SetAlpha.
			_fadeOutController = null;
		}

		void UpdateFadeOut(float deltaTime)
		{
			if (_fadeOutController != null)
			{
				_fadeOutController.Update(deltaTime);
				if (_fadeOutController.IsFinished)
				{
					// The finish callback ran inside Update above, while IsFadingOut was still
					// true; it turns false only here.
					_fadeOutController = null;
				}
			}
		}

		#endregion
	}

	public class _3dEffect : MonoBehaviour
	{
		#region Protected member variables

		protected Effect _effect;

		#endregion


		#region Private member variables

		float _fadeOutTime;

		#endregion


		#region Public member variables

		public bool IsLoop => _effect.IsLoop;

		#endregion


		#region Public member methods

		public void Init(float fadeOutTime, GameObject contentPrefab)
		{
			_fadeOutTime = fadeOutTime;

			_effect = CreateEffect(gameObject, contentPrefab);

			SetPosition(0f, 0f, 0f);
			SetRotation(0f, 0f, 0f);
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
			// During a fade the object is still active. So activating stops the fade and proceeds,
			// and a repeated deactivate returns to let the fade finish.
			if (alphaController.IsFadingOut)
			{
				if (isActive)
				{
					alphaController.StopFadeOut();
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
				alphaController.ResetAlpha();
			}
			else
			{
				// There is no visibility state here, so any positive fade time fades before
				// disabling.
				if (_fadeOutTime > 0f)
				{
					alphaController.FadeOut(_fadeOutTime, () => gameObject.SetActive(false));
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
		}

		public void SetLayer(int layer)
		{
			gameObject.SetLayer(layer, true);
		}

		/// <summary>
		/// Null axes keep their current value; for example, SetPosition(null, 5f, null) changes
		/// only y.
		/// </summary>
		public void SetPosition(float? x, float? y, float? z)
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
			if (z.HasValue)
			{
				localPos.z = z.Value;
			}
			transform.localPosition = localPos;
		}

		public void SetRotation(float? x, float? y, float? z)
		{
			var localEulerAngles = transform.localEulerAngles;
			if (x.HasValue)
			{
				localEulerAngles.x = x.Value;
			}
			if (y.HasValue)
			{
				localEulerAngles.y = y.Value;
			}
			if (z.HasValue)
			{
				localEulerAngles.z = z.Value;
			}
			transform.localEulerAngles = localEulerAngles;
		}

		public void SetScale(float scale)
		{
			// Unlike the other wrappers, z is scaled too.
			transform.localScale = new Vector3(scale, scale, scale);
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
