/*
 * Forces the first camera rendered in each frame to clear to transparent and restores the previous
 * camera's own clear flags when another camera takes its place. OnCameraPreRender sees cameras in
 * render order, so a drop in depth below the last one seen marks a new frame. Disabling the
 * component restores the tracked camera's flags.
 */
using UnityEngine;

namespace Cute{
	public class GraphicsManager : MonoBehaviour {

		internal struct FirstCamera
		{
			public Camera			camera;
			public CameraClearFlags	originalClearFlags;

			public FirstCamera( Camera cam , CameraClearFlags flags ){
				camera				= cam;
				originalClearFlags	= flags;
			}
		}

		private FirstCamera m_FirstCamera = new FirstCamera( null , CameraClearFlags.Nothing );
		/// <summary>
		/// Starts at float.MaxValue so the first camera ever seen counts as the start of a frame.
		/// </summary>
		private float PrevDepth = float.MaxValue;

		void OnEnable()
		{
			Camera.onPreRender += OnCameraPreRender;
		}

		void OnDisable()
		{
			Camera.onPreRender -= OnCameraPreRender;
			setFirstCamera(null);
		}

		public void OnCameraPreRender( Camera cam )
		{
			// The camera is replaced only when a different one now renders first. The same camera
			// keeps its saved flags.
			if( cam.depth < PrevDepth ){
				if( null == m_FirstCamera.camera || ! isFirstCamera(cam) )
				{
					setFirstCamera(cam);
				}
			}
			PrevDepth		= cam.depth;
		}

		private void setFirstCamera( Camera cam ){
			if( null != m_FirstCamera.camera ){
				m_FirstCamera.camera.clearFlags = m_FirstCamera.originalClearFlags;
			}
			if( null != cam ){
				m_FirstCamera.camera				= cam;
				m_FirstCamera.originalClearFlags	= cam.clearFlags;
				cam.clearFlags						= CameraClearFlags.SolidColor;
				cam.backgroundColor					= Color.clear;
			} else {
				m_FirstCamera.camera				= null;
				m_FirstCamera.originalClearFlags	= CameraClearFlags.Nothing;
			}
		}

		/// <summary>
		/// Compares references, so only the tracked camera itself counts as the same camera.
		/// </summary>
		private bool isFirstCamera( Camera cam ){
			return ( cam == m_FirstCamera.camera );
		}
	}
}
