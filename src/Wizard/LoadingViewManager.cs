/*
 * Owns the loading overlays: a download screen, a general in-scene screen, a centered one, a
 * matching one, a battle one, an offline one and a background download notice. Each is
 * instantiated from a prefab on first request under UIManager's loading layer, then reused by
 * reactivating and fading it in. The in-scene overlays are closed with FadeOut and kept, while the
 * notice is destroyed. Most open and close calls do nothing while UIManager reports no available
 * memory. The in-scene and centered screens carry a sticky force flag, so non-forced close calls
 * cannot hide a screen that a forced open showed.
 */
using UnityEngine;
using Cute;

namespace Wizard
{
	using static Cute.Toolbox;
	
	/// <summary>
	/// ローディング関係のテクスチャ利用数削減目的のクラス。
	/// </summary>
	public class LoadingViewManager
	{
		/// <summary>
		/// フェードインする時の透明度
		/// </summary>
		private const float LOADINGINSCENE_ALPHA = 1.0f;

		/// <summary>
		/// フェードイン時間
		/// </summary>
		private const float LOADINGINSCENE_PANELFADEINDUR = 0.1f;
		/// <summary>
		/// シーン中のロード画面。
		/// </summary>
		private LoadingInScene _lodingInSceneObj = null;
		/// <summary>
		/// ダウンロード中のロード画面
		/// </summary>
		private LoadingBase _loadingInDownLoad = null;
		/// <summary>
		/// シーン中のロード画面。
		/// </summary>
		private LoadingInScene _lodingInSceneCenterObj = null;
		/// <summary>
		/// マッチング中のロード画面。
		/// </summary>
		private LoadingInScene _lodingInSceneMatchingObj = null;
		/// <summary>
		/// バトル中のロード画面
		/// </summary>
		private LoadingInScene _lodingInSceneBattleObj = null;
		/// <summary>
		/// オフラインの時に表示するロード画面。表示のみ。
		/// </summary>
		private LoadingInScene _loadingInNetworkOffline = null;
		/// <summary>
		/// バックグラウンドダウンロード連絡用プレハブ
		/// </summary>
		private GameObject		_bgDownloadInfo = null;

		/// <summary>
		/// ロード中か。
		/// </summary>
		public bool IsLoadingScene{get;private set;} = false;
		/// <summary>
		/// シーン中のロード画面が強制でフェードインされているか
		/// </summary>
		private bool _loadingInSceneForce = false;
		/// <summary>
		/// シーン中のロード画面が強制でフェードインされているか
		/// </summary>
		private bool _loadingInSceneCenterForce = false;

		/// <summary>
		/// ロード中に表示している数
		/// </summary>
		private int		_loadingCnt	= 0;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public LoadingViewManager()
		{
			
		}

		/// <summary>
		/// 物語ロード画面を生成
		/// </summary>
		public void CreateResourceDownload(LoadingDownLoad.eType Type)
		{
			// Returns before touching IsLoadingScene or the counter when memory is short, so no
			// download screen appears.
			if (UIManager.GetInstance().isNoAvailMemory)
			return;
			
			IsLoadingScene = true;
			// Resetting the counter makes the next UpdateLoadingNum tween start from 0.
			_loadingCnt = 0;
			LoadingBase InLoading = UIManager.GetInstance().LoadingInDownLoadPrefab;
			// Falls back to loading the prefab from Resources when UIManager holds none.
			if (InLoading == null)
			{
				InLoading = Resources.Load("UI/layoutParts/LoadingInDownload", typeof(LoadingBase)) as LoadingBase;
			}

			// The image type is written to the prefab's component, so it is copied into the
			// instance made below; if an instance already exists, nothing is instantiated and that
			// instance keeps its earlier type.
			InLoading.GetComponent<LoadingDownLoad>().LoadingDownLoadImageType = Type;
			//ロード画面を生成
			if (_loadingInDownLoad == null)
			{
				_loadingInDownLoad = GameObject.Instantiate(InLoading) as LoadingBase;
				_loadingInDownLoad.transform.parent = UIManager.GetInstance().LoadingLayerObject.transform;
				_loadingInDownLoad.transform.localPosition = Vector3.zero;
				_loadingInDownLoad.transform.localScale = Vector3.one;
				
				// The fade object is created only alongside a new download screen.
				UIManager.GetInstance().CreatFadeObj();
				
			}
		}

