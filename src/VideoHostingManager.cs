/*
 * Fronts the platform's video service. Recording and publishing state questions, and pause, resume
 * and stop requests, are passed to one implementation object, and the pause flags are read back
 * from it. Face camera, microphone and window settings are kept only in this singleton's fields,
 * under a few rules: the window can show only while the face camera is on, gain stays within 0..1,
 * and window sizes never go negative.
 */
using UnityEngine;

/// <summary>
/// Recording and publishing of play videos. The work goes to the platform's service
/// (VideoHostingImplBase); where the platform has none, nothing starts and every state
/// question answers "not recording / not publishing". Face camera and microphone settings
/// are kept here so the setting screens read back what they wrote.
/// </summary>
public class VideoHostingManager : SingletonMonoBehaviour<VideoHostingManager>
{
	/// <summary>
	/// Every state answer comes from this object, so swapping it changes what recording and
	/// publishing report everywhere.
	/// </summary>
	private VideoHostingImplBase _impl = new VideoHostingImplNull();

	private bool _isFaceCameraOn;
	private bool _isMicrophoneOn;
	private bool _isFaceCameraWindowVisible;
	private float _microphoneGain = 1f;

	private int _faceCameraWindowX;
	private int _faceCameraWindowY;
	private int _faceCameraWindowWidth;
	private int _faceCameraWindowHeight;

	public bool IsVideoHostingSupported()
	{
		return _impl.IsSupported();
	}

	public bool IsRecording()
	{
		return _impl.IsRecording();
	}

	public bool IsPublising()
	{
		return _impl.IsPublishing();
	}

	public bool IsRecordingPause()
	{
		return _impl.IsRecordingPaused;
	}

	public bool IsPublishingPause()
	{
		return _impl.IsPublishingPaused;
	}

	public void StartRecording()
	{
		if (!IsVideoHostingSupported())
		{
			Debug.Log("VideoHostingManager: recording is not available on this platform");
		}
	}

	public void StartPublishing()
	{
		if (!IsVideoHostingSupported())
		{
			Debug.Log("VideoHostingManager: publishing is not available on this platform");
		}
	}

	public void PauseRecording()
	{
		// The pause state is held by the implementation. If it keeps the base class's
		// PauseRecording, a pause request is stored as true only while IsRecording answers true.
		_impl.PauseRecording(true);
	}

	public void ResumeRecording()
	{
		_impl.PauseRecording(false);
	}

	public void StopRecording()
	{
		_impl.StopRecording();
	}

	public void WatchRecording()
	{
		if (!IsVideoHostingSupported())
		{
			Debug.Log("VideoHostingManager: no recording to watch on this platform");
		}
	}

	public void ShowPublishingMenu()
	{
		if (!IsPublising())
		{
			Debug.Log("VideoHostingManager: no publishing in progress");
		}
	}

	public void SetRecordingFaceCameraMicrophoneStatus(bool isOnFaceCamera, bool isOnMicrophone)
	{
		_isFaceCameraOn = isOnFaceCamera;
		_isMicrophoneOn = isOnMicrophone;
		// Turning the face camera off also hides its window, so the window never shows while the
		// camera is off.
		if (!_isFaceCameraOn)
		{
			_isFaceCameraWindowVisible = false;
		}
	}

	public void SetFaceCameraWindowVisible(bool isVisible)
	{
		// With the camera off, a request to show the window is stored as false.
		_isFaceCameraWindowVisible = isVisible && _isFaceCameraOn;
	}

	public void SetRecordingMicrophoneGain(float gain)
	{
		// Clamp01 keeps the gain within 0..1: 1.5 is stored as 1 and -0.2 as 0.
		_microphoneGain = Mathf.Clamp01(gain);
	}

	public int GetFaceCameraWindowX() { return _faceCameraWindowX; }
	public void SetFaceCameraWindowX(int val) { _faceCameraWindowX = val; }
	public int GetFaceCameraWindowY() { return _faceCameraWindowY; }
	public void SetFaceCameraWindowY(int val) { _faceCameraWindowY = val; }
	public int GetFaceCameraWindowWidth() { return _faceCameraWindowWidth; }
	/// <summary>
	/// Width and height are floored at zero, so -10 is stored as 0. X and Y accept any value.
	/// </summary>
	public void SetFaceCameraWindowWidth(int val) { _faceCameraWindowWidth = Mathf.Max(0, val); }
	public int GetFaceCameraWindowHeight() { return _faceCameraWindowHeight; }
	public void SetFaceCameraWindowHeight(int val) { _faceCameraWindowHeight = Mathf.Max(0, val); }
}
