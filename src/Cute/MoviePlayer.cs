/*
 * Wraps a CriWare movie material for playback: Load prepares a file, Play and Stop also switch the
 * rendering camera on and off, and Update polls the player status every frame to fire the start
 * and end events. Each of the three events runs at most once and is then cleared, so handlers must
 * be added again before each load or playback.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Cute
{
	public class MoviePlayer : MonoBehaviour
	{
		[SerializeField]
		private CriWare.CriManaMovieMaterial _movieController = null;
		[SerializeField]
		private Camera _camera = null;

		public event System.Action CallbackReady;
		public event System.Action CallbackStart;
		public event System.Action CallbackEnd;

		// Update is called once per frame
		void Update()
		{
			if (_movieController.player == null)
				return;

			// 再生ステータスを調べる
			switch (_movieController.player.status)
			{
				case CriWare.CriMana.Player.Status.Playing:
					if (CallbackStart != null)
					{
						CallbackStart();
						// Clearing the handlers makes Start fire only on the first Playing frame,
						// not on every frame while playing.
						CallbackStart = null;
					}
					break;
				case CriWare.CriMana.Player.Status.PlayEnd:
					{
						// Stop runs before CallbackEnd, so the camera is already off when the end
						// handlers run.
						Stop();
						if (CallbackEnd != null)
						{
							CallbackEnd();
							CallbackEnd = null;
						}
					}
					break;
			}
		}

		public void Load(string filePath)
		{
			filePath = filePath.Replace("file:///", "");
			_movieController.maxFrameDrop = CriWare.CriManaMovieMaterial.MaxFrameDrop.Ten;
			_movieController.player.Stop();
			_movieController.player.SetFile(null, filePath);
			_movieController.player.Prepare();
			// CallbackReady fires right after Prepare is requested, not when the status reaches
			// Ready; IsReady reports the latter.
			if (CallbackReady != null)
			{
				CallbackReady();
				CallbackReady = null;
			}
		}

		//! 動画再生
		public void Play()
		{
			_camera.enabled = true;
			// A paused player is resumed where it stopped rather than started again from the
			// beginning.
			if (this.IsPaused()) {
				_movieController.player.Pause(false);
				return;
			}
			_movieController.player.Start();
		}

		//! 停止
		public void Stop()
		{
			QualitySettings.vSyncCount = 0;
			_camera.enabled = false;

			_movieController.player.Stop();
		}

		//! ポーズ
		public void Pause()
		{
			// ポーズ中なら解除、再生中ならポーズ
			_movieController.player.Pause(!_movieController.player.IsPaused());
		}

		//! ボリューム設定
		public void SetVolume(float volume)
		{
			_movieController.player.SetVolume(volume);
		}

		//! 再生位置をミリ秒で取得
		public int GetSeekPosition()
		{
			return (int)(_movieController.player.GetTime() / 1000);
		}

		//! ムービーの時間をミリ秒で取得
		public int GetDuration()
		{
			int totalFrames = (int)_movieController.player.movieInfo.totalFrames;
			// framerateN is divided by 1000 and truncated, e.g. 29970 gives 29; any value below
			// 1000 gives 0 and the -1 result.
			int ifps = (int)(_movieController.player.movieInfo.framerateN / 1000);
			if (ifps == 0)
				return -1;

			// Multiplying before dividing keeps part seconds, e.g. 910 frames at 30 gives 30333.
			return (int)((long)totalFrames * 1000 / ifps); // ミリ秒
		}

		//! 再生中のフレームを％で取得
		public int GetCurrentSeekPercent()
		{
			return GetSeekPosition() * 100 / GetDuration();
		}

		//! 指定の場所に移動
		public void SeekTo(int seek)
		{
			int ifps = (int)(_movieController.player.movieInfo.framerateN / 1000);
			// Converts milliseconds to a frame index, e.g. 2000 ms at 30 fps gives frame 60; the
			// player is stopped first so the seek position applies when it starts again.
			int frame = (seek * ifps / 1000); // ミリ秒

			_movieController.player.Stop();
			_movieController.player.SetSeekPosition(frame);
			_movieController.player.Start();
		}

		//! 準備完了かどうか
		public bool IsReady()
		{
			return _movieController.player.status == CriWare.CriMana.Player.Status.Ready;
		}

		//! 再生中かどうか
		public bool IsPlaying()
		{
			return _movieController.player.status == CriWare.CriMana.Player.Status.Playing && !IsPaused();
		}

		//! ポーズ中かどうか
		public bool IsPaused()
		{
			return _movieController.player.IsPaused();
		}

		//! 停止中かどうか
		public bool IsStopped()
		{
			return _movieController.player.status == CriWare.CriMana.Player.Status.Stop;
		}

		//! 終了しているかどうか
		public bool IsFinished()
		{
			return _movieController.player.status == CriWare.CriMana.Player.Status.PlayEnd;
		}

		//! エラー状態かどうか
		public bool IsError()
		{
			return _movieController.player.status == CriWare.CriMana.Player.Status.Error;
		}
	}
}
