/*
 * Shows a lottery reward's description and, for a special reward, opens its lottery URL in the
 * in-app web view when the button is pressed. Init must run before the click handler, because the
 * handler reads the stored reward data.
 */
using UnityEngine;

namespace Wizard.Lottery
{
	public class LotterySpecialRewardDialog : MonoBehaviour
	{
		[SerializeField]
		private UILabel _labelDescription;

		private LotteryRewardData _lotteryRewardData;

		public void Init(LotteryRewardData lotteryRewardData)
		{
			_lotteryRewardData = lotteryRewardData;
			_labelDescription.text = _lotteryRewardData.Description;
		}

		public void OnClickSpecialRewardSiteBtn()
		{
			SoundManager soundMgr = GameMgr.GetIns().GetSoundMgr();
			Se.TYPE se = Se.TYPE.SYS_BTN_DECIDE;
			soundMgr.PlaySe(se, false);
			if (_lotteryRewardData.IsSpecial)
			{
				UIManager.GetInstance().WebViewHelper.OpenUrl(_lotteryRewardData.LotteryUrl);
			}
		}
	}
}
