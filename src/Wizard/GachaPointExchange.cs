/*
 * Shows the cards from one pack that can be exchanged for gacha points, grouped under class tabs,
 * and runs the exchange. CreateCardList loads the profile atlas, builds the class tabs, then asks
 * the server for the exchangeable rewards per class. The reply greys out empty tabs and selects
 * one, and selecting a tab loads that class's card objects and fills the scroll view plates. A
 * plate's button opens a confirm dialog, confirming sends the exchange request, and success shows
 * a dialog whose closing calls the close callback. SetCallBack and CreateCardList must both run
 * before any exchange, since the callbacks and pack config are read later.
 */
namespace Wizard
{
	using Cute;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class GachaPointExchange : MonoBehaviour
	{
		/// <summary>
		/// Sprite for the ALL tab; every other class tab uses "class_tab_" plus its two-digit
		/// index, e.g. index 3 gives class_tab_03.
		/// </summary>
		private const string SPRITE_CLASS_TAB_NEUTRAL = "class_tab_neutral";
		/// <summary>
		/// Depth of the confirm and success dialogs; the reward view inside the confirm dialog uses
		/// the inner depth 610 and sorting order 2 so it sits above the dialog panel.
		/// </summary>
		private const int CONFIRM_DIALOG_DEPTH = 600;
		private const int CONFIRM_DIALOG_INNER_DEPTH = 610;
		private const int SORTING_ORDER_REWARD_DIALOG = 2;
		private const int CARD_OBJECT_DEPTH = 20;
		/// <summary>
		/// Scale and frame-collider scale applied to each card object in InitCardObject, which also
		/// adds the depth of 20 to its widgets.
		/// </summary>
		private const float CARD_OBJECT_SCALE = 0.36f;
		private const float CARD_OBJECT_COLLIDER_SCALE = 0.9f;
		[SerializeField] private SimpleScrollViewUI _gachaPointScrollView = null;
		[SerializeField] private Wizard.UI.Common.TabList _tabListClass = null;
		[SerializeField] private UISprite _spriteClassTab = null;
		[SerializeField] private GameObject _cardObjectRoot = null;
		[SerializeField] private GameObject _cardDetailRoot = null;
		[SerializeField] private GameObject _prefabRewardConfirmDialog = null;
		[SerializeField] private GameObject _prefabExchangeConfirmDialog = null;
		/// <summary>
		/// Asset paths loaded for this screen (the profile atlas bundle); removed as one group in
		/// UnloadResources.
		/// </summary>
		private List<string> _loadedResourceList = new List<string>();
		/// <summary>
		/// Card asset paths taken over from ResourcesManager after each card load; released by
		/// UnloadCardObject before the next load and on destroy.
		/// </summary>
		private List<string> _loadedCardResourceList = new List<string>();
		private UIAtlas _atlasProfile = null;
		/// <summary>
		/// Card objects for the class currently shown, in the order received from UIManager;
		/// indexes here match both plate indexes and _cardDetailIndex.
		/// </summary>
		private List<UIBase_CardManager.CardObjData> _cardObjectList = null;
		private CardDetailUI _cardDetail = null;
		/// <summary>
		/// Index into _cardObjectList of the card open in the detail view; set by a card click and
		/// moved by drags.
		/// </summary>
		private int _cardDetailIndex = 0;
		/// <summary>
		/// Class whose list is shown; starts as NONE so the first tab selection is never treated as
		/// a repeat.
		/// </summary>
		private CardBasePrm.ClanType _displayClassType = CardBasePrm.ClanType.NONE;
		/// <summary>
		/// Server reply mapping each class to its exchangeable rewards; the code indexes it for
		/// every class from ALL up to NONE, so each of those keys must be present.
		/// </summary>
		private Dictionary<CardBasePrm.ClanType, List<GachaPointExchangeInfo>> _exchangableRewardListInClassDict = new Dictionary<CardBasePrm.ClanType, List<GachaPointExchangeInfo>> ();
		private PackConfig _packConfig = null;
		private System.Action _closeDialogCallBack;
		private System.Action _packInfoCallBack;
		/// <summary>
		/// Reads _packConfig, so it is valid only after CreateCardList.
		/// </summary>
		private int _gachaPointPackId
		{
			get
			{
				return _packConfig.GachaPointData.GachaPointPackId;
			}
		}
		public void SetCallBack(System.Action closeDialogCallBack, System.Action packInfoCallBack)
		{
			_closeDialogCallBack = closeDialogCallBack;
			_packInfoCallBack = packInfoCallBack;
		}

		/// <summary>
		/// The card detail dialog is created at once and hidden; the tabs and the first server
		/// request wait until the atlas has loaded, since the tab sprite needs it.
		/// </summary>
		public void CreateCardList(PackConfig packConfig)
		{
			_packConfig = packConfig;
			InitCardDetail ();
			StartCoroutine (LoadInitialResources (() => {
				InitClassTab ();
				// ALL is only a starting value; GrayOutUnnecessaryTab replaces it with the first
				// class that has rewards.
				UpdateExchangeableCardList (CardBasePrm.ClanType.ALL);
			}));
		}

		/// <summary>
		/// Shows the centre loading indicator while the atlas loads and closes it before onFinish
		/// runs.
		/// </summary>
		private IEnumerator LoadInitialResources(System.Action onFinish) 
		{
			UIManager uiMgr = UIManager.GetInstance ();
			uiMgr.createInSceneCenterLoading (false, false, true, null);
			yield return StartCoroutine (LoadProfileAtlas ());
			uiMgr.closeInSceneCenterLoading (true);
			onFinish.Call ();
		}

		private IEnumerator LoadProfileAtlas()
		{
			string profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile);
			// The bundle is loaded asynchronously and its path recorded for unloading; the atlas
			// component is then taken from the object at the path returned with the extra
			// arguments.
			yield return StartCoroutine (Cute.Toolbox.ResourcesManager.LoadAssetAsync (profileAtlasName));
			_loadedResourceList.Add (profileAtlasName);
			profileAtlasName = UIManager.GetInstance().GetSceneAssetPath(UIAtlasManager.AssetBundleNames.Profile, null, true);
			_atlasProfile = Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(profileAtlasName).GetComponent<UIAtlas>();
		}

