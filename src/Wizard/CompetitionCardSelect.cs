/*
 * Competition version of the two-pick card selection, in which the base class reads the deck,
 * candidate cards, class and skin through the overrides here. Until a pick is sent, these come
 * from SetInfo; once ConnectTask creates a CardChooseTask, the task's DeckInfo and
 * CandidateCardInfo are used instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Task = Wizard.Scripts.Network.Task;
using TaskData = Wizard.Scripts.Network.Data.TaskData;
using TableData = Wizard.Scripts.Network.Data.TableData;

namespace Wizard
{
	public class CompetitionCardSelect : TwoPickCardSelectBase
	{
		/// <summary>
		/// カード選択終了時に呼ばれるイベント
		/// </summary>
		public Action OnFinish = null;

		private Task.Arena.Competition.CardChooseTask _task = null;

		private TaskData.Arena.TwoPick.CandidateCardInfo _cardInfo;
		public TableData.Arena.TwoPick.Deck _deckInfo;

		public void SetInfo(TableData.Arena.TwoPick.Deck deckInfo, TaskData.Arena.TwoPick.CandidateCardInfo cardInfo)
		{
			_deckInfo = deckInfo;
			_cardInfo = cardInfo;

			// Dropping the task makes the getters return the values just passed in.
			_task = null;
		}

		/// <summary>
		/// 選択中のクラスID取得
		/// </summary>
		/// <returns></returns>
		protected override CardBasePrm.ClanType GetSelectedClassId()
		{
			return (CardBasePrm.ClanType)_deckInfo.classId;
		}

		/// <summary>
		/// 選択中のスキンID取得
		/// </summary>
		/// <returns></returns>
		protected override int GetSelectedSkinId()
		{
			// A skin id of 0 falls back to the default skin of the deck's class.
			if (_deckInfo.skinId != 0)
			{
				return _deckInfo.skinId;
			}
			else
			{
				return GameMgr.GetIns().GetDataMgr().GetCharaPrmByClassId(_deckInfo.classId, true).skin_id;
			}
		}

		/// <summary>
		/// デッキ構成情報取得
		/// </summary>
		/// <returns></returns>
		protected override TableData.Arena.TwoPick.Deck GetDeckInfo()
		{
			if (_task == null)
			{
				return _deckInfo;
			}
			else
			{
				return _task.DeckInfo;
			}
		}

		/// <summary>
		/// カード選択情報取得
		/// </summary>
		/// <returns></returns>
		protected override TaskData.Arena.TwoPick.CandidateCardInfo GetCardInfo()
		{
			if (_task == null)
			{
				return _cardInfo;
			}
			else
			{
				return _task.CandidateCardInfo;
			}
		}

		/// <summary>
		/// カード選択終了時に呼ばれるコールバック
		/// </summary>
		protected override void CardSelectEndAction()
		{
			// OnFinish is optional; with none set, finishing does nothing here.
			if (OnFinish != null)
			{
				OnFinish();
			}
		}

		/// <summary>
		/// 鯖と接続
		/// </summary>
		/// <param name="selectedCardId">プレイヤーが選択したカードID</param>
		protected override void ConnectTask(int selectedCardId)
		{
			_task = new Task.Arena.Competition.CardChooseTask();
			_task.SetParameter(selectedCardId);
			// Completion is reported as the returnPost message to this game object.
			TaskManager.GetInstance().StartTask(_task, gameObject, "returnPost");
		}

		/// <summary>
		/// コストカーブを更新して再描画
		/// </summary>
		public void Reset2PickCostCurve()
		{
			_viewData.CostCurveClass.Refresh();
		}

		/// <summary>
		/// カード枚数リセット
		/// </summary>
		public void Reset2PickCardNumber()
		{
			// Zeroes the follower, spell and amulet counters; Reset2PickCostCurve refreshes the
			// cost curve separately.
			_followerNum = 0;
			_spellNum = 0;
			_amuletNum = 0;
		}
	}
}
