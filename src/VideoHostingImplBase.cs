/// <summary>
/// The platform's video recording and publishing service. The base is the platform without
/// one: nothing is supported, nothing records or publishes; a platform with a service derives
/// from it.
/// </summary>
public abstract class VideoHostingImplBase
{
	private bool _isRecordingPaused;
	private bool _isPublishingPaused;

	public virtual bool IsSupported()
	{
		return false;
	}

	public virtual bool IsRecording()
	{
		return false;
	}

	public virtual bool IsPublishing()
	{
		return false;
	}

	public bool IsRecordingPaused { get { return _isRecordingPaused; } }

	public bool IsPublishingPaused { get { return _isPublishingPaused; } }

	public virtual void PauseRecording(bool isPause)
	{
		_isRecordingPaused = isPause && IsRecording();
	}

	public virtual void PausePublishing(bool isPause)
	{
		_isPublishingPaused = isPause && IsPublishing();
	}

	public virtual void StopRecording()
	{
		_isRecordingPaused = false;
	}
}