		private void UnloadResources()
		{
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup (_loadedResourceList);
			_loadedResourceList.Clear ();
		}

		/// <summary>
		/// Releases both the atlas bundle and the current card objects and their assets when the
		/// component goes away.
		/// </summary>
		private void OnDestroy()
		{
			UnloadResources ();
			UnloadCardObject ();
		}

		private void InitCardDetail()
		{
			_cardDetail = DialogCreator.CreateCardDetailDialog (_cardDetailRoot, "Detail");
			// Drags in the detail view page through _cardObjectList; each detail update refreshes
			// the arrow buttons.
			_cardDetail.OnDragCard = CardDetailDragCallback;
			_cardDetail.OnDetailCardUpdate = UpdateCardDetailArrowButtonVisible;
			_cardDetail.gameObject.SetActive (false);
		}

		/// <summary>
		/// An empty id list finishes at once without unloading, so the previous class's card
		/// objects stay in _cardObjectList. Otherwise the old objects are released first, then the
		/// loading indicator shows until the card-load callback sets isLoaded, which is polled once
		/// per frame.
		/// </summary>
		private IEnumerator LoadCardObject(List<int> cardIdList, System.Action onFinish)
		{
			if (cardIdList.Count == 0) 
			{
				onFinish.Call ();
				yield break;
			}
			UnloadCardObject ();
			UIManager uiMgr = UIManager.GetInstance();
			uiMgr.createInSceneCenterLoading(false, false, true, null);
			bool isLoaded = false;
			uiMgr.CardLoadSelect (null, cardIdList, gameObject.layer, true, () => 
				isLoaded = true, 
				false, 
				CardMaster.CardMasterId.Default);
			while (!isLoaded) {yield return null;};
			InitCardObject ();
			uiMgr.closeInSceneCenterLoading (true);
			onFinish.Call ();
		}