		/// <summary>
		/// 物語ロード画面をフェードアウトさせる
		/// </summary>
		public void FadeOutResourceDownload()
		{
			if (_loadingInDownLoad != null)
			{
				_loadingInDownLoad.fadeOutLoading();
				// IsLoadingScene is cleared only when a download screen exists; with none, it
				// stays as it was.
				IsLoadingScene = false;
			}
		}
		
		/// <summary>
		/// 物語ロード画面を破棄する
		/// </summary>
		public void CloseResourceDownload()
		{
			if (_loadingInDownLoad != null)
			{
				_loadingInDownLoad.closeLoading();
				IsLoadingScene = false;
			}
		}

		/// <summary>
		/// Checks activeSelf of the download, in-scene, centered, matching and battle screens; the
		/// offline screen is not counted.
		/// </summary>
		public bool IsOpenAny()
		{
			if(_loadingInDownLoad != null && _loadingInDownLoad.gameObject.activeSelf) return true;
			if(_lodingInSceneObj != null && _lodingInSceneObj.gameObject.activeSelf) return true;
			if(_lodingInSceneCenterObj != null && _lodingInSceneCenterObj.gameObject.activeSelf) return true;
			if(_lodingInSceneMatchingObj != null && _lodingInSceneMatchingObj.gameObject.activeSelf) return true;
			if(_lodingInSceneBattleObj != null && _lodingInSceneBattleObj.gameObject.activeSelf) return true;

			return false;
		}

