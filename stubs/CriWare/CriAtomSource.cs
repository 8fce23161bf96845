// Stand-in for CRI ADX2's CriAtomSource, CriAtomExPlayer and CriAtomExPlayback: keep the cue, volume and fader settings and a play state that runs to its end in game time; no sound is made.
using UnityEngine;

namespace CriWare
{
	public class CriAtomSource : MonoBehaviour
	{
		public enum Status
		{
			Stop,
			Prep,
			Playing,
			PlayEnd,
			Error,
		}

		public string cueSheet = "";
		public string cueName = "";
		public bool playOnStart;
		public bool loop;
		public float volume = 1f;
		public bool use3dPositioning = true;

		private CriAtomExPlayer _player;
		private CriAtomExPlayback _playback;

		public CriAtomExPlayer player
		{
			get
			{
				if (_player == null) _player = new CriAtomExPlayer();
				return _player;
			}
		}

		/// <summary>The state of the last playback: a looped one (or a cue whose data loops) plays until stopped.</summary>
		public Status status
		{
			get { return _playback.state == null ? Status.Stop : _playback.state.Read(loop || CueLoops()); }
		}

		/// <summary>
		/// Whether the cue loops in its data. No cue data is here: a sheet of background music
		/// (loaded from a "b/" folder) holds looping cues, the others play once.
		/// </summary>
		private bool CueLoops()
		{
			CriAtomCueSheet sheet = CriAtom.GetCueSheet(cueSheet);
			string acb = sheet != null && sheet.acbFile != null ? sheet.acbFile.Replace('\\', '/') : "";
			return acb.StartsWith("b/") || acb.Contains("/b/");
		}

		void Start()
		{
			if (playOnStart) Play();
		}

		void OnDestroy()
		{
			Stop();
		}

		public CriAtomExPlayback Play()
		{
			return Play(cueName);
		}

		public CriAtomExPlayback Play(string cueName)
		{
			this.cueName = cueName;
			return Begin();
		}

		public CriAtomExPlayback Play(int cueId)
		{
			return Begin();
		}

		private CriAtomExPlayback Begin()
		{
			_playback = player.Start();
			return _playback;
		}

		public void Stop()
		{
			player.Stop();
		}

		public void Pause(bool sw)
		{
			player.Pause(sw);
		}

		public void SetAisacControl(string controlName, float value)
		{
			player.SetAisacControl(controlName, value);
		}
	}

	public class CriAtomExPlayer
	{
		private PlaybackState current;
		private readonly System.Collections.Generic.Dictionary<string, float> aisac = new System.Collections.Generic.Dictionary<string, float>();
		private bool hasFader;
		private int fadeOutTime;
		private int fadeInTime;
		private int fadeInStartOffset;
		private long startTime;

		public void AttachFader()
		{
			hasFader = true;
		}

		public void ResetFaderParameters()
		{
			fadeOutTime = 0;
			fadeInTime = 0;
			fadeInStartOffset = 0;
		}

		public void SetFadeOutTime(int ms)
		{
			fadeOutTime = ms;
		}

		public void SetFadeInTime(int ms)
		{
			fadeInTime = ms;
		}

		public void SetFadeInStartOffset(int ms)
		{
			fadeInStartOffset = ms;
		}

		/// <summary>Milliseconds into the cue at which the next playback starts.</summary>
		public void SetStartTime(long ms)
		{
			startTime = ms;
		}

		public void SetAisacControl(string controlName, float value)
		{
			aisac[controlName] = value;
		}

		/// <summary>Pushes changed parameters to a playing voice; there is none to reach.</summary>
		public void Update(CriAtomExPlayback playback)
		{
		}

		internal CriAtomExPlayback Start()
		{
			Stop();
			current = new PlaybackState(startTime / 1000f);
			return new CriAtomExPlayback(current);
		}

		internal void Stop()
		{
			if (current != null) current.Stop();
		}

		internal void Pause(bool sw)
		{
			if (current != null) current.Pause(sw);
		}
	}

	/// <summary>A playback's clock: game time played, held while paused; ends at the cue length.</summary>
	internal class PlaybackState
	{
		private float startedAt;
		private float pausedAt = -1f;
		private bool stopped;

		public PlaybackState(float offsetSeconds)
		{
			startedAt = Time.time - offsetSeconds;
		}

		public float Played
		{
			get { return (pausedAt >= 0f ? pausedAt : Time.time) - startedAt; }
		}

		public CriAtomSource.Status Read(bool loop)
		{
			if (stopped) return CriAtomSource.Status.Stop;
			if (!loop && Played * 1000f >= CriAtomEx.PlaceholderCueLength) return CriAtomSource.Status.PlayEnd;
			return CriAtomSource.Status.Playing;
		}

		public void Stop()
		{
			stopped = true;
		}

		public void Pause(bool sw)
		{
			if (sw && pausedAt < 0f)
			{
				pausedAt = Time.time;
			}
			else if (!sw && pausedAt >= 0f)
			{
				startedAt += Time.time - pausedAt;
				pausedAt = -1f;
			}
		}
	}

	public struct CriAtomExPlayback
	{
		public const int SamplingRate = 44100;
		internal PlaybackState state;

		internal CriAtomExPlayback(PlaybackState state)
		{
			this.state = state;
		}

		/// <summary>Samples played so far at 44100 Hz; false when there is no playback.</summary>
		public bool GetNumPlayedSamples(out long numSamples, out int samplingRate)
		{
			samplingRate = SamplingRate;
			if (state == null)
			{
				numSamples = 0;
				return false;
			}
			numSamples = (long)(state.Played * SamplingRate);
			return true;
		}
	}
}
