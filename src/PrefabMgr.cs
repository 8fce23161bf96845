using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the prefabs loaded from Resources by path, so screens and effects can clone them.
/// </summary>
public class PrefabMgr
{
	private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();

	public void Load(string path)
	{
		if (!_prefabs.ContainsKey(path) || _prefabs[path] == null)
		{
			_prefabs[path] = Resources.Load<GameObject>(path);
		}
	}

	//! 非同期読み込み.
	public IEnumerator LoadAync(string path)
	{
		if (_prefabs.ContainsKey(path) && _prefabs[path] != null)
		{
			yield break;
		}
		ResourceRequest request = Resources.LoadAsync<GameObject>(path);
		yield return request;
		_prefabs[path] = request.asset as GameObject;
	}

	//! 読み込み済みのプレハブ (loaded now when it was not).
	public GameObject Get(string path)
	{
		Load(path);
		return _prefabs[path];
	}

	public void UnLoad(string path)
	{
		_prefabs.Remove(path);
	}

	//! プレハブから生成.
	public GameObject CreateIns(string path)
	{
		GameObject prefab = Get(path);
		return prefab != null ? Object.Instantiate(prefab) : null;
	}

	//! 親の子として複製.
	public GameObject CloneObjectToParent(GameObject prefab, GameObject parent)
	{
		return NGUITools.AddChild(parent, prefab);
	}
}
