/*
 * Character variant of the offset setter. Position and texture offset are scaled only by
 * _characterSize, with no frame or vertical factor and no cross drawing. Both directions do
 * nothing while no material is set, and SetMaterial ignores its offset and isFrame arguments.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MypageShaderMaterialOffsetSetter : CardShaderMaterialOffsetSetter
{
	private float _characterSize = 1f;

	/// <summary>
	/// The placement uses this value only on the next UpdatePosition, so set it before SetMaterial.
	/// Update also uses it for later offset changes.
	/// </summary>
	public void SetCharacterSize(float size)
	{
		_characterSize = size;
	}

	private void Update()
	{
		if (!(_previewMaterial == null))
		{
			Vector3 localPosition = base.transform.localPosition;
			if (localPosition.x != _centerPointX || localPosition.y != _centerPointY)
			{
				_centerPointX = localPosition.x;
				_centerPointY = localPosition.y;
				// Example: size 2, tiling (1,1) and position (0.4, -0.2) give an offset of (-0.2,
				// 0.1).
				float x = (0f - localPosition.x) / _characterSize * _tiling.x;
				float y = (0f - localPosition.y) / _characterSize * _tiling.y;
				_offset = new Vector2(x, y);
				_previewMaterial.SetTextureOffset("_" + _fieldName + "Tex", _offset);
			}
		}
	}

	public override void SetMaterial(Material mat, string fieldName, Vector2 offset, bool isFrame)
	{
		_previewMaterial = mat;
		_fieldName = fieldName;
		UpdatePosition();
	}

	public override void UpdatePosition()
	{
		if (!(_previewMaterial == null))
		{
			Vector2 textureOffset = _previewMaterial.GetTextureOffset("_" + _fieldName + "Tex");
			Vector2 textureScale = _previewMaterial.GetTextureScale("_" + _fieldName + "Tex");
			_tiling = textureScale;
			_centerPointX = (0f - textureOffset.x) / textureScale.x * _characterSize;
			_centerPointY = (0f - textureOffset.y) / textureScale.y * _characterSize;
			base.transform.localPosition = new Vector3(_centerPointX, _centerPointY, -0.1f);
		}
	}
}
