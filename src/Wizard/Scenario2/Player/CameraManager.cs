/*
 * Owns the three scene cameras: a 2D back camera that is always on, plus a 3D camera and a 2D
 * front camera that are switched on and off together. Awake sets that start state, a black clear
 * colour and a zeroed 3D pose, and records the layer each 2D camera renders. Switching the 3D pair
 * raises OnChangeFrontLayer with the layer of whichever 2D camera is then frontmost. The 3D
 * camera's pose, field of view and clip planes can be set.
 */
using System;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class CameraManager : MonoBehaviour
	{
		public Color ClearColor
		{
			get
			{
				return this._2dBackCamera.backgroundColor;
			}
			set
			{
				this._2dBackCamera.backgroundColor = value;
			}
		}

		public event Action<int> OnChangeFrontLayer;

		[SerializeField]
		private Camera _2dBackCamera;

		[SerializeField]
		private Camera _3dCamera;

		[SerializeField]
		private Camera _2dFrontCamera;

		private int _2dBackCameraLayer;

		private int _2dFrontCameraLayer;

		private void Awake()
		{
			this._2dBackCamera.gameObject.SetActive(true);
			this._3dCamera.gameObject.SetActive(false);
			this._3dCamera.transform.localPosition = Vector3.zero;
			this._3dCamera.transform.localRotation = Quaternion.Euler(Vector3.zero);
			this._2dFrontCamera.gameObject.SetActive(false);
			ClearColor = Color.black;
			// Layers are read from the culling masks once here and reused by every
			// Set3dCameraActive call.
			this._2dBackCameraLayer = CullingMaskToLayer(this._2dBackCamera.cullingMask);
			this._2dFrontCameraLayer = CullingMaskToLayer(this._2dFrontCamera.cullingMask);
		}

		public void Init(float default3dCameraFieldOfView, float default3dCameraNearClip, float default3dCameraFarClip)
		{
			Set3dCameraFieldOfView(default3dCameraFieldOfView);
			Set3dCameraNearClip(default3dCameraNearClip);
			Set3dCameraFarClip(default3dCameraFarClip);
		}

		public void Set3dCameraActive(bool isActive)
		{
			_3dCamera.gameObject.SetActive(isActive);
			_2dFrontCamera.gameObject.SetActive(isActive);
			int frontLayer = ((!isActive) ? this._2dBackCameraLayer : this._2dFrontCameraLayer);
			Cute.EventExtension.Call(OnChangeFrontLayer, frontLayer);
		}

		public void Set3dCameraPosition(float? x, float? y, float? z)
		{
			SetPosition(_3dCamera, x, y, z);
		}

		public void Set3dCameraRotation(float? x, float? y, float? z)
		{
			SetRotation(_3dCamera, x, y, z);
		}

		public void Set3dCameraFieldOfView(float fieldOfView)
		{
			SetFieldOfView(_3dCamera, fieldOfView);
		}

		public void Set3dCameraNearClip(float nearClip)
		{
			SetNearClip(_3dCamera, nearClip);
		}

		public void Set3dCameraFarClip(float farClip)
		{
			SetFarClip(_3dCamera, farClip);
		}

		/// <summary>
		/// Each null component keeps the camera's current local value, so Set3dCameraPosition(null,
		/// 2f, null) moves it on y only.
		/// </summary>
		private static void SetPosition(Camera camera, float? x, float? y, float? z)
		{
			Vector3 localPosition = camera.transform.localPosition;
			if (x.HasValue)
			{
				localPosition.x = x.Value;
			}
			if (y.HasValue)
			{
				localPosition.y = y.Value;
			}
			if (z.HasValue)
			{
				localPosition.z = z.Value;
			}
			camera.transform.localPosition = localPosition;
		}

		/// <summary>
		/// Follows the same rule as SetPosition, applied to local Euler angles in degrees.
		/// </summary>
		private static void SetRotation(Camera camera, float? x, float? y, float? z)
		{
			Vector3 localEulerAngles = camera.transform.localEulerAngles;
			if (x.HasValue)
			{
				localEulerAngles.x = x.Value;
			}
			if (y.HasValue)
			{
				localEulerAngles.y = y.Value;
			}
			if (z.HasValue)
			{
				localEulerAngles.z = z.Value;
			}
			camera.transform.localEulerAngles = localEulerAngles;
		}

		private static void SetFieldOfView(Camera camera, float fieldOfView)
		{
			camera.fieldOfView = fieldOfView;
		}

		private static void SetNearClip(Camera camera, float nearClip)
		{
			camera.nearClipPlane = nearClip;
		}

		private static void SetFarClip(Camera camera, float farClip)
		{
			camera.farClipPlane = farClip;
		}

		private static int CullingMaskToLayer(int cullingMask)
		{
			// Gives the layer index for a mask with one bit set: 256 = 2^8 yields 8. The float
			// logarithm is truncated to an int.
			return (int)Mathf.Log(cullingMask, 2f);
		}
	}
}
