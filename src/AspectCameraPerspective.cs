using UnityEngine;

/// <summary>
/// Keeps a perspective camera's horizontal view when the screen is narrower than the design
/// (16:9): the vertical field of view grows so that the same width stays in sight. On screens as
/// wide or wider it keeps its design field of view.
/// </summary>
[RequireComponent(typeof(Camera))]
public class AspectCameraPerspective : MonoBehaviour
{
	private const float DESIGN_ASPECT = 16f / 9f;

	[SerializeField] private float _baseFieldOfView = 60f;

	private Camera _camera;

	private void Awake()
	{
		_camera = GetComponent<Camera>();
		if (_camera != null && _camera.fieldOfView > 0f)
		{
			_baseFieldOfView = _camera.fieldOfView;
		}
		UpdateFov();
	}

	/// <summary>Sets the field of view for the screen's aspect now.</summary>
	public void UpdateFov()
	{
		if (_camera == null)
		{
			_camera = GetComponent<Camera>();
		}
		if (_camera == null || Screen.width <= 0 || Screen.height <= 0)
		{
			return;
		}
		float aspect = (float)Screen.width / Screen.height;
		if (aspect >= DESIGN_ASPECT)
		{
			_camera.fieldOfView = _baseFieldOfView;
			return;
		}
		// Same horizontal half-angle: tan(v'/2) = tan(v/2) * design / aspect.
		float halfTan = Mathf.Tan(_baseFieldOfView * 0.5f * Mathf.Deg2Rad) * DESIGN_ASPECT / aspect;
		_camera.fieldOfView = 2f * Mathf.Atan(halfTan) * Mathf.Rad2Deg;
	}
}
