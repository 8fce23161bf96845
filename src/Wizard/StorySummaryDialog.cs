/*
 * Lays out the story summary dialog body. It sets the description text, shows zero, one or two
 * settings toggles, and positions the label and icon area for one of three layouts. SetSummary is
 * the entry point and sets the toggles first, because whether any toggle is shown decides the
 * label height and which position constants apply. The toggles read and write their settings
 * through PlayerPrefsWrapper. The class-name layout fills two tables with icons cloned from a
 * hidden original.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard {
	/// <summary>
	/// ストーリー選出前に表示するダイアログ。
	/// クエスト名は DialogBase 上部に、説明テキストがこのダイアログが扱う情報となる。
	/// </summary>
	public class StorySummaryDialog : MonoBehaviour {
		/// <summary>
		/// OnlySelect and FirstOrRecved share the values of ClassNameList and SummaryOnly, so the
		/// switch in SetSummary handles them through those cases.
		/// </summary>
		public enum SummaryType {
			SummaryOnly,
			ClassNameList,
			CharaSelect,
			OnlySelect = ClassNameList,
			FirstOrRecved = SummaryOnly
		}
		[SerializeField] private UILabel _summaryLabel;
		[SerializeField] private GameObject _toggleParent;
		[SerializeField] private UIToggle _toggleSingle;
		[SerializeField] private UILabel _labelToggleSingle;
		[SerializeField] private UIToggle _toggleBattleSkip;
		[SerializeField] private UIToggle _toggleMovieSubtitles;
		[SerializeField] private GameObject _iconObjectParent;
		[SerializeField] private UITable _classIconNameTable_1;
		[SerializeField] private UITable _classIconNameTable_2;
		[SerializeField] private ClassIconName _classIconNameOriginal;
		[SerializeField] private GameObject _charaSlectLineObject;

		/// <summary>
		/// Local positions for the summary label, icon parent and divider line; each SetLayout
		/// method picks one per layout, depending on whether a toggle row is shown.
		/// </summary>
		private readonly Vector3 SUMMARY_LABEL_POS = Vector3.zero;
		private readonly Vector3 SUMMARY_LABEL_POS_BATTLESKIP = new Vector3(0, 52, 0);
		private readonly Vector3 SUMMARY_LABEL_POS_CLASSLIST = new Vector3(0, 62, 0);
		private readonly Vector3 SUMMARY_LABEL_POS_CHARALIST = new Vector3(0, 131, 0);
		private readonly Vector3 SUMMARY_LABEL_POS_BATTLESKIP_CLASSLIST = new Vector3(0, 96, 0);
		private readonly Vector3 SUMMARY_LABEL_POS_BATTLESKIP_CHARALIST = new Vector3(0, 131, 0);
		private readonly Vector3 CLASS_PARENT_POS = new Vector3(0, -70, 0);
		private readonly Vector3 CLASS_PARENT_POS_BATTLESKIP = new Vector3(0, 0, 0);
		private readonly Vector3 CHARA_PARENT_POS = new Vector3(0, -53, 0);
		private readonly Vector3 CHARA_LINE_POS = new Vector3(0, 24, 0);

		private SummaryType _summaryType;

		/// <summary>
		/// ダイアログの性質上設定は別で行って生成後に設定できるように実装しておく
		/// </summary>
		/// <param name="summary">説明テキスト</param>
		public void SetSummary(string summary, bool isBattleSkipToggle, bool isMovieSubtitles, StoryChapterData chapterData, SummaryType summaryType) {
			_summaryType = summaryType;

			SetToggleButtons(isBattleSkipToggle, isMovieSubtitles);
			// True when at least one toggle is visible, the same condition under which
			// SetToggleButtons activates _toggleParent.
			bool isToggle = isBattleSkipToggle || isMovieSubtitles;

			// キャラの少ないボスの説明テキストはスペースに困るとのことで
			// トグル表示時は常に 4 行分のテキストスペースを確保しておく
			_summaryLabel.height = isToggle ? 208 : 264;
			_summaryLabel.SetWrapText(summary);

			switch (_summaryType) {
				case SummaryType.SummaryOnly:
					SetLayoutSummaryOnly(isToggle);
					break;
				case SummaryType.ClassNameList:
					SetLayoutClassNameList(isToggle, chapterData);
					break;
				case SummaryType.CharaSelect:
					SetLayoutCharaSelect(isToggle);
					break;
			}
		}

		/// <summary>
		/// 説明のみ表示
		/// </summary>
		/// <param name="isToggle">ダイアログ下部にトグル表示があるかどうか</param>
		public void SetLayoutSummaryOnly(bool isToggle) {
			_iconObjectParent.gameObject.SetActive(false);
			_summaryLabel.transform.localPosition = isToggle ? SUMMARY_LABEL_POS_BATTLESKIP : SUMMARY_LABEL_POS;
		}

		/// <summary>
		/// 説明と入れる職の一覧を表示
		/// </summary>
		/// <param name="isToggle">ダイアログ下部にトグル表示があるかどうか</param>
		public void SetLayoutClassNameList(bool isToggle, StoryChapterData chapterData) {
			SetAbleDeckClassList(chapterData.AvailableDeckClassList);
			_iconObjectParent.gameObject.SetActive(true);
			_summaryLabel.transform.localPosition = isToggle ? SUMMARY_LABEL_POS_BATTLESKIP_CLASSLIST : SUMMARY_LABEL_POS_CLASSLIST;
			_iconObjectParent.transform.localPosition = isToggle ? CLASS_PARENT_POS_BATTLESKIP : CLASS_PARENT_POS;
		}

		/// <summary>
		/// 説明とキャラ選択を表示
		/// </summary>
		/// <param name="isToggle">ダイアログ下部にトグル表示があるかどうか</param>
		public void SetLayoutCharaSelect(bool isToggle) {
			// Both label constants are y 131, so the label lands in the same place either way;
			// only without toggles are the icon parent and line moved.
			_summaryLabel.transform.localPosition = isToggle ? SUMMARY_LABEL_POS_BATTLESKIP_CHARALIST : SUMMARY_LABEL_POS_CHARALIST;
			if (!isToggle) {
				_iconObjectParent.transform.localPosition = CHARA_PARENT_POS;
				_charaSlectLineObject.transform.localPosition = CHARA_LINE_POS;
			}
		}

		/// <summary>
		/// ダイアログ下部の設定用ボタンを設定
		/// </summary>
		/// <param name="isBattleSkip"></param>
		/// <param name="isMovieSubtitles"></param>
		private void SetToggleButtons(bool isBattleSkip, bool isMovieSubtitles) {

			// With neither flag the whole toggle row is hidden. Otherwise all three toggles start
			// hidden and only the ones chosen below are re-enabled.
			if(!isBattleSkip & !isMovieSubtitles) {
				_toggleParent.SetActive(false);
				return;
			}

			_toggleParent.SetActive(true);
			_toggleSingle.gameObject.SetActive(false);
			_toggleBattleSkip.gameObject.SetActive(false);
			_toggleMovieSubtitles.gameObject.SetActive(false);

			// With both flags the two dedicated toggles are used. With exactly one, the single
			// toggle is reused and its label text is set to match that setting.
			if(isBattleSkip & isMovieSubtitles) {
				SetBattleSkipToggle(_toggleBattleSkip);
				SetMovieSubtitlesToggle(_toggleMovieSubtitles);
				return;
			}

			if (isBattleSkip) {
				SetBattleSkipToggle(_toggleSingle);
				_labelToggleSingle.text = Data.SystemText.Get("Story_0035");
				return;
			}

			if (isMovieSubtitles) {
				SetMovieSubtitlesToggle(_toggleSingle);
				_labelToggleSingle.text = Data.SystemText.Get("OtherConfig_0064");
				return;
			}
		}

		private void SetBattleSkipToggle(UIToggle toggle) {
			toggle.gameObject.SetActive(true);
			toggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.IS_SKIP_CLEARED_STORY_BATTLE);
			// The first onChange call after registration skips the toggle sound but still writes
			// the preference; later calls play the sound for the new value.
			bool isFirst = true;
			EventDelegate.Add(
				toggle.onChange,
				() => {
					if (!isFirst) {
						GameMgr.GetIns().GetSoundMgr().PlayToggleSe(toggle.value);
					}
					isFirst = false;
					PlayerPrefsWrapper.SetBool(
						PlayerPrefsWrapper.IS_SKIP_CLEARED_STORY_BATTLE, toggle.value
					);
				}
			);
		}

		private void SetMovieSubtitlesToggle(UIToggle toggle) {
			toggle.gameObject.SetActive(true);
			toggle.value = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.MOVIE_SUBTITLES);
			bool isFirst = true;
			EventDelegate.Add(
				toggle.onChange,
				() => {
					if (!isFirst) {
						GameMgr.GetIns().GetSoundMgr().PlayToggleSe(toggle.value);
					}
					isFirst = false;
					PlayerPrefsWrapper.SetBool(
						PlayerPrefsWrapper.MOVIE_SUBTITLES, toggle.value
					);
				}
			);
		}

		/// <summary>
		/// The first columns ids go into table 1 and the rest into table 2, which is shown only
		/// when needed. Example: with 4 columns and 6 ids, indexes 0 to 3 fill table 1 and indexes
		/// 4 and 5 fill table 2.
		/// </summary>
		private void SetAbleDeckClassList(List<int> classIds) {
			_classIconNameOriginal.gameObject.SetActive(false);
			_classIconNameTable_1.gameObject.SetActive(true);
			if (classIds.Count > _classIconNameTable_1.columns) {
				_classIconNameTable_2.gameObject.SetActive(true);
			} else {
				_classIconNameTable_2.gameObject.SetActive(false);
			}
			for (int i = 0; i < classIds.Count; ++i) {
				ClassIconName classIconName = null;
				if (i < _classIconNameTable_1.columns) {
					classIconName = NGUITools.AddChild(_classIconNameTable_1.gameObject, _classIconNameOriginal.gameObject).GetComponent<ClassIconName>();
				} else {
					classIconName = NGUITools.AddChild(_classIconNameTable_2.gameObject, _classIconNameOriginal.gameObject).GetComponent<ClassIconName>();
				}
				// Each clone is created under its table from the hidden original and is activated
				// only after SetClass.
				classIconName.SetClass(classIds[i]);
				classIconName.gameObject.SetActive(true);
			}
		}
	}
}
