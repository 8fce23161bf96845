/*
 * The ranking header, with title, notice and aggregate-term labels and a season select button.
 * Awake fills the default notice and the button caption from system text. The setters overwrite
 * the labels, and SetSeasonSelectBtn greys the button when it is disabled and sets its click
 * action.
 */
using UnityEngine;
using Cute;
using System;

namespace Wizard.UI.Ranking
{
	public class Header : MonoBehaviour
	{
		[SerializeField] private UILabel _label_title;
		[SerializeField] private UILabel _label_notice;
		[SerializeField] private UILabel _label_aggregateTerm;
		[SerializeField] private GameObject _obj_seasonSelectBtn;
		[SerializeField] private UILabel _label_seasonSelectBtn;

		void Awake() {
			SystemText systemText = Data.SystemText;
			_label_notice.text = systemText.Get("Ranking_0201");
			_label_seasonSelectBtn.text = systemText.Get("Ranking_0303");
		}

		// タイトル文字列の変更
		public void SetTitleText( string text ) {
			_label_title.text = text;
		}
		
		// 集計期間の変更
		public void SetAggregateTermText( string text ) {
			_label_aggregateTerm.text = text;
		}
		
		// 注意書きの変更
		public void SetNoticeText( string text ) {
			_label_notice.text = text;
		}
		//	シーズン選択ボタンの表示と処理のセット
		public void SetSeasonSelectBtn(bool isEnable, Action onClick) {
			UIManager.SetObjectToGrey( _obj_seasonSelectBtn, !isEnable );
			// Assigning replaces any earlier handler instead of adding another, so repeated calls
			// leave one action.
			UIEventListener.Get(_obj_seasonSelectBtn).onClick = (GameObject g) => { onClick.Call(); };
		}
	}
} /* namespace Wizard.UI.Ranking */