		/// <summary>
		/// 中央のロード画面が有効か
		/// </summary>
		public bool IsEnableInSceneCenterObj()
		{
			// activeInHierarchy also requires the parents to be active, unlike the activeSelf
			// checks in IsOpenAny.
			return _lodingInSceneCenterObj != null && _lodingInSceneCenterObj.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// シーン中のロード画面を生成
		/// </summary>
		public void CreateInScene(bool notBlack = false, bool notCollider = false, bool force = true, int playIndex = -1)
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return;

			// OR-ing keeps the flag set once any caller opens with force, and only a forced
			// CloseInScene clears it. Example: CreateInScene(force: true) followed by
			// CloseInScene(false) leaves the screen up, and CloseInScene(true) then fades it and
			// resets the flag.
			_loadingInSceneForce |= force;
			if (_lodingInSceneObj == null)
			{
				_lodingInSceneObj = GameObject.Instantiate(UIManager.GetInstance().LoadingInScenePrefab) as LoadingInScene;
				_lodingInSceneObj.transform.parent = UIManager.GetInstance().LoadingLayerObject.transform;
				_lodingInSceneObj.transform.localScale = Vector3.one;
				_lodingInSceneObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, LOADINGINSCENE_PANELFADEINDUR);
			}
			else
			{
				// An existing screen is faded in again only when it is inactive or fading out, so
				// repeated calls while it shows do not restart the fade.
				if(_lodingInSceneObj.isActiveAndEnabled == false || _lodingInSceneObj.IsFadeout)
				{
					_lodingInSceneObj.gameObject.SetActive(true);
					_lodingInSceneObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, LOADINGINSCENE_PANELFADEINDUR);
				}
			}
		}

		/// <summary>
		/// シーン中のロード画面を破棄
		/// </summary>
		public void CloseInScene(bool force = true)
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return;
			
			if (_lodingInSceneObj != null)
			{
				// A non-forced close works only when no forced open is pending.
				if(force || !_loadingInSceneForce)
				{
					_lodingInSceneObj.FadeOut();
					_loadingInSceneForce = false;
				}
			}
		}

		
		/// <summary>
		/// シーン中のロード画面を生成
		/// </summary>
		public LoadingInScene CreateInSceneMatching(bool notBlack = false, bool notCollider = false)
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return null;

			if (_lodingInSceneMatchingObj == null)
			{
				_lodingInSceneMatchingObj = GameObject.Instantiate(UIManager.GetInstance().LoadingInSceneMatchingPrefab) as LoadingInScene;
				_lodingInSceneMatchingObj.transform.parent = UIManager.GetInstance().LoadingLayerObject.transform;
				_lodingInSceneMatchingObj.transform.localScale = Vector3.one;
				// The matching, battle and centered screens fade in over 0.5 seconds instead of
				// LOADINGINSCENE_PANELFADEINDUR.
				_lodingInSceneMatchingObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
			}
			else
			{
				if(_lodingInSceneMatchingObj.isActiveAndEnabled == false  || _lodingInSceneMatchingObj.IsFadeout)
				{
					_lodingInSceneMatchingObj.gameObject.SetActive(true);
					_lodingInSceneMatchingObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
				}
			}
			
			return _lodingInSceneMatchingObj;
		}
		public LoadingInScene CloseInSceneMatching()
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return null;
			
			if (_lodingInSceneMatchingObj != null)
			{
				_lodingInSceneMatchingObj.FadeOut();
			}
			// Returns the field, which is null if the screen was never created.
			return _lodingInSceneMatchingObj;
		}
		public LoadingInScene CreateInSceneBattle(bool notBlack = false, bool notCollider = false)
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return null;

			// open records whether the battle screen was just shown, so progress setup runs once
			// per showing and not on calls while it is already up.
			bool open = false;
			if (_lodingInSceneBattleObj == null)
			{
				_lodingInSceneBattleObj = GameObject.Instantiate(UIManager.GetInstance().LoadingInSceneBattlePrefab) as LoadingInScene;
				_lodingInSceneBattleObj.transform.parent = UIManager.GetInstance().LoadingLayerObject.transform;
				_lodingInSceneBattleObj.transform.localScale = Vector3.one;
				_lodingInSceneBattleObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
				open = true;
			}
			else
			{
				// 途中降臨のとき、LoadingInSceneBattleが重複して表示されて上にいため回避
				if(_lodingInSceneBattleObj.isActiveAndEnabled == false  || _lodingInSceneBattleObj.IsFadeout)
				{
					_lodingInSceneBattleObj.gameObject.SetActive(true);
					_lodingInSceneBattleObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f);
					open = true;
				}
			}

			if(open)
			{
				// リソースのロード数カウントをリセット
				AssetManager.ResetLoadCount();
				// Progress display is turned on first; the comment text and a fixed maximum asset
				// count are then set only if a progress object exists.
				_lodingInSceneBattleObj.SetShowProgress(true, true);
				if(_lodingInSceneBattleObj.ProgressObj)
				{
					_lodingInSceneBattleObj.ProgressObj.setLoadingComment(Wizard.Data.SystemText.Get("System_0001"));
					_lodingInSceneBattleObj.ProgressObj.setMaxAssetsNum(true, 145);
				}
			}

			return _lodingInSceneBattleObj;
		}
		public LoadingInScene CloseInSceneBattle()
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return null;
			
			if (_lodingInSceneBattleObj != null)
			{
				_lodingInSceneBattleObj.FadeOut();
			}
			return _lodingInSceneBattleObj;
		}

		public void CreateInSceneCenter(bool notBlack = false, bool notCollider = false, bool force = true, string overrideText = null)
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return;

			// The notBlack argument is overwritten, so this screen always fades in with notBlack
			// false.
			notBlack = false;
			if (_lodingInSceneCenterObj == null)
			{
				_lodingInSceneCenterObj = GameObject.Instantiate(UIManager.GetInstance().LoadingInSceneCenterPrefab) as LoadingInScene;
				_lodingInSceneCenterObj.transform.parent = UIManager.GetInstance().LoadingLayerObject.transform;
				_lodingInSceneCenterObj.transform.localScale = Vector3.one;
			}
			// Same sticky force rule as the in-scene screen, paired with CloseInSceneCenter.
			_loadingInSceneCenterForce |= force;

			// Unlike CreateInScene, the centered screen is reactivated and faded in on every call,
			// even if it is already showing; overrideText is passed on to FadeIn.
			_lodingInSceneCenterObj.gameObject.SetActive(true);
			_lodingInSceneCenterObj.FadeIn(notBlack, notCollider, LOADINGINSCENE_ALPHA, 0.5f, overrideText);
		}
		public void CloseInSceneCenter(bool force = true, bool disableCollider=false)
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return;
			
			if (_lodingInSceneCenterObj != null)
			{
				if(force || !_loadingInSceneCenterForce)
				{
					// disableCollider is passed to FadeOut only here; the other screens use the
					// plain FadeOut.
					_lodingInSceneCenterObj.FadeOut(disableCollider);
					_loadingInSceneCenterForce = false;
				}
			}
		}

		/// <summary>
		/// オフライン通信の時のロード画面を生成
		/// </summary>
		public void CreateInSceneNetworkOffline()
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return;

			if (_loadingInNetworkOffline == null)
			{
				_loadingInNetworkOffline = GameObject.Instantiate(UIManager.GetInstance().LoadingForNetworkOfflinePrefab) as LoadingInScene;
				_loadingInNetworkOffline.transform.parent = UIManager.GetInstance().LoadingLayerObject.transform;
				_loadingInNetworkOffline.transform.localScale = Vector3.one;
			}

			_loadingInNetworkOffline.gameObject.SetActive(true);
			// Fades in on every call with notBlack false, notCollider true and an alpha of 0.5
			// rather than LOADINGINSCENE_ALPHA.
			_loadingInNetworkOffline.FadeIn(false, true, 0.5f, 0.5f);
		}

		/// <summary>
		/// オフライン通信の時のロード画面を破棄
		/// </summary>
		public void CloseInSceneNotNetwork()
		{
			if (UIManager.GetInstance().isNoAvailMemory)
			return;
			
			// The offline screen has no force flag, so any call fades it out if it exists.
			if (_loadingInNetworkOffline != null)
			{
				_loadingInNetworkOffline.FadeOut();
			}
		}
		
		//*----------------------------------------------------------------------------*/
		/// <summary>
		/// バックグラウンドダウンロードお知らせプレハブを作る
		/// </summary>
		//*----------------------------------------------------------------------------*/
		public void CreateBackgroundDownloadInfo()
		{
			// At most one notice exists, and a second call while it lives does nothing.
			if( _bgDownloadInfo != null )
				return;
			
			_bgDownloadInfo = GameObject.Instantiate(Resources.Load("UI/layoutParts/BgDownloadInfo")) as GameObject;
			_bgDownloadInfo.transform.parent	 	= UIManager.GetInstance().LoadingLayerObject.transform;
			_bgDownloadInfo.transform.localPosition = new Vector3(0, 0, 0);
			_bgDownloadInfo.transform.localScale    = new Vector3(1, 1, 1);
		}
		
		//*----------------------------------------------------------------------------*/
		/// <summary>
		/// バックグラウンドダウンロードお知らせプレハブを壊す
		/// </summary>
		//*----------------------------------------------------------------------------*/
		public void DestroyBackgroundDownloadInfo()
		{
			if( _bgDownloadInfo != null )
			{
				GameObject.Destroy(_bgDownloadInfo);
				// Clearing the field lets the next CreateBackgroundDownloadInfo build a fresh
				// notice.
				_bgDownloadInfo = null;
			}
		}

		//*----------------------------------------------------------------------------*/
		/// <summary>
		/// ローディング画面の数値表示の更新
		/// </summary>
		//*----------------------------------------------------------------------------*/
		public void UpdateLoadingNum( int percent )
		{
			var oldloadingCount = _loadingCnt;
			_loadingCnt = percent;
			
			// Tweens from the previous value to the new one over 0.25 seconds on UIManager's
			// object, which receives each step through a method named UpdateHandler. Example:
			// calling with 0 and then 40 tweens the value from 0 to 40.
			iTween.ValueTo (UIManager.GetInstance ().gameObject, iTween.Hash ("from",oldloadingCount,"to",_loadingCnt,"time",0.25f,"onupdate", "UpdateHandler"));
		}
	}
}
