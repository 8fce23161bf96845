/*
 * A ranking screen with a two-button toggle between the 2Pick and Open6 modes. Create builds the
 * common screen, keeps the info object and the callback, wires both buttons and starts in 2Pick.
 * Each click plays a sound, writes the mode into the RankingChallengeInfo, repaints both sprites
 * and passes the mode to the callback. OnChangeRanking greys the toggle unless the period appears
 * in both the Sealed and TwoPick period lists.
 */
using UnityEngine;
using Cute;
using System;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.UI.Ranking
{
	public class ChallengeRanking : BaseRanking
	{
		private const string FILTER_BTN_LEFT_ON = "pilltab_02_left_on";
		private const string FILTER_BTN_LEFT_OFF = "pilltab_02_left_off";
		private const string FILTER_BTN_RIGHT_ON = "pilltab_02_right_on";
		private const string FILTER_BTN_RIGHT_OFF = "pilltab_02_right_off";

		[SerializeField] private GameObject _tabRoot;
		[SerializeField] private UIButton _2pickButton;
		[SerializeField] private UIButton _open6Button;
		[SerializeField] private UISprite _2pickButtonSprite;
		[SerializeField] private UISprite _open6ButtonSprite;

		private RankingChallengeInfo _rankingInfo;
		private System.Action<bool> _onChangeTab;

		// ランキング画面を生成する
		public void Create(int itemMaxNum, RankingChallengeInfo info , System.Action<bool> onChangeTab)
		{
			CreateCommon(itemMaxNum);
			_rankingInfo = info;
			_onChangeTab = onChangeTab;
			
			_2pickButton.onClick.Add( new EventDelegate(() => OnClick2PickButton() ) );
			_open6Button.onClick.Add( new EventDelegate(() => OnClickOpen6Button() ) );
			UpdateTab(true);
		}

		override public void OnChangeRanking(RankingPeriod period)
		{
			base.OnChangeRanking(period);

			bool sealedExist = false;
			bool twoPickExist = false;
			
			foreach (RankingPeriod sealedPeriod in Data.RankingPeriodList.Sealed) {
				if(sealedPeriod.IsSamePeriod(period)) {
					sealedExist = true;
					break;
				}
			}
			foreach (RankingPeriod twoPicPeriod in Data.RankingPeriodList.TwoPick) {
				if(twoPicPeriod.IsSamePeriod(period)) {
					twoPickExist = true;
					break;
				}
			}
			// Greys the toggle unless the period is in both lists. For example, a period found
			// only in TwoPick gives sealedExist false, so the toggle is greyed.
			UIManager.SetObjectToGrey(_tabRoot, ( !sealedExist || !twoPickExist ) );
		}

		public void UpdateTab(bool is2Pick)
		{
			// Exactly one of the two buttons shows "on". When is2Pick is true the left one is on
			// and the right one is off, and the reverse when it is false.
			_2pickButtonSprite.spriteName = is2Pick ? FILTER_BTN_LEFT_ON : FILTER_BTN_LEFT_OFF;
			_open6ButtonSprite.spriteName = !is2Pick ? FILTER_BTN_RIGHT_ON : FILTER_BTN_RIGHT_OFF;
		}

		private void OnClick2PickButton() 
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			_rankingInfo.SetIsTwoPick(true);
			UpdateTab(true);
			_onChangeTab.Call(true);
		}

		private void OnClickOpen6Button() 
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			_rankingInfo.SetIsTwoPick(false);
			UpdateTab(false);
			_onChangeTab.Call(false);
		}
	} /* public class ChallengeRanking */
} /* namespace Wizard.UI.Ranking */
