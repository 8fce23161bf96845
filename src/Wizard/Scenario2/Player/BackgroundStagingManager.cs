/*
 * Picks and runs one background staging at a time, an animated prefab that the scene's background
 * children are reparented under. Stagings are loaded from Resources by prefab name, or by image
 * name through a serialized table. Each is created once, initialised with the shared managers and
 * cached. A priority rule lets staging commands hold their choice against background commands
 * until the null staging, which does nothing, is chosen again. Init must run first: it captures
 * the children to move and selects the null staging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
	/// <summary>
	/// Serialized pairing of one staging prefab with the background image names it is chosen for.
	/// </summary>
	[System.Serializable]
	public class BackgroundStagingAndImageName
	{
		public string StagingPrefabName
		{
			get
			{
				return this._staging.name;
			}
		}

		public IReadOnlyList<string> ImageNames
		{
			get
			{
				return this._imageNames;
			}
		}

		[SerializeField]
		private BackgroundStagingBase _staging;

		[SerializeField]
		private string[] _imageNames;
	}

	/// <summary>
	/// Base for stagings. Init stores the managers, runs the subclass setup and then Stop, so each
	/// staging starts stopped.
	/// </summary>
	public abstract class BackgroundStagingBase : MonoBehaviour
	{
		protected BackgroundManager BackgroundManager { get; private set; }

		protected EnvironmentEffectManager EnvironmentEffectManager { get; private set; }

		protected SeManager SeManager { get; private set; }

		public List<IResourceHandle> ResourceHandles { get; } = new List<IResourceHandle>();

		/// <summary>
		/// Parent that the manager moves the background children under while this staging is
		/// current.
		/// </summary>
		public Transform JointTransform
		{
			get
			{
				return _jointTransform;
			}
		}

		[SerializeField]
		private Transform _jointTransform;

		public void Init(BackgroundStagingInitParameter parameter)
		{
			BackgroundManager = parameter.BackgroundManager;
			EnvironmentEffectManager = parameter.EnvironmentEffectManager;
			SeManager = parameter.SeManager;
			DerivedInit();
			Stop();
		}

		protected abstract void DerivedInit();

		public abstract void Play();

		public abstract void Stop();
	}

	public class BackgroundStagingInitParameter
	{
		public BackgroundManager BackgroundManager { get; }

		public EnvironmentEffectManager EnvironmentEffectManager { get; }

		public SeManager SeManager { get; }

		public BackgroundStagingInitParameter(BackgroundManager backgroundManager, EnvironmentEffectManager environmentEffectManager, SeManager seManager)
		{
			BackgroundManager = backgroundManager;
			EnvironmentEffectManager = environmentEffectManager;
			SeManager = seManager;
		}
	}

	public class BackgroundStagingManager : MonoBehaviour
	{
		/// <summary>
		/// Higher values win; a change is accepted only at the current priority or above.
		/// </summary>
		private enum ChangePriority
		{
			Min = 0,
			BackgroundCommand = 1,
			StagingCommand = 2
		}

		[SerializeField]
		private BackgroundStagingBase _nullStagingPrefab;

		[SerializeField]
		private BackgroundStagingAndImageName[] _stagingAndImageNameList;

		private BackgroundStagingInitParameter _stagingInitParameter;

		private IReadOnlyCollection<Transform> _childTransforms;

		private readonly Dictionary<string, BackgroundStagingBase> _stagingDict = new Dictionary<string, BackgroundStagingBase>();

		private BackgroundStagingBase _nullStaging;

		private BackgroundStagingBase _currentStaging;

		private ChangePriority _currentPriority;

		public void Init(BackgroundManager backgroundManager, EnvironmentEffectManager environmentEffectManager, SeManager seManager)
		{
			_stagingInitParameter = new BackgroundStagingInitParameter(backgroundManager, environmentEffectManager, seManager);
			// Captured before the null staging is created, since CreateStaging adds each instance
			// as a child of this object; otherwise the stagings themselves would be reparented.
			_childTransforms = GetChildTransforms(base.transform);
			_nullStaging = CreateOrGetStagingByPrefabName(_nullStagingPrefab.name);
			ChangeStaging(ChangePriority.Min, _nullStaging);
		}

		public BackgroundStagingBase CreateOrGetStagingByPrefabName(string prefabName)
		{
			// Null comes from GetStagingPrefabNameMatchImageName when no table entry matches.
			if (prefabName == null)
			{
				return _nullStaging;
			}
			BackgroundStagingBase cachedStaging;
			if (_stagingDict.TryGetValue(prefabName, out cachedStaging))
			{
				return cachedStaging;
			}
			BackgroundStagingBase backgroundStagingBase = CreateStaging(base.gameObject, prefabName, _stagingInitParameter);
			if (backgroundStagingBase == null)
			{
				// A prefab that fails to load falls back to the null staging, which is cached
				// under that name so the load is not retried.
				backgroundStagingBase = _nullStaging;
			}
			_stagingDict.Add(prefabName, backgroundStagingBase);
			return backgroundStagingBase;
		}

		public BackgroundStagingBase CreateOrGetStagingByImageName(string imageName)
		{
			return CreateOrGetStagingByPrefabName(GetStagingPrefabNameMatchImageName(imageName));
		}

		private string GetStagingPrefabNameMatchImageName(string imageName)
		{
			if (imageName == null)
			{
				return null;
			}
			// If several entries list the image, the first one wins.
			BackgroundStagingAndImageName backgroundStagingAndImageName = _stagingAndImageNameList.FirstOrDefault((BackgroundStagingAndImageName x) => x.ImageNames.Contains(imageName));
			if (backgroundStagingAndImageName == null)
			{
				return null;
			}
			return backgroundStagingAndImageName.StagingPrefabName;
		}

		private static BackgroundStagingBase CreateStaging(GameObject parent, string prefabName, BackgroundStagingInitParameter initParameter)
		{
			GameObject prefab = Resources.Load(GetStagingPrefabPath(prefabName)) as GameObject;
			if (prefab == null)
			{
				return null;
			}
			GameObject stagingObject = NGUITools.AddChild(parent, prefab);
			BackgroundStagingBase staging = stagingObject.GetComponent<BackgroundStagingBase>();
			// Init, which ends in Stop, runs while the new instance is still active; the instance
			// is then hidden until chosen.
			staging.Init(initParameter);
			staging.gameObject.SetActive(false);
			GameObjectExtension.SetLayer(staging.gameObject, parent.layer, true);
			return staging;
		}

		public void ChangeStagingByStagingCommand(BackgroundStagingBase staging)
		{
			ChangeStaging(ChangePriority.StagingCommand, staging);
		}

		public void ChangeStagingByBackgroundCommand(BackgroundStagingBase staging)
		{
			ChangeStaging(ChangePriority.BackgroundCommand, staging);
		}

		private void ChangeStaging(ChangePriority priority, BackgroundStagingBase newStaging)
		{
			// Example: a staging command sets priority 2, and a later background command (priority
			// 1) is ignored. This holds until a staging command selects the null staging, which
			// drops the priority back to Min. Reselecting the current staging does nothing.
			if (priority >= _currentPriority && _currentStaging != newStaging)
			{
				BackgroundStagingBase currentStaging = _currentStaging;
				if (currentStaging != null)
				{
					currentStaging.Stop();
				}
				newStaging.gameObject.SetActive(true);
				newStaging.Play();
				// Children move to the new joint before the old staging is hidden, so they never
				// sit under an inactive old parent.
				ChangeParent(_childTransforms, newStaging.JointTransform);
				if (currentStaging != null)
				{
					currentStaging.gameObject.SetActive(false);
				}
				_currentStaging = newStaging;
				_currentPriority = ((!(newStaging == _nullStaging)) ? priority : ChangePriority.Min);
			}
		}

		public void OnChangeBackground(string imageName)
		{
			// Restarts the current staging from its beginning; the image name is not used.
			_currentStaging.Stop();
			_currentStaging.Play();
		}

		private static Transform[] GetChildTransforms(Transform parentTransform)
		{
			int childCount = parentTransform.childCount;
			Transform[] childTransforms = new Transform[childCount];
			for (int i = 0; i < childCount; i++)
			{
				childTransforms[i] = parentTransform.GetChild(i);
			}
			return childTransforms;
		}

		private static void ChangeParent(IReadOnlyCollection<Transform> targetTransforms, Transform parentTransform)
		{
			foreach (Transform targetTransform in targetTransforms)
			{
				ChangeParent(targetTransform, parentTransform);
			}
		}

		private static void ChangeParent(Transform targetTransform, Transform parentTransform)
		{
			targetTransform.parent = parentTransform;
			// Each child is snapped to the joint's origin.
			targetTransform.localPosition = Vector3.zero;
		}

		private static string GetStagingPrefabPath(string prefabName)
		{
			return "UI/LayoutParts/Scenario2/Scene/BackgroundStaging/" + prefabName;
		}
	}
}
