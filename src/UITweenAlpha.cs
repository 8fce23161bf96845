/*
 * Fades the alpha of a UIPanel on this object, or else of a UIWidget, adding a UIWidget if neither
 * exists, by following an AnimationCurve. Initialize runs once, from Awake or from the first
 * PlayForward or PlayReverse call. It picks the target, can start the fade itself, and copies
 * Timer from the first active linked tween so the fades stay in step. PlayForward and PlayReverse
 * set the direction and restart Timer. Update then moves Timer on each frame, writes alpha, and at
 * the end snaps to the end value, turns around, loops or raises the finish callback. End stops
 * playing and raises the callback; Cancel stops without it.
 */
using UnityEngine;

/* -------------------------------------------------------------------
	UITweenAlpha
-------------------------------------------------------------------*/
public class UITweenAlpha : MonoBehaviour 
{
	#region CallBack

	/// <summary>
	/// Handlers receive the tween that finished.
	/// </summary>
	public delegate void FinishCallBack(UITweenAlpha in_FadeObject);
	public FinishCallBack _finishCallBack { get; set; }

	#endregion

	#region Public Member

	public AnimationCurve  _curve;         	// Animation curve
	public bool _autoStart = false;			// Auto start
	public float _from = 0.0f;				// From value
	public float _to;						// To value
	public float _delayTime = 0.0f;			// Delay time
	/// <summary>
	/// Stretches the duration: the curve's last key time multiplied by this value gives the seconds
	/// the fade lasts after the delay.
	/// </summary>
	public float _endTime;					// Coefficient of animation end time
	public bool _loop = false;				// Enable loop
	public bool PingPong = false;			// Enable return
	public float Timer { get; set; }
	public UITweenAlpha[] LinkTargets = null;

	#endregion

	#region Private Member

	UIPanel _panel = null;
	UIWidget _uiWidget = null;
	UIRect _rect = null;

	private bool _isPlay = false;           // In progress
	private bool _isEnd = false;            // End flag
	private bool _isPlayFoward = false;     // Progress flag
	private bool _initialized = false;		// Initialized
	private float _value = 0.0f;			// Current value

	#endregion

	#region Function for private

	void Awake()
	{
		if(_initialized == false)
		{
			Initialize();
		}
	}

	/* ------------------------------------------
		Initialize
	---------------------------------------------*/
	void Initialize()
	{
		_initialized = true;
		_panel = this.gameObject.GetComponent<UIPanel>();
		if ( _panel != null )
		{
			_rect = _panel;
		}
		else
		{
			_uiWidget = this.gameObject.GetComponent<UIWidget>();
			if ( _uiWidget == null && _panel == null )
			{
				_uiWidget = this.gameObject.AddComponent<UIWidget>();
			}
			_rect = _uiWidget;
		}

		if(_autoStart)
		{
			PlayForward(true);
		}

		if(LinkTargets != null)
		{
			for(int i = 0; i < LinkTargets.Length; i++)
			{
				// This runs after the auto-start, because PlayForward would otherwise reset Timer
				// to 0 and lose the linked tween's time.
				if(LinkTargets[i].isActiveAndEnabled) { Timer = LinkTargets[i].Timer; break; }
			}
		}
	}

	/* ------------------------------------------
		Update
	---------------------------------------------*/
	void Update () 
	{
		if( _isPlay ) 
		{
			Timer += Time.deltaTime;

			// Delay
			if( Timer >= _delayTime) 
			{
				// With a last key at 1, _endTime 2 and delay 0.2, a Timer of 0.7 gives t = 0.5 / 2
				// = 0.25. The Min then caps t at the last key time, which ends the fade.
				float t = (Timer - _delayTime)/(_curve.keys[_curve.length-1].time * _endTime);
				t = Mathf.Min( _curve.keys[_curve.length-1].time, t );

				if(_isPlayFoward)
				{
					_value = _from + (_to - _from) * _curve.Evaluate(t);
				}
				else
				{
					// Reverse reads the curve mirrored from its last key, so the value runs from
					// _to back to _from.
					_value = _from + (_to - _from) * _curve.Evaluate(_curve.keys[_curve.length-1].time-t);
				}

				_rect.alpha = _value;

				// Finish Animation
				if( t >= _curve.keys[_curve.length-1].time) 
				{
					// Snaps alpha to the exact end value so that curve evaluation cannot leave it
					// just short.
					if(_isPlayFoward)
					{
						_rect.alpha = _to;
					}
					else
					{
						_rect.alpha = _from;
					}

					// PingPong is checked before _loop, so it never ends. It turns around and
					// resets Timer, so the delay applies again on each leg.
					if(PingPong)
					{
						Timer = 0.0f;

						if(_isPlayFoward)
						{
							_isPlayFoward = false;
						}
						else
						{
							_isPlayFoward = true;
						}
					}
					else if(_loop == false)
					{
						_isPlay = false;
						_isEnd = true;
					}
					else
					{
						// Looping restarts in the same direction, with the delay applied again.
						Timer = 0.0f;
					}
				}
			}
		}

		// End callback
		if(_isEnd)
		{
			// End
			if(_finishCallBack != null)
			{
				_finishCallBack(this);
			}

			_isEnd = false;
		}
	}

	/* ------------------------------------------
		Cancel

		@in_isFrom : To isFrom value
		@in_isTo : To _to value
	---------------------------------------------*/
	public void Cancel(bool isFrom = false, bool isTo = false)
	{
		// No callback here. If both flags are set, isFrom wins.
		_isPlay = false;

		if(isFrom) { _rect.alpha = _from; }
		else if(isTo) { _rect.alpha = _to; }
	}

	/* ------------------------------------------
		Play forward
	---------------------------------------------*/
	public void PlayForward(bool isReset = false)
	{
		// On an inactive object the call does nothing, and does not initialize.
		if(gameObject.activeSelf)
		{
			if(_initialized == false)
			{
				Initialize();
			}

			if(_curve == null) { return; }

			_isPlayFoward = true;
			if(isReset)
			{
				_rect.alpha = _from;
			}

			if(_loop == false)
			{
				// モデルのAlphaは毎回色を変談するので
				if(_rect.alpha != _to || isReset)
				{
					_isPlay = true;
					Timer = 0.0f;
				}
				else
				{
					_isEnd = true;
				}
			}
			else
			{
				_isPlay = true;
				Timer = 0.0f;
			}
		}
	}

	/* ------------------------------------------
		Play reverse
	---------------------------------------------*/
	public void PlayReverse(bool isReset = false)
	{
		if(gameObject.activeSelf)
		{
			if(_initialized == false)
			{
				Initialize();
			}

			if(_curve == null) { return; }

			_isPlayFoward = false;
			if(isReset)
			{
				_rect.alpha = _to;
			}

			if(_loop == false)
			{
				// モデルのAlphaは毎回色を変談するので
				if(_rect.alpha != _from || isReset)
				{
					_isPlay = true;
					Timer = 0.0f;
				}
				else
				{
					_isEnd = true;
				}
			}
			else
			{
				_isPlay = true;
				Timer = 0.0f;
			}
		}
	}

	/* ------------------------------------------
		End
	---------------------------------------------*/
	public void End()
	{
		// Unlike Cancel, alpha is left where it is, and the callback runs at once.
		if(_isPlay == false) { return; }

		_isPlay = false;
		if(_finishCallBack != null)
		{
			_finishCallBack (this);
		}
	}
	#endregion
}
