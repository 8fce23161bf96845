/*
 * Loads a Resources text asset by path and parses its JSON as a top-level array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class JsonMgr {
	public static IList GetJSON(string JSONName) {
		TextAsset tJsonText = UnityEngine.Object.Instantiate(Resources.Load(JSONName)) as TextAsset;
		return (IList)Json.Deserialize(tJsonText.text);
	}
}
