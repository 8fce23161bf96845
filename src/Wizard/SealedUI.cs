using UnityEngine;
using Wizard.Battle.Card;

namespace Wizard
{
	/// <summary>
	/// The sealed arena's screen, showing the run as the server keeps it (arena_sealed/top). Before
	/// a class is chosen: the class choice, a button a class made once the classes' leader pictures
	/// are in (SealedClassSelectLoadRequest); the class chosen draws the run's cards
	/// (SealedSelectClassTask) and the pack opening shows them (SealedCardPackOpen). Then the deck
	/// of the drawn cards is made on SealedDeckEdit, and a complete deck goes to matching (the
	/// matching screen with Matching_Sealed, whose deck step comes back here).
	/// </summary>
	public class SealedUI : UIBase
	{
		public const int CLASS_COUNT = 8;

		[SerializeField] private UIGrid _classGrid = null;
		[SerializeField] private UILabel _deckCountLabel = null;
		[SerializeField] private UIButton _deckEditButton = null;
		[SerializeField] private UIButton _battleButton = null;

		public override void onFirstStart()
		{
			base.onFirstStart();
			UIManager.GetInstance().CreateTopBar(gameObject, Data.SystemText.Get("Sealed_Entry_0001"), UIManager.ViewScene.MyPage, false, new UIManager.ChangeViewSceneParam
			{
				MyPageMenuIndex = (int)UIDefine.MyMenuIndex.CHALLENGE,
				IsCutCardMotion = true,
				OnFinishChangeView = () => MyPageMenu.Instance.GoToChallengeMenu()
			}, false);
			_deckEditButton.onClick.Add(new EventDelegate(() => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.SealedDeckEdit)));
			_battleButton.onClick.Add(new EventDelegate(StartBattle));
		}

		protected override void onOpen()
		{
			base.onOpen();
			_classGrid.gameObject.SetActive(false);
			_deckCountLabel.gameObject.SetActive(false);
			_deckEditButton.gameObject.SetActive(false);
			_battleButton.gameObject.SetActive(false);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(new SealedTopTask(), result => Show()));
		}

		private void Show()
		{
			SealedData run = Data.ArenaData.SealedData;
			if (run.ClassId == 0)
			{
				LoadClassSelect();
				return;
			}
			int deckSize = FormatBehaviorManager.GetDefaultBehaviour(Format.Sealed).DeckCardNumMin;
			_deckCountLabel.gameObject.SetActive(true);
			_deckCountLabel.text = string.Format("{0}/{1}", run.DeckCardIds.Count, deckSize);
			_deckEditButton.gameObject.SetActive(true);
			_battleButton.gameObject.SetActive(run.DeckCardIds.Count == deckSize);
			UIManager.GetInstance().OnReadyViewScene();
		}

		/// <summary>The class choice opens once the classes' leader pictures are loaded.</summary>
		private void LoadClassSelect()
		{
			Cute.ResourcesManager resMgr = Cute.Toolbox.ResourcesManager;
			var request = new SealedClassSelectLoadRequest();
			for (int classId = 1; classId <= CLASS_COUNT; classId++)
			{
				request.LoadAssetList.Add(resMgr.GetAssetTypePath(classId.ToString("00"), Cute.ResourcesManager.AssetLoadPathType.ClassCharaBase, false));
			}
			request.LoadEndCallback = ShowClassSelect;
			StartCoroutine(resMgr.LoadAssetGroupAsync(request.LoadAssetList, request.LoadEndCallback));
		}

		private void ShowClassSelect()
		{
			_classGrid.gameObject.SetActive(true);
			if (_classGrid.transform.childCount == 0)
			{
				for (int classId = 1; classId <= CLASS_COUNT; classId++)
				{
					GameObject button = NGUITools.AddChild(_classGrid.gameObject);
					button.name = "ClassButton" + classId;
					NGUITools.AddChild<UILabel>(button).text = ClassCharaPrm.GetNameText((CardBasePrm.ClanType)classId);
					int chosen = classId;
					button.AddComponent<UIButton>().onClick.Add(new EventDelegate(() => SelectClass(chosen)));
				}
				_classGrid.Reposition();
			}
			UIManager.GetInstance().OnReadyViewScene();
		}

		/// <summary>The class chosen draws the run's cards, which the pack opening shows.</summary>
		private void SelectClass(int classId)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(new SealedSelectClassTask(classId), result =>
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.SealedCardPackOpen)));
		}

		/// <summary>The run's deck goes to matching as the sealed battle's deck.</summary>
		private void StartBattle()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE_TRANS);
			SealedData run = Data.ArenaData.SealedData;
			DataMgr dataMgr = GameMgr.GetIns().GetDataMgr();
			dataMgr.m_BattleType = DataMgr.BattleType.Sealed;
			Data.CurrentFormat = Format.Sealed;
			dataMgr.SetSelectDeckId(run.DeckNo);
			dataMgr.LastSelectDeckAttributeType = DeckAttributeType.Invalid;
			dataMgr.SetPlayerCharaIdByClassId(run.ClassId, true);
			dataMgr.SetCurrentDeckData(run.DeckCardIds);
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.RankMatch);
		}
	}
}