		private void InitCardObject()
		{
			// UIManager hands over its shared list: it is copied here, and both it and
			// ResourcesManager's path list are cleared, so this component owns destroying the
			// objects and unloading their assets.
			List<UIBase_CardManager.CardObjData> cardList = UIManager.GetInstance().getCardList2DObjs();
			_cardObjectList = new List<UIBase_CardManager.CardObjData> (cardList);
			cardList.Clear ();
			List<string> loadedResourceList = Cute.Toolbox.ResourcesManager.CardListAssetPathList;
			_loadedCardResourceList.AddRange (new List<string> (loadedResourceList));
			loadedResourceList.Clear ();

			if (_cardObjectList == null)
			{
				return;
			}
			for (int i = 0; i < _cardObjectList.Count; i++)
			{
				GameObject cardObject = _cardObjectList[i].CardObj;
				cardObject.SetActive(false);
				foreach (UITexture uiTextureObject in cardObject.GetComponentsInChildren<UITexture>())
				{
					// For the card texture widget, the material's texture is moved to mainTexture
					// and the material is dropped, so the widget draws the texture directly.
					if (uiTextureObject.name.Contains("CardTexture"))
					{
						UITexture cardTexture = uiTextureObject.GetComponent<UITexture>();
						Material material = cardTexture.material;
						cardTexture.mainTexture = material.mainTexture;
						cardTexture.material = null;
					}
				}

				// Parked hidden under _cardObjectRoot; SetCardObject later moves the ones in use
				// onto plates.
				cardObject.transform.parent = _cardObjectRoot.transform;

				CardListTemplate cardTemplate = cardObject.GetComponent<CardListTemplate>();
				cardTemplate.HideNum();
				cardTemplate._newLabel.gameObject.SetActive(false);
				cardTemplate.SetId(_cardObjectList[i].ids);
				cardTemplate.SetScale(CARD_OBJECT_SCALE);
				cardTemplate.AddDepth(CARD_OBJECT_DEPTH);
				// Copy of i for the closure: without it the lambda would see the loop variable's
				// final value, and every click would open the same index.
				int tempIndex = i;
				cardTemplate.AddColliderToFrame(CARD_OBJECT_COLLIDER_SCALE).onClick = (g)=>
				{
					_cardDetailIndex = tempIndex;
					_cardDetail.OnPushCardDetailOn (cardObject);
				};
			}
		}

