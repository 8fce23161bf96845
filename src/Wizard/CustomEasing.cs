namespace Wizard
{
	/// <summary>
	/// A value eased from a start to an end over a duration, advanced by the caller's frame time.
	/// </summary>
	public class CustomEasing
	{
		public enum eType
		{
			outQuad,
		}

		private readonly eType _type;
		private readonly float _start;
		private readonly float _end;
		private readonly float _duration;
		private float _time;

		public bool IsMoving { get; private set; }

		public CustomEasing(eType type, float start, float end, float duration)
		{
			_type = type;
			_start = start;
			_end = end;
			_duration = duration;
			IsMoving = true;
		}

		/// <summary>
		/// Advances by deltaTime and returns the value there. At the end the value is the end value
		/// and the easing stops, unless isLoop starts it over from the start.
		/// </summary>
		public float GetCurVal(float deltaTime, bool isLoop)
		{
			_time += deltaTime;
			if (_duration <= 0f || _time >= _duration)
			{
				if (isLoop && _duration > 0f)
				{
					_time %= _duration;
				}
				else
				{
					_time = _duration;
					IsMoving = false;
					return _end;
				}
			}
			float t = _time / _duration;
			return _start + (_end - _start) * Ease(t);
		}

		private float Ease(float t)
		{
			switch (_type)
			{
			case eType.outQuad:
			default:
				return -t * (t - 2f);
			}
		}
	}
}
