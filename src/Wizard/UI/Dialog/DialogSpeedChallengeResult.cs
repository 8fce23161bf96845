/*
 * A speed challenge result dialog. It shows a rank from the system text table, a message, and a
 * button that opens a stored URL in the in-game web view.
 */
namespace Wizard.UI.Dialog {
	using UnityEngine;
	using Cute;

	public class DialogSpeedChallengeResult : MonoBehaviour {
		[SerializeField] private UILabel _rank;
		[SerializeField] private UILabel _text;

		string _url;
	
		const int RANK_TEXT_START_ID	= 4;

		public void SetRankText(string text) {
			_rank.text = text;
		}

		public void SetRankWithNumber( int rank ) {
			SystemText textCache	= Data.SystemText;
			// The rank is offset by 4 and padded to two digits: rank 1 becomes
			// "SpeedChallenge_0005" and rank 7 becomes "SpeedChallenge_0011".
			var key					= string.Format ( "SpeedChallenge_00{0:D2}", RANK_TEXT_START_ID + rank );
			_rank.text = textCache.Get(key);
		}
		
		public void SetText(string text) {
			_text.text = text;
		}

		public void SetUrl(string url) {
			_url = url;
		}

		public void OpenBrowser() {
			GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_BTN_DECIDE, false);
			// The web view opens only when SetUrl has stored a URL that passes IsNotNullOrEmpty.
			if( _url.IsNotNullOrEmpty() ) {
				UIManager.GetInstance().WebViewHelper.OpenUrl(_url);
			}
		}
	}
}
