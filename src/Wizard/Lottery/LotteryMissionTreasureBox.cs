/*
 * A treasure box for a lottery mission reward that carries a category label. Initialize passes the
 * data to the base SetData and then greys the box sprite according to the reward state. A
 * timed-out mission is greyed whatever its state. UpdateStatusText keeps the base text but
 * replaces it for NotAchieved and for a timed-out mission.
 */
using System;
using System.Collections.Generic;
using Cute;
using static Wizard.Data;
using UnityEngine;
using Wizard.Lottery;

namespace Wizard.Lottery
{
	public class LotteryMissionTreasureBox : LotteryTreasureBox
	{
		[SerializeField] private UILabel _categoryLabel = null;
		[SerializeField] protected UISprite _categoryLabelLine = null;

		/// <summary>
		/// 情報を設定
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="categoryText">Category text.</param>
		/// <param name="onClickEvent">On click event.</param>
		public void Initialize(LotteryRewardData data,string categoryText,Action onClickEvent)
		{
			_categoryLabel.text = categoryText;
			// The second argument of SetData is passed empty because this box shows its text
			// through _categoryLabel instead.
			this.SetData(data, string.Empty, onClickEvent);

			var colorList = new List<LotteryRewardData.eLotteryRewardState>()
			{
				LotteryRewardData.eLotteryRewardState.Applied,//受取申請済
				LotteryRewardData.eLotteryRewardState.Received,//受取済み
				LotteryRewardData.eLotteryRewardState.NotAchieved,//目標未達成
			};

			// NotReceived matches neither branch, so its sprite keeps whatever grey setting it
			// already had.
			if(colorList.Contains(data.state))
			{
				//グレーアウト
				UIManager.SetObjectToGrey (_spriteTreasureImage.gameObject, true);

			}else if(data.state == LotteryRewardData.eLotteryRewardState.NotReceived)
			{
				//応募ハズレ報酬

			}else
			{
				UIManager.SetObjectToGrey (_spriteTreasureImage.gameObject, false);
			}

			//キャンペーンタイムアウトの場合はグレーアウト
			if (data.MissionData.IsTimeOver) {
				UIManager.SetObjectToGrey (_spriteTreasureImage.gameObject, true);
			}
		}
		
		/// <summary>
		/// 説明文を切り替える
		/// </summary>
		protected override void UpdateStatusText ()
		{
			// The state is read before the base call, and the NotAchieved override then replaces
			// the base text.
			LotteryRewardData.eLotteryRewardState state = _lotteryRewardData.state;
			base.UpdateStatusText ();
			//目標未達成
			if (state == LotteryRewardData.eLotteryRewardState.NotAchieved) {
				_labelStatus.text = SystemText.Get ("Mission_0059");
			}
			// The time-over check comes last, so its text wins over the NotAchieved text when both
			// apply.
			if(_lotteryRewardData.MissionData != null && _lotteryRewardData.MissionData.IsTimeOver) {
				_labelStatus.text = SystemText.Get ("Mission_0078");
			}
		}

		public virtual void SetCategoryLabelLineWitdh(int width)
		{
			_categoryLabelLine.width = width;
		}
	}
}
