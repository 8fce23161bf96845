/*
 * Fills one entry of the result list: game number, own deck class and icon, opponent class, win or
 * lose marker, and a deck visual. The deck visual is created on the first Initialize and kept.
 * Later calls overwrite _index, and the click lambda reads that field when tapped, so a reused
 * item reports its newest index to the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;
using static Wizard.Battle.Card.CardBasePrm;
using static Wizard.Data;
using Coroutine = System.Collections.IEnumerator;

namespace Wizard.RoomMatch {

	// ダイアログのデッキリストアイテム
	public class RoomResultDeckListItem : MonoBehaviour {
		[SerializeField] private FlexibleGrid _grid;
		[SerializeField] private UILabel _noLabel;
		[SerializeField] private UISprite _classIconSprite;
		[SerializeField] private UILabel _classNameLabel;
		[SerializeField] private UILabel _opponentClassLabel;
		[SerializeField] private GameObject _resultWinObj;
		[SerializeField] private GameObject _resultLoseObj;
		[SerializeField] private DeckUI _prefabDeckUI;
		[SerializeField] private GameObject _deckUIRoot;

		private DeckUI _deckUI;
		/// <summary>
		/// Stays -1 until Initialize runs; the deck UI's click handler reads it at click time, not
		/// when it is created.
		/// </summary>
		private int _index = -1;

		public void Initialize(int index, RoomTwoPickMultiDeckInfo.DeckResultInfo resultInfo, System.Action<int> onClick) {
			_index = index;
			// Numbering shown to the player starts at 1, so index 0 is displayed as 1.
			_noLabel.text = string.Format(SystemText.Get("RoomBattle_0130"), index + 1);

			if (_deckUI == null) {
				// デッキUIをNGUIのインスタンス化でDragScrollViewにコンポーネントを登録する
				_deckUI = NGUITools.AddChild(_deckUIRoot, _prefabDeckUI.gameObject).GetComponent<DeckUI>();
				// The added drag component lets a drag that starts on the deck visual still scroll
				// the list; it is added only if not already present.
				NGUITools.AddMissingComponent<UIDragScrollView>(_deckUI.gameObject);
				_deckUI.Initialize((deckUI) => {
					// カードリスト表示
					onClick.Call(_index);
				});
			}

			// With a null result, only the number and index change, and the other labels keep
			// whatever they showed before.
			if (resultInfo != null) {
				var isChaos = RoomBase.ConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.Chaos
					|| RoomBase.ConnectController.BattleParameterInstance.TwoPickFormat == TwoPickFormat.BackdraftChaos;
				ClanType classType = (ClanType)resultInfo._classId;
				_classIconSprite.spriteName = ClassCharaPrm.GetIconSpriteName(classType);
				var className = isChaos ? ChaosUtil.GetDeckName(resultInfo._classId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum) : ClassCharaPrm.GetNameText(classType);
				_classNameLabel.text = className;
				ClassCharaPrm.SetClassLabelSetting(_classNameLabel, classType);
				// Repositioned after the class name changes, so the grid lays out around the new
				// label width.
				_grid.Reposition();
				var opponentName = isChaos ? ChaosUtil.GetDeckName(resultInfo._opponentClassId, Data.MyPageNotifications.data.RoomRule.RoomChaosNum) : ClassCharaPrm.GetNameText((ClanType)resultInfo._opponentClassId);
				_opponentClassLabel.text = string.Format(SystemText.Get("RoomBattle_0133"), opponentName);

				// Exactly one of the two markers is active for any result.
				_resultWinObj.SetActive(resultInfo._isWin);
				_resultLoseObj.SetActive(!resultInfo._isWin);

				// デッキUIの更新
				DeckData deckData = new DeckData(Format.Max, DeckAttributeType.Invalid);
				// The deck visual reuses the class or chaos name. Its sleeve is the player's
				// two-pick sleeve, which is the same for every item, while the skin comes from
				// each result.
				deckData.SetDeckName(className);
				deckData.SetDeckClassID(resultInfo._classId);
				deckData.SetSkinId(resultInfo._skinId);
				deckData.SetDeckSleeveID(RoomBase.GetInstance().SelfSleeveIdForTwoPick);
				_deckUI.UpdateView(new DeckUI.DeckViewData(DeckUI.eViewType.Normal, deckData), false);
				// Option UI is cleared after the view update.
				_deckUI.ClearAllOptionUI();
			}
		}
	}
}
