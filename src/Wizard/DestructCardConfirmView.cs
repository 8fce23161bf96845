/*
 * Shows a confirmation before destroying a set of cards. Init keeps only the ids whose card
 * parameter is not flagged IsNotCraftDestruct, and fills the labels once the card list view
 * reports it is ready. The labels show how much red ether those cards give and the before and
 * after totals. The dialog's button runs StartDestructAllCard, which hands the filtered map to
 * CardMake.
 */
using UnityEngine;
using System.Collections.Generic;
using Cute;

namespace Wizard
{
	public class DestructCardConfirmView : MonoBehaviour 
	{
		[SerializeField]CardSelectListConfirmPagerView _cardListView;

		[SerializeField]UILabel _labelExplain_1;

		[SerializeField]UILabel _labelExplain_2;

		[SerializeField]protected UILabel _labelBeforeRedetherNum;

		[SerializeField]protected UILabel _labelAfterRedetherNum;

		System.Action _onDestructCardAllCallback;

		protected DialogBase _dialog;

		private CardMake _cardMake;

		/// <summary>
		/// Filtered copy of the input map; only this map feeds the red ether total and
		/// StartDestructAll, while the list view shows every card passed in.
		/// </summary>
		Dictionary<int, int> _dictDestructCardIdNum = new Dictionary<int, int>();

		IFormatBehavior _formatBehavior;


		public void Init(CardMake cardMake, Dictionary<int, int> cardIdDict, CardDetailUI cardDetailUI, DialogBase dialog, System.Action callback, System.Action onDestructALL, IFormatBehavior formatBehavior)
		{
			_cardMake = cardMake;
			_dialog = dialog;
			_formatBehavior = formatBehavior;
			// The button is wired before the list is built, so a press before the list callback
			// runs still uses the filtered map that the loop below has filled.
			_dialog.SetButtonDelegate(StartDestructAllCard);
			_onDestructCardAllCallback = onDestructALL;

			// resultカードの錬金ストック対応
			foreach(var cardIdNum in cardIdDict)
			{
				if(! CardMaster.GetInstance(_formatBehavior.CardMasterId).GetCardParameterFromId(cardIdNum.Key).IsNotCraftDestruct)
				{
					_dictDestructCardIdNum.Add(cardIdNum.Key, cardIdNum.Value);
				}
			}

			// The callback runs after the list view is set up: the labels are filled, the dialog
			// close is routed to the list view, and then the caller's callback is invoked.
			_cardListView.Init(cardIdDict, cardDetailUI, () => 
			{
				UpdateExplainText();
				_dialog.OnClose = _cardListView.OnCloseView;
				callback.Call();
			}, 
			_formatBehavior.CardMasterId);
		}


		private void UpdateExplainText()
		{
			int getRedetherNum = this.CalculateTotalGetRedetherNum();
			int beforeRedetherNum = PlayerStaticData.UserRedEtherCount;

			SystemText systemText = Data.SystemText;
			_labelExplain_1.text = systemText.Get("Dia_DestructMode_002_Body1", getRedetherNum.ToString());
			_labelExplain_2.text = systemText.Get("Dia_DestructMode_002_Body2");

			_labelBeforeRedetherNum.text = beforeRedetherNum.ToString();
			// For example, 500 owned and 100 to gain shows 500 before and 600 after.
			_labelAfterRedetherNum.text = systemText.Get("Shop_0045", (beforeRedetherNum + getRedetherNum).ToString());
		}

		private int CalculateTotalGetRedetherNum()
		{
			int totalRedetherCount = 0;
			foreach (var data in _dictDestructCardIdNum)
			{
				int cardId = data.Key;
				int cardNum = data.Value;
				int redetheCount = CardMaster.GetInstance(_formatBehavior.CardMasterId).GetCardParameterFromId(cardId).GetRedEther;
				// Ether per copy times the copy count, e.g. 3 copies at 10 each add 30.
				totalRedetherCount += redetheCount * cardNum;
			}
			return totalRedetherCount;
		}

		void StartDestructAllCard()
		{
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			// OnCardSell is replaced so that, when the sale ends, the caller's callback runs and
			// the loading overlay opened above is closed.
			_cardMake.OnCardSell = () =>
			{
				_onDestructCardAllCallback.Call();
				UIManager.GetInstance().closeInSceneCenterLoading();
			};
			_cardMake.StartDestructAll(_dictDestructCardIdNum);
		}
	}
}
