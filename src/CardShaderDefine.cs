using UnityEngine;

/// <summary>
/// カードのシェーダー
/// アセットバンドルから読んだカードのマテリアルは、シェーダーを実行環境で読み込み直したものに差し替える
/// (MyPageCenterCard / EffectMgr と同じ差し替え)。
/// </summary>
public static class CardShaderDefine
{
	public static void ReplaceShader(Material material)
	{
		if (material == null || material.shader == null)
		{
			return;
		}
		material.shader = Shader.Find(material.shader.name);
	}
}
