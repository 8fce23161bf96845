using UnityEngine;

/// <summary>
/// Scrolls a label sideways when its text is wider than the room it has: it waits, moves the
/// label left until its end shows, waits, and starts again from the beginning.
/// </summary>
public class UIMarquee : MonoBehaviour
{
	[SerializeField]
	private UILabel _label;

	[SerializeField]
	private float _defaultWidthOfNeedsToScroll = 300;

	[SerializeField]
	private float _speed = 60f;

	[SerializeField]
	private float _waitTime = 1.5f;

	private float _widthOfNeedsToScroll;
	private Vector3 _startPosition;
	private bool _isStarted;
	private bool _isRunning;
	private float _waitElapsed;
	private float _offset;

	private void Awake()
	{
		_widthOfNeedsToScroll = _defaultWidthOfNeedsToScroll;
		_startPosition = _label.transform.localPosition;
		_isStarted = true;
	}

	/// <summary>
	/// The room the text has; wider text scrolls.
	/// </summary>
	public void SetWidthOfNeedsToScroll(float width)
	{
		_widthOfNeedsToScroll = width;
	}

	public void SetDefaultWidthOfNeedsToScroll()
	{
		SetWidthOfNeedsToScroll(_defaultWidthOfNeedsToScroll);
	}

	/// <summary>
	/// Puts the label back at its start and stops scrolling.
	/// </summary>
	public void Reset()
	{
		if (!_isStarted)
		{
			Awake();
		}

		_isRunning = false;
		_waitElapsed = 0f;
		_offset = 0f;
		_label.transform.localPosition = _startPosition;
	}

	public void StartMarquee()
	{
		Reset();
		_isRunning = true;
	}

	private float OverflowWidth => _label.printedSize.x - _widthOfNeedsToScroll;

	private void Update()
	{
		if (!_isRunning || OverflowWidth <= 0f)
		{
			return;
		}

		_waitElapsed += Time.deltaTime;
		if (_waitElapsed < _waitTime)
		{
			return;
		}

		_offset = Mathf.Min(_offset + _speed * Time.deltaTime, OverflowWidth);
		_label.transform.localPosition = _startPosition - new Vector3(_offset, 0f, 0f);

		if (_offset >= OverflowWidth && _waitElapsed >= _waitTime * 2f + OverflowWidth / _speed)
		{
			// Both ends were shown long enough: start over from the beginning.
			_waitElapsed = 0f;
			_offset = 0f;
			_label.transform.localPosition = _startPosition;
		}
	}
}
