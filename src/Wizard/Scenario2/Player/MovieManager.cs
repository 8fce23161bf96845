/*
 * Wraps the toolbox movie player. Load swaps in a ".usm" file under "m/", and Play raises
 * OnStartMovie and starts playback with subtitles. Both a natural end and Stop finish through
 * OnEnd, which restores screen sleep and raises OnEndMovie.
 */
using System;
using System.Collections;
using Cute;
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class MovieManager : MonoBehaviour
	{
		public bool IsReady
		{
			get
			{
				return Cute.Toolbox.MovieManager.IsReady();
			}
		}

		public bool IsError
		{
			get
			{
				return Cute.Toolbox.MovieManager.IsError();
			}
		}

		public event Action OnStartMovie;

		public event Action OnEndMovie;

		private void OnDestroy()
		{
			Unload();
		}

		public void Init(float defaultVolume)
		{
			SetVolume(defaultVolume);
		}

		public void SetVolume(float volume)
		{
			GameMgr.GetIns().GetSoundMgr().SetMovieVolume(volume);
		}

		public void Load(string id)
		{
			Unload();
			Cute.Toolbox.MovieManager.Load("m/" + id + ".usm");
		}

		public void Unload()
		{
			Cute.Toolbox.MovieManager.Unload();
		}

		public void Play(string subtitleData)
		{
			Cute.EventExtension.Call(this.OnStartMovie);
			Cute.MovieManager movieManager = Cute.Toolbox.MovieManager;
			// -1 is SleepTimeout.NeverSleep, which keeps the screen on during playback; the -2 in
			// OnEndCoroutine restores the system setting.
			Screen.sleepTimeout = -1;
			Cute.Toolbox.ResourcesManager.RequestDownloadStopForMovie();
			movieManager.SetCallbackEnd(OnEnd);
			movieManager.PlayWithSubtitles(subtitleData);
		}

		public void Stop()
		{
			Cute.MovieManager movieManager = Cute.Toolbox.MovieManager;
			// Only a playing movie is stopped and ended, so an idle Stop raises no OnEndMovie.
			if (movieManager.IsPlaying())
			{
				movieManager.Stop();
				OnEnd();
			}
		}

		private void OnEnd()
		{
			StartCoroutine(OnEndCoroutine());
		}

		private IEnumerator OnEndCoroutine()
		{
			Screen.sleepTimeout = -2;
			Cute.EventExtension.Call(this.OnEndMovie);
			yield break;
		}
	}
}
