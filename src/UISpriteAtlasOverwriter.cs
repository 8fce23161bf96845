using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a screen's sprites from another atlas (a mode's own look, as the quest and bingo
/// screens have): while enabled, every sprite under the target objects whose sprite the atlas
/// holds is drawn from it, sprites created later included; objects named as exceptions (dialogs
/// opened over the screen) keep theirs. Disabling gives every sprite its own atlas back.
/// </summary>
public class UISpriteAtlasOverwriter : MonoBehaviour
{
	/// <summary>
	/// An object whose sprites are overwritten: itself only, or with its children.
	/// </summary>
	public class TargetObject
	{
		public GameObject Target { get; private set; }
		public bool IsIncludeChildren { get; private set; }

		public TargetObject(GameObject target, bool isIncludeChildren)
		{
			Target = target;
			IsIncludeChildren = isIncludeChildren;
		}

		public UISprite[] GetSprites()
		{
			if (Target == null)
			{
				return new UISprite[0];
			}
			return IsIncludeChildren ? Target.GetComponentsInChildren<UISprite>(true) : Target.GetComponents<UISprite>();
		}
	}

	private UIAtlas _atlas;
	private readonly List<TargetObject> _targets = new List<TargetObject>();
	private readonly List<TargetObject> _exceptions = new List<TargetObject>();
	private readonly Dictionary<UISprite, UIAtlas> _originalAtlases = new Dictionary<UISprite, UIAtlas>();

	public void Init(UIAtlas atlas, IEnumerable<TargetObject> targets)
	{
		Undo();
		_atlas = atlas;
		_targets.Clear();
		_targets.AddRange(targets);
		Overwrite();
	}

	/// <summary>
	/// Keeps the sprites under these objects on their own atlas (those already overwritten get
	/// theirs back).
	/// </summary>
	public void AddExceptionObjects(IEnumerable<TargetObject> exceptions)
	{
		foreach (TargetObject exception in exceptions)
		{
			_exceptions.Add(exception);
			foreach (UISprite sprite in exception.GetSprites())
			{
				Restore(sprite);
			}
		}
	}

	private void OnEnable()
	{
		Overwrite();
	}

	private void LateUpdate()
	{
		Overwrite();
	}

	private void OnDisable()
	{
		Undo();
	}

	private void Overwrite()
	{
		if (_atlas == null || !enabled)
		{
			return;
		}
		HashSet<UISprite> excepted = new HashSet<UISprite>();
		foreach (TargetObject exception in _exceptions)
		{
			excepted.UnionWith(exception.GetSprites());
		}
		foreach (TargetObject target in _targets)
		{
			foreach (UISprite sprite in target.GetSprites())
			{
				if (excepted.Contains(sprite) || sprite.atlas == _atlas || _atlas.GetSprite(sprite.spriteName) == null)
				{
					continue;
				}
				if (!_originalAtlases.ContainsKey(sprite))
				{
					_originalAtlases.Add(sprite, sprite.atlas);
				}
				sprite.atlas = _atlas;
			}
		}
	}

	private void Restore(UISprite sprite)
	{
		UIAtlas original;
		if (_originalAtlases.TryGetValue(sprite, out original))
		{
			if (sprite != null)
			{
				sprite.atlas = original;
			}
			_originalAtlases.Remove(sprite);
		}
	}

	private void Undo()
	{
		foreach (KeyValuePair<UISprite, UIAtlas> pair in _originalAtlases)
		{
			if (pair.Key != null)
			{
				pair.Key.atlas = pair.Value;
			}
		}
		_originalAtlases.Clear();
	}
}
