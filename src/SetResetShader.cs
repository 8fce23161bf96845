/*
 * At start, reassigns the shaders of the listed materials by looking them up again by name. Mode 0
 * reloads every material's current shader. Mode 1 reads the main texture's name: sleeve_1 reloads
 * its shader, and sleeve_2 to sleeve_6 switch to Custom/Card/Unlit Diffuse. Any other mode does
 * nothing.
 */
using System;
using UnityEngine;

public class SetResetShader : MonoBehaviour
{
	public Material[] matResetMaterials;

	public int iMode;

	public void Start()
	{
		OnUpdate(true);
	}

	public void OnUpdate(bool bReset)
	{
		if (!bReset)
		{
			return;
		}
		bReset = false;
		int mode = iMode;
		if (mode != 0)
		{
			if (mode != 1)
			{
				return;
			}
			foreach (Material material in matResetMaterials)
			{
				// The material is skipped when it is null or its main texture isn't a Texture2D.
				if (!(material == null) && (material.GetTexture("_MainTex") as Texture2D) != null)
				{
					switch (((UnityEngine.Object)(material.GetTexture("_MainTex") as Texture2D)).name.ToString().Replace(" (UnityEngine.Shader)", ""))
					{
					case "sleeve_1":
					{
						string shaderName = ((UnityEngine.Object)material.shader).ToString().Replace(" (UnityEngine.Shader)", "");
						material.shader = Shader.Find(shaderName);
						break;
					}
					case "sleeve_2":
					case "sleeve_3":
					case "sleeve_4":
					case "sleeve_5":
					case "sleeve_6":
						material.shader = Shader.Find("Custom/Card/Unlit Diffuse");
						break;
					}
				}
			}
			return;
		}
		foreach (Material material in matResetMaterials)
		{
			try
			{
				// The shader's ToString carries a type suffix, which is stripped to leave the name
				// for Shader.Find. The empty catch skips null entries and any other failure, and
				// moves on to the next material.
				string shaderName = ((UnityEngine.Object)material.shader).ToString().Replace(" (UnityEngine.Shader)", "");
				material.shader = Shader.Find(shaderName);
			}
			catch
			{
			}
		}
	}
}