		/// <summary>
		/// Horizontal drags of at least 70 units page the detail view: a rightward drag (positive
		/// x) goes to the previous card and a leftward drag to the next. E.g. at index 3, x = 120
		/// opens index 2, x = -50 is ignored, and paging past either end is ignored.
		/// </summary>
		private void CardDetailDragCallback(Vector2 vec)
		{
			if (! _cardDetail.IsEnableShowDetail) 
			{
				return;
			}
			float x = vec.x;
			if (Mathf.Abs (x) < 70f)
			{
				return;
			}
			var nextIndex = _cardDetailIndex + (x > 0 ? -1 : 1);
			if (nextIndex < 0 || _cardObjectList.Count <= nextIndex) 
			{
				return;
			}
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_SLIDE_BTN, false);
			_cardDetail.CloseDefault (false);
			_cardDetail.ShowCardDetail (_cardObjectList[nextIndex].CardObj);
			_cardDetailIndex = nextIndex;
			UpdateCardDetailArrowButtonVisible ();
		}

		private void UpdateCardDetailArrowButtonVisible()
		{
			// With 5 cards, index 0 hides the left arrow and index 4 hides the right arrow.
			_cardDetail.LeftButtonVisible = _cardDetailIndex > 0;
			_cardDetail.RightButtonVisible = _cardDetailIndex < _cardObjectList.Count - 1;
		}

		/// <summary>
		/// Called before each new card load and on destroy; releases the card asset group and
		/// destroys the objects, leaving an empty list.
		/// </summary>
		private void UnloadCardObject()
		{
			Cute.Toolbox.ResourcesManager.RemoveAssetGroup (_loadedCardResourceList);
			_loadedCardResourceList.Clear ();
			if (_cardObjectList != null)
			{
				for (int i = 0; i < _cardObjectList.Count; i++)
				{
					Destroy(_cardObjectList[i].CardObj.gameObject);
				}
				_cardObjectList.Clear ();
			}
		}
		
		/// <summary>
		/// Adds one tab per class value from 0 to just below NONE, so a tab's index equals the
		/// ClanType's integer value, which GrayOutUnnecessaryTab and SelectTabByIndex rely on.
		/// </summary>
		private void InitClassTab()
		{
			_spriteClassTab.atlas = _atlasProfile;
			for (int i = 0; i < (int)(CardBasePrm.ClanType.NONE); i++)
			{
				var classType = (CardBasePrm.ClanType)i;
				string spriteTabNameText = (classType == CardBasePrm.ClanType.ALL ? SPRITE_CLASS_TAB_NEUTRAL : "class_tab_" + i.ToString ("00"));
				_tabListClass.AddTab (
					(g)=>
					{
						// Clicking the tab already shown does nothing.
						if(classType == _displayClassType)
						{
							return;
						}
						ShowExchangeableCardList(classType);
					},
					spriteTabNameText
				).name = "Class_" + i.ToString() + "(Clone)";
			}
			_tabListClass.Reset (true);
		}

		/// <summary>
		/// Greys every tab whose class has no rewards and overwrites displayClassType with the
		/// first class, in enum order from ALL, that has any. E.g. if ALL is empty and class 2 is
		/// the first non-empty one, 2 is selected. If every class is empty, displayClassType is
		/// left unchanged.
		/// </summary>
		private void GrayOutUnnecessaryTab(ref CardBasePrm.ClanType displayClassType)
		{
			bool canSelectTab = false;
			for (CardBasePrm.ClanType classType = CardBasePrm.ClanType.ALL;
				classType < CardBasePrm.ClanType.NONE;
				classType++)
			{
				if(_exchangableRewardListInClassDict [classType].Count == 0)
				{
					_tabListClass.SetTabToGrayByIndex ((int)classType, true);
				}
				else if (! canSelectTab)
				{
					canSelectTab = true;
					displayClassType = classType;
				}
			}
		}

		/// <summary>
		/// Fetches the per-class reward lists for this pack and its gacha point pack; the success
		/// callback replaces the dictionary before greying tabs and selecting one, since both read
		/// it.
		/// </summary>
		private void UpdateExchangeableCardList(CardBasePrm.ClanType displayClassType)
		{
			Wizard.Scripts.Network.Data.TaskData.SpotCardExchange.GachaPointExchangeInfoTask task = new Wizard.Scripts.Network.Data.TaskData.SpotCardExchange.GachaPointExchangeInfoTask();
			task.SetParameter(_packConfig.PackId, _gachaPointPackId);
			StartCoroutine (Cute.Toolbox.NetworkManager.Connect (
				task,
				(code) =>
				{
					_exchangableRewardListInClassDict = task.ExchangeableRewardListInClassDict;
					GrayOutUnnecessaryTab (ref displayClassType);
					_tabListClass.SelectTabByIndex ((int)displayClassType);
				},
				null, null, true));
		}

		/// <summary>
		/// Records the class first because InitializePlate reads _displayClassType. The scroll view
		/// is hidden while that class's card objects load, then rebuilt with one plate per reward
		/// entry once they are ready.
		/// </summary>
		private void ShowExchangeableCardList(CardBasePrm.ClanType classType)
		{
			_displayClassType = classType;
			List<GachaPointExchangeInfo> cardList = _exchangableRewardListInClassDict[_displayClassType];
			_gachaPointScrollView.SetVisiable(false);
			List<int> cardIdList = new List<int>(cardList.Count);
			for(int i=0; i< cardList.Count; i++)
			{
				cardIdList.Add(cardList[i].CardId);
			}
			StartCoroutine(LoadCardObject(cardIdList, () =>
			    {
				    _gachaPointScrollView.SetVisiable(true);
				    _gachaPointScrollView.CreateScrollView(cardList.Count, InitializePlate);
			    }));
		}

		/// <summary>
		/// Called by the scroll view for each plate, and any index past the list hides its plate.
		/// The plate takes the card object at the same index, relying on _cardObjectList being in
		/// the same order as cardList.
		/// </summary>
		private void InitializePlate(int index, GameObject plate)
		{
			List<GachaPointExchangeInfo> cardList = _exchangableRewardListInClassDict[_displayClassType];
			if (index >= cardList.Count)
			{
				plate.SetActive (false);
				return;
			}

			GachaPointExchangePlate exchangePlate = plate.GetComponent<GachaPointExchangePlate> ();
			exchangePlate.SetData (cardList [index], OnClickConfirmExchangeButton, _packConfig.GachaPointData.IsExchangeableGachaPoint);
			exchangePlate.SetCardObject(_cardObjectList[index].CardObj, _cardObjectRoot);
		}

		private void OnClickConfirmExchangeButton(GachaPointExchangeInfo gachaPointExchangeInfo)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			ShowConfirmExchangeDialog (gachaPointExchangeInfo);
		}

		/// <summary>
		/// Builds a close dialog whose first button sends the exchange. With no rewards the body is
		/// a small text-only dialog with empty sub text; if already received, a small dialog with
		/// an extra note; otherwise a medium dialog listing the rewards. The no-reward check comes
		/// first, so it wins even when IsReceived is true.
		/// </summary>
		private void ShowConfirmExchangeDialog(GachaPointExchangeInfo gachaPointExchangeInfo)
		{
			SystemText textData = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetTitleLabel(Data.SystemText.Get("Shop_0173"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			dialog.SetButtonText(textData.Get("Shop_0154"), null, null);
			dialog.SetPanelSortingOrder (SORTING_ORDER_REWARD_DIALOG);
			dialog.SetPanelDepth(CONFIRM_DIALOG_DEPTH, false);
			dialog.onPushButton1 += (() =>
			{
				OnClickExchangeButton(gachaPointExchangeInfo);
			});

			string mainTextFirst = textData.Get (
				"Shop_0164", 
				new string[]{
					_packConfig.GachaPointData.ExchangeableGachaPoint.ToString()
				}
			);
			string mainTextSecond = textData.Get (
				"Shop_0174",
				new string[]{
					gachaPointExchangeInfo.GetExchangeCardText()
				}
			);


			// In the case of no rewards: RewardConfirmView cannot be normally set.
			if (gachaPointExchangeInfo.RewardList.Count == 0) {
				dialog.SetSize (DialogBase.Size.S);
				var dialogObject = NGUITools.AddChild (dialog.gameObject, _prefabExchangeConfirmDialog);
				ExchangeConfirmDialog exchangeConfirmDialog = dialogObject.GetComponent<ExchangeConfirmDialog> ();
				string subText = string.Empty;
				exchangeConfirmDialog.SetText (mainTextFirst, mainTextSecond, subText);
				return;
			}

			// In the case of a have all reward: A costume will be already owned.
			if (gachaPointExchangeInfo.IsReceived)
			{
				dialog.SetSize (DialogBase.Size.S);
				var dialogObject = NGUITools.AddChild (dialog.gameObject, _prefabExchangeConfirmDialog);
				ExchangeConfirmDialog exchangeConfirmDialog = dialogObject.GetComponent<ExchangeConfirmDialog> ();
				string subText = textData.Get ("Shop_0166");
				exchangeConfirmDialog.SetText (mainTextFirst, mainTextSecond, subText);
				return;
			}

			dialog.SetSize(DialogBase.Size.M);
			var dialogObjectForReward = NGUITools.AddChild(dialog.gameObject, _prefabRewardConfirmDialog);
			RewardConfirmDialog rewardConfirmDialog = dialogObjectForReward.GetComponent<RewardConfirmDialog>();
			string subText1 = textData.Get ("Shop_0165");
			rewardConfirmDialog.CreateRewardConfirmDialog (gachaPointExchangeInfo, CONFIRM_DIALOG_INNER_DEPTH, SORTING_ORDER_REWARD_DIALOG);
			rewardConfirmDialog.SetText (mainTextFirst, mainTextSecond, subText1);
			// Moves the reward view 10 units along z relative to the dialog.
			rewardConfirmDialog.transform.localPosition = Vector3.forward * 10f;
		}

		/// <summary>
		/// Sends the card id, gacha point pack id and pack id. On success the pack id is saved as
		/// the last purchased pack, the pack info callback runs, and the success dialog is shown.
		/// </summary>
		private void OnClickExchangeButton(GachaPointExchangeInfo gachaPointExchangeInfo)
		{
			Wizard.Scripts.Network.Data.TaskData.SpotCardExchange.GachaPointExchangeTask task = new Wizard.Scripts.Network.Data.TaskData.SpotCardExchange.GachaPointExchangeTask();
			task.SetParameter(gachaPointExchangeInfo.CardId, _gachaPointPackId, _packConfig.PackId);
			StartCoroutine (Cute.Toolbox.NetworkManager.Connect (
				task, 
				(code) =>
				{
					PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_PURCHASE_PACK_ID, _packConfig.PackId);
					_packInfoCallBack.Call();
					ShowSuccessExchangeDialog(gachaPointExchangeInfo.GetExchangeCardText());
				},
				null, null, true));
		}

		/// <summary>
		/// Closing this dialog calls the close callback, which from GachaPointExchangeDialog closes
		/// the whole exchange dialog.
		/// </summary>
		private void ShowSuccessExchangeDialog(string exchangedCardName)
		{
			SystemText textData = Data.SystemText;
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			dialog.SetTitleLabel(textData.Get("Common_0021"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			dialog.SetText(textData.Get("Shop_0155", new string[]{exchangedCardName}), true);
			dialog.SetPanelDepth(CONFIRM_DIALOG_DEPTH, false);
			dialog.OnClose = () =>
			{
				_closeDialogCallBack.Call ();
			};
		}
	}
}
