/*
 * Links a material's texture offset to this object's local position, also in edit mode.
 * SetMaterial chooses the material, the "_<fieldName>Tex" property and the scale factors, then
 * UpdatePosition places the object from the current offset and tiling. From then on, Update
 * converts any move of the object back into an offset and redraws the child LineRenderers as a
 * small cross at the new point.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CardShaderMaterialOffsetSetter : MonoBehaviour
{
	protected Material _previewMaterial;

	private float _frameScale = 1f;

	private float _scaleY = 1.2f;

	public string _fieldName;

	public Vector2 _offset;

	protected float _centerPointX;

	protected float _centerPointY;

	protected Vector2 _tiling = Vector2.one;

	private LineRenderer[] _childObjects;

	private void Update()
	{
		Vector3 localPosition = base.transform.localPosition;
		if (localPosition.x != _centerPointX || localPosition.y != _centerPointY)
		{
			_centerPointX = localPosition.x;
			_centerPointY = localPosition.y;
			// This is the inverse of UpdatePosition. With frame scale 1, scaleY 1.2 and tiling
			// (1,1), a position of (0.2, 0.6) gives an offset of (-0.2, -0.5).
			float x = (0f - localPosition.x) / _frameScale * _tiling.x;
			float y = (0f - localPosition.y) / _frameScale / _scaleY * _tiling.y;
			_offset = new Vector2(x, y);
			_previewMaterial.SetTextureOffset("_" + _fieldName + "Tex", _offset);
			UpdateDrawLine(localPosition);
		}
	}

	public virtual void SetMaterial(Material mat, string fieldName, Vector2 offset, bool isFrame)
	{
		_previewMaterial = mat;
		_fieldName = fieldName;
		// Frame materials use 0.812903 with no extra vertical factor; all others use 1 with a
		// vertical factor of 1.2.
		_frameScale = ((!isFrame) ? 1f : 0.812903f);
		_scaleY = ((!isFrame) ? 1.2f : 1f);
		UpdatePosition();
	}

	public virtual void UpdatePosition()
	{
		Vector2 textureOffset = _previewMaterial.GetTextureOffset("_" + _fieldName + "Tex");
		Vector2 textureScale = _previewMaterial.GetTextureScale("_" + _fieldName + "Tex");
		_tiling = textureScale;
		// Storing the center that the object is placed at keeps the next Update from seeing a move
		// and writing the offset straight back.
		_centerPointX = (0f - textureOffset.x) / textureScale.x * _frameScale;
		_centerPointY = (0f - textureOffset.y) / textureScale.y * _scaleY * _frameScale;
		base.transform.localPosition = new Vector3(_centerPointX, _centerPointY, -0.1f);
	}

	private void UpdateDrawLine(Vector3 nowPoint)
	{
		// Child LineRenderers are looked up on the first move, and again only while none have been
		// found.
		if (_childObjects == null || _childObjects.Length == 0)
		{
			_childObjects = base.transform.GetComponentsInChildren<LineRenderer>();
		}
		int lineIndex = 0;
		foreach (LineRenderer lineRenderer in _childObjects)
		{
			float halfLength = 0.02f;
			// The first renderer is drawn as a vertical stroke and each later one as a horizontal
			// stroke. Each stroke is 0.04 long and centred on the point.
			if (lineIndex == 0)
			{
				lineRenderer.SetPosition(0, nowPoint + Vector3.down * halfLength);
				lineRenderer.SetPosition(1, nowPoint + Vector3.up * halfLength);
			}
			else
			{
				lineRenderer.SetPosition(0, nowPoint + Vector3.right * halfLength);
				lineRenderer.SetPosition(1, nowPoint + Vector3.left * halfLength);
			}
			lineIndex++;
		}
	}
}
