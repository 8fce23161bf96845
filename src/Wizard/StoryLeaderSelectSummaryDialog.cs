/*
 * Extends the story summary dialog with a row of character buttons. It looks up master data for
 * each chapter character and loads their button textures as one asset group. Only in the load
 * callback does it lay out the summary in CharaSelect mode and clone a hidden template button per
 * character. Clicks and the initial setup both go through SelectChara, which moves the marker and
 * reports the character to the caller-supplied action.
 */
using Cute;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard {
	/// <summary>
	/// ストーリー選出前に表示するダイアログ。
	/// キャラ選択を含む。
	/// </summary>
	public class StoryLeaderSelectSummaryDialog : StorySummaryDialog {
		// *****
		// private
		private List<string> _loadPathList = new List<string>(4);
		/// <summary>
		/// Filled in the order of chapterData.CharaIdList; the first entry becomes the initial
		/// selection.
		/// </summary>
		private List<ClassSelectionButton> _charaSelectionButtons = new List<ClassSelectionButton>(4);
		/// <summary> 「選択中」表示する職選択ボタン </summary>
		[SerializeField] private GameObject _charaSelectionButton;
		/// <summary> 「選択中」表示 </summary>
		[SerializeField] private UISprite _selectMarkSprite;
		/// <summary> 職選択ボタンを並べるテーブル </summary>
		[SerializeField] private UIGrid _charaButtonGrid;
		private ClassSelectionButton _selectCharaSelectionButton;
		private TweenAlpha _selectMarkTweenAlpha;
		/// <summary>
		/// Invoked on every change of selection, including the automatic selection of the first
		/// button after loading.
		/// </summary>
		private Action<ClassCharacterMasterData> _selectCharaAction;

		/// <summary>
		/// ダイアログの性質上設定は別で行って生成後に設定できるように実装しておく
		/// </summary>
		/// <param name="summary">説明テキスト</param>
		public void SetLeaderSelectSummary(string summary, bool isBattleSkipToggle, bool isMovieSubtitles, StoryChapterData chapterData, Action<ClassCharacterMasterData> selectCharaAction) {

			_selectCharaAction = selectCharaAction;
			_selectMarkTweenAlpha = _selectMarkSprite.GetComponent<TweenAlpha>();

			var charaDatas = new List<ClassCharacterMasterData>(4);
			foreach (var charaId in chapterData.CharaIdList)
				charaDatas.Add(GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(charaId));

			// データの読み込み
			var resMgr = Toolbox.ResourcesManager;
			foreach (var charaData in charaDatas) {
				this._loadPathList.Add(
					resMgr.GetAssetTypePath(charaData.skin_id.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaButton, false));
			}
			// Everything in the callback waits for the asset group to finish loading, so the
			// summary layout and buttons appear only after their textures can be loaded.
			StartCoroutine(
				resMgr.LoadAssetGroupAsync(this._loadPathList, () => {
					// 職情報を並べる
					SetSummary(summary, isBattleSkipToggle, isMovieSubtitles, chapterData, SummaryType.CharaSelect);
					// The template is hidden and serves only as the source for clones placed under
					// its own parent.
					_charaSelectionButton.gameObject.SetActive(false);
					foreach (var charaData in charaDatas) {
						var buttonClass = Instantiate(_charaSelectionButton, _charaSelectionButton.transform.parent)
							.GetComponent<ClassSelectionButton>();
						buttonClass.gameObject.SetActive(true);
						buttonClass.Init(
							charaData,
							resMgr.LoadObject<Texture>(
								resMgr.GetAssetTypePath(charaData.skin_id.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaButton, true),
								true),
							OnClickCharaButton,
							false, false, false
						);
						this._charaSelectionButtons.Add(buttonClass);
					}

					_charaButtonGrid.Reposition();

					// 最初の職を選出状態にする
					SelectChara(this._charaSelectionButtons.First());
				},
				true));
		}

		private void OnClickCharaButton(ClassSelectionButton classButton) {
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			SelectChara(classButton);
		}

		/// <summary>
		/// Compares references, so selecting the already-selected button neither replays the tween
		/// nor calls the action again.
		/// </summary>
		private void SelectChara(ClassSelectionButton charaButton) {
			// 前と同じ職業が選択されたら無視
			if (_selectCharaSelectionButton == charaButton)
				return;

			_selectCharaSelectionButton = charaButton;
			_selectMarkSprite.transform.position = charaButton.transform.position;

			_selectMarkTweenAlpha.PlayPingPong();

			this._selectCharaAction(_selectCharaSelectionButton.ClassCharacterMasterData);
		}
	}
}
