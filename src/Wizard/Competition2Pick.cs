/*
 * Drives the competition two-pick screen. On first start it asks the server for lobby info and,
 * based on the returned prepare state, either shows the lobby or builds the class-selection or
 * card-selection view. The selection views, card list and card detail are instantiated from
 * prefabs on demand and parented under this object. A class decision hides class selection and
 * opens card selection, and finishing card selection repeats the server query so the new state
 * chooses the next view. Loaded asset paths collect in two lists that are released on close.
 * CleanBeforeLobby destroys the created views and top bar before the lobby appears.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TableData.Arena.TwoPick;

using static Wizard.Scripts.Network.Data.TaskData.Arena.TwoPickInfo;
using Wizard;

namespace Wizard
{
	public class Competition2Pick : UIBase
	{
		/// <summary>
		/// The lobby already exists in the scene, so it is only activated and deactivated, never
		/// created or destroyed here.
		/// </summary>
		[SerializeField] private CompetitionLobby _lobby;
		[SerializeField] private GameObject _classSelectPrefab;
		[SerializeField] private GameObject _cardSelectPrefab;
		[SerializeField] private UICardList _cardListPrefab;
		[SerializeField] public CardDetailUI CardDetailPrefab;
		[SerializeField] private Camera _detailCamera;
		[SerializeField] private UITexture _bgTexture;
        [SerializeField] private UIPanel _bg2Panel;

		private CompetitionClassSelect _classSelect;
		private CompetitionCardSelect _cardSelect;
		private UICardList _cardList;
		private CardDetailUI CardDetail;
		private TopBar _topBar;
        /// <summary>
        /// One layer index serves two purposes: CardDetail.Initialize receives it directly, and
        /// _cardList.Init receives its name via LayerMask.LayerToName, so both end up on the same
        /// layer.
        /// </summary>
        private const int DETAIL_LAYER = 14;

		private const string BG_TEXTURE_PATH = "bg_competition";
		private const float BG_FADE_TIME = 0.5f;
		
		public override void onFirstStart()
		{
			base.onFirstStart();
			StartCompetitionTopTask();
		}

		/// <summary>
		/// Only ever holds the background texture path. It lets LoadResource skip reloading, and
		/// RemoveAsset releases it.
		/// </summary>
		private List<string> _loadFileList = new List<string>();
		/// <summary>
		/// リソースをロード
		/// </summary>
		private void LoadResource(Action onFinish)
		{
			// The path is built with isFetch false here, while InitializeBackGround uses true for
			// the actual load. On a first call onFinish runs asynchronously after the group load.
			// On later calls it runs immediately and synchronously.
			var texturePath = GetBackGroundTexturePath(false);

			if( !_loadFileList.Contains(texturePath) )
			{
				_loadFileList.Add(GetBackGroundTexturePath(false));

				StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadFileList, 
					() => Cute.EventExtension.Call(onFinish), true));
			}
			else
			{
				onFinish();
			}
		}

		/// <summary>
		/// TopBarの初期化
		/// </summary>
		private void InitializeTopBar()
		{
            // The top bar is built once. CleanBeforeLobby nulls it, so it is rebuilt the next time
            // a selection view starts.
            if (_topBar != null) return;

            // バック設定
			var param = new UIManager.ChangeViewSceneParam();
			param.MyPageMenuIndex = (int)MyPageMenu.MenuIndex.COMPETITION;
			param.IsCutCardMotion = true;
			// The top bar's back action returns to the competition page through MyPageMenu.
			param.OnFinishChangeView = () => MyPageMenu.Instance.GoToCompetition();

            // タイトル取得
			var title = Data.SystemText.Get("Competition_0006");
			
			_topBar = UIManager.GetInstance().CreateTopBar(gameObject, title, UIManager.ViewScene.MyPage, false, param, false);
			_topBar.gameObject.layer = LayerMask.NameToLayer("FrontUI");
		}
		
		/// <summary>
		/// ロビーの開始
		/// </summary>
		private void StartLobby(CompetitionLobbyData data)
		{
            // Cleaning first ensures no selection view or top bar from an earlier pick stays
            // visible over the lobby. The second background panel is then faded to alpha 0.
            CleanBeforeLobby();
			TweenAlpha.Begin(_bg2Panel.gameObject, BG_FADE_TIME, 0f);
            UIManager.GetInstance().ShowFooterMenu(true);

            _lobby.LobbyData = data;
			_lobby.gameObject.SetActive(true);
		}
		
		/// <summary>
		/// クラス選択を開始
		/// </summary>
		private void StartClassSelection(CandidateClass classInfo, DeckData alreadySelectedDeckData)
		{
			UIManager.GetInstance().ShowFooterMenu(false);
            _lobby.gameObject.SetActive(false);
			
			_classSelect.ClassInfo = classInfo;
			_classSelect.Init(_topBar);
			_classSelect.gameObject.SetActive(true);
			
			// The four candidate class ids are passed in fixed order 1 to 4.
			var clanIdList = new[]{ classInfo.classId1, classInfo.classId2, classInfo.classId3, classInfo.classId4 };
			_classSelect.setClass(clanIdList, alreadySelectedDeckData);

			// Only when a deck was already built is its class blocked. This prevents a second pick
			// from reusing that class.
			if (alreadySelectedDeckData != null)
			{
				_classSelect.SetCannotSelectClass(alreadySelectedDeckData.GetDeckClassID());
			}
		}

		/// <summary>
		/// クラス選択を生成
		/// </summary>
        private void CreateClassSelection()
		{
			// Built once and reused until CleanBeforeLobby destroys it and nulls the field.
			if (_classSelect != null)
			{
				return;
			}
			
			GameObject objClassSelect = Instantiate(_classSelectPrefab);
			
			// The component is added at runtime, so the prefab itself does not carry it.
			_classSelect = objClassSelect.AddComponent<CompetitionClassSelect>();
			_classSelect.transform.parent = transform;
			_classSelect.transform.localPosition = Vector3.zero;
			_classSelect.transform.localScale = Vector3.one;
			_classSelect.ParentObject = gameObject;
			_classSelect.LoadAssetList = assetPathList;
			
			// After a class is decided, the view is reset and hidden. Card selection is then
			// created or reset, and started with the DeckInfo and CardInfo held by the class
			// selection.
			_classSelect.DecideAction = (clan, chaos) =>
			{
				_classSelect.Reset();
				_classSelect.gameObject.SetActive(false);
				
				CreateCardSelection();
				StartCoroutine(StartCardSelection(_classSelect.DeckInfo, _classSelect.CardInfo));
			};
			
			_classSelect.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// カード選択を生成
		/// </summary>
		private void CreateCardSelection()
		{
			// On reuse, only the cost curve and card count are reset. The existing card list and
			// detail are kept.
			if (_cardSelect != null)
			{
                _cardSelect.Reset2PickCostCurve();
                _cardSelect.Reset2PickCardNumber();
                return;
			}
			
			// The card list and card detail must exist before card select is created, because card
			// select is given references to both.
			_cardList = Instantiate(_cardListPrefab).GetComponent<UICardList>();
			_cardList.SetActive(false);
			_cardList.SubmitDeckType = GenerateDeckCodeTask.SubmitDeckType.TWO_PICK;
			_cardList.SetFormatIcon("icon_2pick");
            _cardList.SetLabelPositionToNoDeckName();
			_cardList.SetCamera(_detailCamera);

			CardDetail = Instantiate(CardDetailPrefab);
			CardDetail.transform.parent = transform;
			CardDetail.transform.localPosition = Vector3.zero;
			CardDetail.transform.localScale = Vector3.one;
			CardDetail.Initialize(DETAIL_LAYER);
			CardDetail.gameObject.SetActive(false);
		
			GameObject objCardSelect = Instantiate(_cardSelectPrefab);
			
			_cardSelect = objCardSelect.AddComponent<CompetitionCardSelect>();
			_cardSelect.transform.parent = transform;
			_cardSelect.transform.localPosition = Vector3.zero;
			_cardSelect.transform.localScale = Vector3.one;
			_cardSelect.UiCardList = _cardList;
			_cardSelect.UiCardDetail = CardDetail;
			// Finishing card selection goes back to the server query rather than straight to the
			// lobby, so the returned state decides what is shown.
			_cardSelect.OnFinish = StartCompetitionTopTask;
			
			_cardSelect.gameObject.SetActive(false);
		}
		 
		/// <summary>
		/// カード選択を開始
		/// </summary>
		private IEnumerator StartCardSelection(Deck deck, Wizard.Scripts.Network.Data.TaskData.Arena.TwoPick.CandidateCardInfo cardInfo, Action onFinish = null)
		{
            // フッターメニューを非表示に
            UIManager.GetInstance().ShowFooterMenu(false);
            _lobby.gameObject.SetActive(false);
			
			_cardList.SetClan((CardBasePrm.ClanType)deck.classId);
			_cardList.SetShareButtonUse(true);
			_cardSelect.gameObject.SetActive(true);
			_cardSelect.SetInfo(deck, cardInfo);
			_cardSelect.Init();

			// cardIDリストを取得
			var loadIDList = new List<int>();
			var loadFileList = new List<string>();
			
			// The load callback clears this flag, and the coroutine polls it once per frame until
			// the card images are loaded.
			bool isLoad = true;
				
			if (deck != null) { loadIDList.AddRange(deck.cardIds); }
			loadFileList.AddRange(_cardList.GetLoadFileList(loadIDList));
			
			// If there are no files to load, the wait is skipped and the list is shown at once.
			if(loadFileList.Count > 0)
			{
                // 指定のカード画像をロード
                StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(loadFileList, () => isLoad = false, true));
				// Recorded so that RemoveAsset releases these images on close.
				assetPathList.AddRange(loadFileList);
				
				while(isLoad){ yield return null; }
			}
			
			// 表示
			_cardList.Init(gameObject, CardDetail, null, () => _cardList.SetActive(false), 
				(LayerMask.LayerToName(DETAIL_LAYER)), false, (CardBasePrm.ClanType)deck.classId, 30);
			_cardList.ReSearchUIRoot();

			// ソート
			var cardList = new List<int>();
			cardList.AddRange(deck.cardIds);
			
			var cardManager = UIManager.GetInstance().getUIBase_CardManager();
			// Card ids are sorted by the shared card manager with the default master id and added
			// to the scroll list in that order.
			var sortCardList = cardManager.SortIDList(cardList, CardMaster.CardMasterId.Default);
			
			for (int i = 0; i < sortCardList.Count; i++){ _cardList.addScrollItem(sortCardList[i]); }
			
			// Runs only after the list is filled. StartCompetitionTopTask uses it to report the
			// screen ready.
			onFinish?.Invoke();
		}


        /// <summary>
        /// Collects card image paths loaded for card selection and is also handed to class
        /// selection.
        /// </summary>
        List<string> assetPathList = new List<string>();
        /// <summary>
        /// ロビーに入る前にClearする.
        /// </summary>
        private void CleanBeforeLobby()
        {
            // Each object is destroyed and its field nulled, so the Create methods and
            // InitializeTopBar rebuild them on the next use. Card select and card list clear their
            // data with RemoveData before being destroyed.
            if (_classSelect != null)
			{
				Destroy(_classSelect.gameObject);
				_classSelect = null;
			}

			if (_cardSelect != null)
			{
				_cardSelect.RemoveData();
				Destroy(_cardSelect.gameObject);
				_cardSelect = null;
			}
			if (_cardList != null)
			{
				_cardList.RemoveData();
				Destroy(_cardList.gameObject);
				_cardList = null;

			}
			if (CardDetail != null)
			{
				Destroy(CardDetail.gameObject);
				CardDetail = null;
			}
			if (_topBar != null)
			{
				Destroy(_topBar.gameObject);
				_topBar = null;
			}

			// アクティブ状態をオフに
			_bgTexture.gameObject.SetActive(false);
			_detailCamera.gameObject.SetActive(false);
        }
        /// <summary>
        /// ロードしたアセットを破棄
        /// </summary>
        public void RemoveAsset()
        {
			// Both groups are released, but neither list is cleared.
			if (assetPathList != null)
			{
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(assetPathList);
			}

			if (_loadFileList != null)
			{
				Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
			}
		}




        /// <summary>
        /// コンペティションの抽選状態判定を開始
        /// </summary>
        private void StartCompetitionTopTask()
		{
			// This is reached on first start and again whenever card selection finishes.
			var task = new CompetitionLobbyInfoTask();
			
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, 
				resultCode =>
				{
					// SETTING_COMPLETED shows the lobby without fade-in and skips the background
					// load. Every other state first ensures the background texture is loaded.
					// States not matched by the switch then do nothing.
					var state = task.Data.TwopickData.GetPrepareState();

					if (state == PREPARE_STATE.SETTING_COMPLETED)
					{
						StartLobby(task.Data);
						StartCoroutine(OnReadyViewScene(false));
					}
					else
					{
						LoadResource(() =>
						{
							switch (state)
							{
							case PREPARE_STATE.CLASS_SELECT:
								// The top bar and background are set up before the class view,
								// because Init receives _topBar.
								InitializeTopBar();
								InitializeBackGround();
								CreateClassSelection();
								StartClassSelection(task.Data.TwopickData.ClassInfo, task.Data.FirstDeck);
								StartCoroutine(OnReadyViewScene(true));
								break;
							case PREPARE_STATE.CARD_SELECT:
								InitializeTopBar();
								InitializeBackGround();
								CreateCardSelection();
								// Readiness is reported 0.3 seconds after the card list is filled,
								// with fade-in.
								StartCoroutine(StartCardSelection(task.Data.TwopickData.DeckInfo,
														task.Data.TwopickData.CandidateCardInfo,
														() => StartCoroutine(OnReadyViewScene(true, 0.3f))));
								break;
							}
						});
					}
				}));
		}
		
		
        /// <summary>
        /// 背景Textureファイルのパスを取得
        /// </summary>
		private string GetBackGroundTexturePath(bool isFetch)
		{
			return Cute.Toolbox.ResourcesManager.GetAssetTypePath(BG_TEXTURE_PATH, Cute.ResourcesManager.AssetLoadPathType.Background, isFetch);
		}

		/// <summary>
		/// 背景の初期化
		/// </summary>
		private void InitializeBackGround()
		{
			// The same loaded texture is assigned to both this screen's background and the lobby's
			// background.
			var bgTexture = Cute.Toolbox.ResourcesManager.LoadObject(GetBackGroundTexturePath(true), true, false) as Texture;
            _bgTexture.mainTexture = bgTexture;
            _lobby.BgTexture.mainTexture = bgTexture;
		}
		
		protected override void onClose()
		{
            // Created views are destroyed first, then the loaded asset groups are released, and
            // finally the lobby is closed.
            CleanBeforeLobby();
            RemoveAsset();
            _lobby.Close();
        }
        /// <summary>
        /// Viewが遷移できるときの処理
        /// </summary>
        private IEnumerator OnReadyViewScene(bool isFadein, float delaySecond = 0f)
        {
            // The view change is reported to UIManager only after the delay, which defaults to
            // zero.
            yield return new WaitForSeconds(delaySecond);
            UIManager.GetInstance().OnReadyViewScene(isFadein, null, null);
        }
	}
}
