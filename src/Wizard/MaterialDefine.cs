/*
 * Builds NGUI stencil mask materials from the Unlit/UIMask shader, setting _StencilMask to the
 * given value (default 1).
 */
using UnityEngine;

namespace Wizard
{
	public static class MaterialDefine
	{
		/// <summary>
		/// NGUI使用時にステンシルマテリアルを作るもの
		/// </summary>
        public static Material CreateNguiStencilMaskMaterial(int stencil = 1)
        {
            var mat = new Material(Shader.Find("Unlit/UIMask"));
            mat.SetInt("_StencilMask", stencil);
            return mat;
        }
	}
}
