/*
 * Holds a shader quality level, Middle by default, and a bStartScene flag. Other components set
 * the flag through StartScene and poll it, as SetTransformLight does.
 */
using System;
using UnityEngine;

public class ShaderLevelMgr : MonoBehaviour
{
	[Serializable]
	public enum EShaderLevel
	{
		None = -1,
		Low = 0,
		Middle = 1,
		High = 2
	}

	public ShaderLevelMgr.EShaderLevel ShaderLevel = ShaderLevelMgr.EShaderLevel.Middle;

	public bool bStartScene;

	public void StartScene(bool bFlag)
	{
		bStartScene = bFlag;
	}
}
