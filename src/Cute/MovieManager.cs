/*
 * Registers itself as the global movie manager, then waits for preferences before building the
 * file roots. On the first Load it creates a child player from a prefab and forwards playback,
 * volume, seek, status and callback calls to it. Each forwarding method checks for a player first,
 * so calls made before Load or after Unload return defaults instead of reaching a destroyed
 * object. A Load made before Start finishes gets only the bare filename, because the root is still
 * null.
 */
using System.Collections;

using UnityEngine;

namespace Cute
{
    public class MovieManager : MonoBehaviour, IManager
    {
        /// <summary>
        /// Kept here so that a player created later starts at the last volume set, even if
        /// SetVolume ran before any player existed.
        /// </summary>
        private float _volume = 1.0f;
        private string fileRootPath;
        private string streamingAssetfileRootPath;

        //Prefabの参照
        private MoviePlayer _player;
        /// <summary>
        /// A new overlay is made on each PlayWithSubtitles call, and Stop finishes it and clears
        /// this field.
        /// </summary>
        private Wizard.MovieSubtitles _movieSubtitles;



        //*************************************************
        //初期化処理
        //*************************************************
        //---------------------------------------------
        //入り口
        //---------------------------------------------
        private IEnumerator Start()
        {
            // Registration comes before the wait, so other code can reach the manager at once,
            // even while the roots are still unset.
            Toolbox.MovieManager = this;

            //パスの取得
            while (CustomPreference.isPreferenceComplete == false)
            {
                yield return null;
            }

            // Load appends the filename straight onto this root, so Load("a.mp4") asks the player
            // for this root followed by "a.mp4".
            fileRootPath = "file:///" + Application.persistentDataPath + "/";
            streamingAssetfileRootPath = "file:///" + Application.streamingAssetsPath+"/";
        }

        //---------------------------------------------
        //プレイヤー作成
        //---------------------------------------------
        private void CreateMoviePlayer()
        {
            GameObject objPlayer = Instantiate(Resources.Load("Prefab/Movie/MoviePlayer")) as GameObject;
            // Parenting the player under the manager puts its object inside the manager's
            // hierarchy.
            objPlayer.transform.parent = this.transform;
            _player = objPlayer.GetComponent<MoviePlayer>();
            // Applies the stored volume, so a player made after SetVolume still gets that value.
            _player.SetVolume(_volume);
        }

        //*************************************************
        //動画の操作関係
        //*************************************************
        //ロード
        public void Load(string filename)
        {
            // An existing player is reused, so a second Load hands the new path to the same player
            // and keeps its registered callbacks.
            if (!_player) CreateMoviePlayer();
            _player.Load(fileRootPath + filename);
        }

        public void Unload()
        {
            // After destruction takes effect, Unity's overloaded null check makes _player test
            // false, so the next Load builds a fresh player, and the old player's callbacks go
            // with it.
            if (_player) Destroy(_player.gameObject);
        }

        //動画再生
        public void Play()
        {
            // Play is ignored without a player and while playing; a finished or error player plays
            // only if it also reports ready, paused or stopped.
            if (IsReady()||IsPaused()||IsStopped())
            {
                _player.Play();
            }
        }

        //動画再生（字幕つき）
        public void PlayWithSubtitles(string subtitlesCSV)
        {
            GameObject resource = (GameObject)Resources.Load("UI/MovieSubtitles");
            _movieSubtitles = NGUITools.AddChild(UIManager.GetInstance().UIManagerRoot.gameObject, resource).GetComponent<Wizard.MovieSubtitles>();

            //スタート時に字幕も動かす
            SetCallbackStart(() =>
            {
                _movieSubtitles.PlaySubtitles(subtitlesCSV);
            });

            Play();
        }


        //動画停止
        public void Stop()
        {
            //動いていたら消す
            if (_movieSubtitles != null)
            {
                // The overlay is finished even when the player is not playing or paused.
                _movieSubtitles.Finish();
                _movieSubtitles = null;
            }

            if (IsPlaying()||IsPaused())
            {
                _player.Stop();
            }
        }

        //動画一時停止
        public void Pause()
        {
            if (IsPlaying())
            {
                _player.Pause();
            }
        }


        //*************************************************
        //設定
        //*************************************************
        public void SetVolume(float volume)
        {
            _volume = volume;

            // Without a player, the value is only stored here and is applied when
            // CreateMoviePlayer runs.
            if (!_player) return;
            _player.SetVolume(volume);
        }


        //*************************************************
        //情報取得
        //*************************************************
        //シーク位置
        public int GetSeekPosition()
        {
            if (!_player) return 0;
            return _player.GetSeekPosition();
        }

        //時間
        public int GetDuration()
        {
            if (!_player) return 0;
            return _player.GetDuration();
        }

        //シークの割合
        public int GetCurrentSeekPercent()
        {
            if (!_player) return 0;
            return _player.GetCurrentSeekPercent();
        }

        //動画をシークする
        public void SeekTo(int seek)
        {
            if (!_player) return;
            _player.SeekTo(seek);
        }


        //*************************************************
        //状態取得
        //*************************************************
        //準備完了
        public bool IsReady()
        {
            if (!_player) return false;
            return _player.IsReady();
        }
        //再生中
        public bool IsPlaying()
        {
            if (!_player) return false;
            return _player.IsPlaying();
        }
        //一時停止中
        public bool IsPaused()
        {
            if (!_player) return false;
            return _player.IsPaused();
        }
        //停止中
        public bool IsStopped()
        {
            if (!_player) return false;
            return _player.IsStopped();
        }
        //終了
        public bool IsFinished()
        {
            if (!_player) return false;
            return _player.IsFinished();
        }
        //エラー状態か？
        public bool IsError()
        {
            // A missing player counts as an error, while the other state queries return false in
            // that case.
            if (!_player) return true;
            return _player.IsError();
        }

        //*************************************************
        //コールバック
        //*************************************************
        public void SetCallbackReady(System.Action callback)
        {
            if (!_player) return;
            // Handlers are only ever added here, and they stay until the player is destroyed.
            _player.CallbackReady += callback;
        }

        public void SetCallbackStart(System.Action callback)
        {
            if (!_player) return;
            _player.CallbackStart += callback;
        }

        public void SetCallbackEnd(System.Action callback)
        {
            if (!_player) return;
            _player.CallbackEnd += callback;
        }
    }
}
