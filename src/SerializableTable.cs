/*
 * Declares a serializable table from string keys to Materials, with EffectPair as its row type. It
 * also declares a component that holds one such table and walks its rows on Awake.
 */
using Serialize;
using System.Collections.Generic;
using UnityEngine;

#region// EffectTable

[System.Serializable]
public class EffectTable : TableBase<string, UnityEngine.Material, EffectPair>
{
}

[System.Serializable]
public class EffectPair : KeyAndValue<string, UnityEngine.Material>
{
	public EffectPair(string key, UnityEngine.Material mat) : base(key, mat) { }
}

#endregion

public class SerializableTable : MonoBehaviour
{
	public EffectTable EffectDict;

	void Awake()
	{
		foreach (KeyValuePair<string, Material> row in EffectDict.GetTable())
		{
		}
	}
}
