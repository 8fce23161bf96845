// Stand-in for CRI Sofdec2 (CriWare.CriMana.Player, CriManaMovieMaterial): a movie player that goes through its states and reaches its end in game time; nothing is decoded or shown.
using UnityEngine;

namespace CriWare
{
	public class CriManaMovieMaterial : MonoBehaviour
	{
		public enum MaxFrameDrop
		{
			Disabled = 0,
			One = 1,
			Two = 2,
			Three = 3,
			Four = 4,
			Five = 5,
			Six = 6,
			Seven = 7,
			Eight = 8,
			Nine = 9,
			Ten = 10,
			Infinite = -1,
		}

		public MaxFrameDrop maxFrameDrop = MaxFrameDrop.Disabled;

		private CriMana.Player _player;

		public CriMana.Player player
		{
			get
			{
				if (_player == null) _player = new CriMana.Player();
				return _player;
			}
		}

		void OnDestroy()
		{
			if (_player != null) _player.Stop();
		}
	}
}

namespace CriWare.CriMana
{
	public struct MovieInfo
	{
		public uint totalFrames;
		/// <summary>Frames per 1000 seconds (30 fps is 30000).</summary>
		public uint framerateN;
	}

	/// <summary>
	/// No movie file is read, so every movie is a placeholder of PlaceholderFrames frames at 30 fps
	/// (one second): Start plays it in game time and status becomes PlayEnd at its end.
	/// </summary>
	public class Player
	{
		public enum Status
		{
			Stop,
			Dechead,
			WaitPrep,
			Prep,
			Ready,
			Playing,
			PlayEnd,
			Error,
			StopProcessing,
			ReadyForRendering,
		}

		public const uint PlaceholderFrames = 30;
		private const uint FramerateN = 30000;

		private Status _status = Status.Stop;
		private string _path;
		private float _startedAt;
		private float _pausedAt = -1f;
		private int _seekFrame;
		private float _volume = 1f;

		public MovieInfo movieInfo
		{
			get { return new MovieInfo { totalFrames = _path == null ? 0u : PlaceholderFrames, framerateN = FramerateN}; }
		}

		public Status status
		{
			get
			{
				if (_status == Status.Playing && PlayedSeconds * FramerateN / 1000f >= PlaceholderFrames)
				{
					_status = Status.PlayEnd;
				}
				return _status;
			}
		}

		private float PlayedSeconds
		{
			get { return (_pausedAt >= 0f ? _pausedAt : Time.time) - _startedAt; }
		}

		public void SetFile(CriFsBinder binder, string moviePath)
		{
			_path = moviePath;
		}

		public void Prepare()
		{
			_status = string.IsNullOrEmpty(_path) ? Status.Error : Status.Ready;
		}

		public void Start()
		{
			if (string.IsNullOrEmpty(_path))
			{
				_status = Status.Error;
				return;
			}
			_startedAt = Time.time - _seekFrame * 1000f / FramerateN;
			_pausedAt = -1f;
			_seekFrame = 0;
			_status = Status.Playing;
		}

		public void Stop()
		{
			_pausedAt = -1f;
			_status = Status.Stop;
		}

		public void Pause(bool sw)
		{
			if (sw && _pausedAt < 0f)
			{
				_pausedAt = Time.time;
			}
			else if (!sw && _pausedAt >= 0f)
			{
				_startedAt += Time.time - _pausedAt;
				_pausedAt = -1f;
			}
		}

		public bool IsPaused()
		{
			return _pausedAt >= 0f;
		}

		public void SetVolume(float volume)
		{
			_volume = volume;
		}

		public void SetSeekPosition(int frameNumber)
		{
			_seekFrame = frameNumber;
		}

		/// <summary>Microseconds played.</summary>
		public long GetTime()
		{
			return _status == Status.Playing || _status == Status.PlayEnd ? (long)(Mathf.Min(PlayedSeconds, PlaceholderFrames * 1000f / FramerateN) * 1000000f) : 0L;
		}
	}
}
