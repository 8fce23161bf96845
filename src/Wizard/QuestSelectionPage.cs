/*
 * Builds one button per entry of the QuestInfoTask reply: quest opponents first, then the boss
 * rush and the secret boss when the reply has them. Each button is told this page through SetPage
 * and given its own SelectChara as its click action. The buttons report back through the Select*
 * methods, which only record the chosen button in _selected. The decide button passes the click on
 * to that recorded button, which chooses what happens next. OnClassDecideButtonClick is the quest
 * opponent's path: it stores the stage's battle data, then fetches the stage's decks for the deck
 * selection dialog.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The quest selection screen: a button per quest opponent, one for the boss rush and one for its hidden boss, from
	/// QuestInfoTask. A tap selects a button; the decide button goes on with the one selected (a
	/// quest opponent to its stage's deck selection, the boss rush to its deck registration or lobby, the hidden boss to the decks that won a run).
	/// </summary>
	public partial class QuestSelectionPage : UIBase, IQuestSelectionPage
	{
		[SerializeField] private UIGrid _buttonGrid = null;
		[SerializeField] private QuestClassSelectionButton _questButtonPrefab = null;
		[SerializeField] private QuestEventBossRushButton _bossRushButtonPrefab = null;
		[SerializeField] private QuestSecretBossButton _secretBossButtonPrefab = null;
		[SerializeField] private UIButton _decideButton = null;

		private readonly List<QuestSelectionButtonBase> _buttons = new List<QuestSelectionButtonBase>();
		/// <summary>
		/// Keyed by the QuestOpponentData instance itself, so a lookup only works with the objects
		/// the QuestInfoTask reply produced.
		/// </summary>
		private readonly Dictionary<QuestOpponentData, QuestSelectionButtonBase> _questButtons = new Dictionary<QuestOpponentData, QuestSelectionButtonBase>();
		/// <summary>
		/// Null until a button is selected; the decide button does nothing while it is null.
		/// </summary>
		private QuestSelectionButtonBase _selected;

		public override void onFirstStart()
		{
			base.onFirstStart();
			UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
			param.MyPageMenuIndex = MyPageMenu.STORY_INDEX;
			UIManager.GetInstance().CreateTopBar(gameObject, Data.MyPageNotifications.data.QuestOpenInfo.QuestPanelBandText, UIManager.ViewScene.MyPage, false, param, false);
			UIEventListener.Get(_decideButton.gameObject).onClick = g =>
			{
				if (_selected != null)
				{
					_selected.OnDecideButtonClick();
				}
			};
			QuestInfoTask task = new QuestInfoTask();
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, result =>
			{
				foreach (QuestOpponentData quest in task.QuestList)
				{
					// Kept by its data so SelectCharaQuestButton can find the button from the data
					// a quest button hands back.
					_questButtons[quest] = AddButton(_questButtonPrefab, new QuestSelectionButtonData(quest));
				}
				if (task.BossRushInfo != null)
				{
					QuestSelectionButtonBase bossRush = AddButton(_bossRushButtonPrefab, new QuestSelectionButtonData(task.BossRushInfo));
					// The entry setting opens the screen with the boss rush already selected,
					// through the same call each button uses as its click action.
					if (GameMgr.GetIns().GetDataMgr().QuestFirstSelectType == FirstSelectType.BOSS_RUSH)
					{
						bossRush.SelectChara();
					}
				}
				if (task.SecretBossInfo != null)
				{
					AddButton(_secretBossButtonPrefab, new QuestSelectionButtonData(task.SecretBossInfo));
				}
				// The grid lays its children out only when asked, so this runs once after every
				// button has been added.
				_buttonGrid.Reposition();
				// Reports the screen as ready only after the reply has arrived and the buttons are
				// laid out.
				UIManager.GetInstance().OnReadyViewScene(true, null, null);
			}));
		}

		private QuestSelectionButtonBase AddButton(QuestSelectionButtonBase prefab, QuestSelectionButtonData data)
		{
			QuestSelectionButtonBase button = NGUITools.AddChild(_buttonGrid.gameObject, prefab.gameObject).GetComponent<QuestSelectionButtonBase>();
			// The suffix is the count before adding, so names are unique: the first quest button
			// ends in 0 and, after three quests, the boss rush ends in 3.
			button.name = prefab.name + _buttons.Count;
			button.SetPage(this);
			button.Initialize(data, false, false, button.SelectChara);
			_buttons.Add(button);
			return button;
		}

		private void Select(QuestSelectionButtonBase button)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			_selected = button;
		}

		public void SelectCharaQuestButton(QuestOpponentData questData)
		{
			// Throws when the data has no button here, because the indexer is used rather than
			// TryGetValue.
			Select(_questButtons[questData]);
		}

		/// <summary>The stage's decks (QuestDeckListTask) to choose from; a chosen deck is confirmed and starts the stage.</summary>
		public void OnClassDecideButtonClick(QuestOpponentData questData)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			// The battle data and battle type are stored before the deck list request, so they are
			// already set when a deck is chosen and confirmed.
			GameMgr.GetIns().GetDataMgr().SetQuestBattleData(questData.BattleData);
			GameMgr.GetIns().GetDataMgr().m_BattleType = DataMgr.BattleType.Quest;
			QuestDeckListTask task = new QuestDeckListTask();
			task.SetParameter(questData.BattleData.QuestStageId);
			StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, result =>
			{
				// The deck selection opens on the format last picked, read from preferences as its
				// stored number.
				Format format = (Format)PlayerPrefsWrapper.GetValue(PlayerPrefsWrapper.LAST_SELECT_DECK_FORMAT);
				DeckSelectUIDialog.Create(Data.SystemText.Get("Story_0017"), task.DeckGroupListData, format, DeckSelectUIDialog.eFormatChangeUIType.UseOtherCategory, false,
					(dialog, deck) => QuestDeckSelectConfirmDialog.Create(dialog, deck, false));
			}));
		}

		public void SelectEventStoryButton(EventStoryQuestInfo eventStoryData)
		{
			Select(_buttons.Find(b => b is QuestEventStorySelectionButton));
		}

		public void SelectBossRushButton(BossRushInfo bossRushData)
		{
			Select(_buttons.Find(b => b is QuestEventBossRushButton));
		}

		public void SelectSecretBossButton(SecretBossInfo secretBossData)
		{
			Select(_buttons.Find(b => b is QuestSecretBossButton));
		}
	}
}
