/*
 * Builds a sub-class selection dialog. Create opens a medium dialog with a loading overlay,
 * instantiates this component as its content and runs Init on UIManager's coroutine runner. Init
 * loads button textures for classes 1 to 8 as one asset group and adds a button for each class
 * other than the deck's own. It then selects the first unused one and closes the overlay. The
 * confirm button reports the class_id of the current selection, and OnDestroy releases the loaded
 * group.
 */
using LWF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cute;

namespace Wizard {
	public class SubClassSelectDialog : MonoBehaviour {

		[SerializeField] private UIGrid _subClassButtonGrid;
		[SerializeField] private ClassSelectionButton _classButtonParts;
		[SerializeField] private GameObject _selectMarkSubClass;
		private ClassSelectionButton _firstSelectClassButton;
		/// <summary>
		/// Set only by SetSelection; read by the confirm callback built in Create.
		/// </summary>
		public ClassCharacterMasterData SelectCharaMasterData { get; private set; }
		/// <summary>
		/// Kept so OnDestroy can remove the same asset group that Init loaded.
		/// </summary>
		private List<string> _loadPathList = new List<string>(8);

		public static DialogBase Create(DeckData srcDeck, SubClassSelectDialog prefab, List<int> usedClass, Action<int> onClickButton1) {
			UIManager.GetInstance().createInSceneCenterLoading(false, false, true);
			DialogBase DialogBase_ = UIManager.GetInstance().CreateDialogClose(false, false);
			DialogBase_.SetSize(DialogBase.Size.M);
			DialogBase_.SetTitleLabel(Data.SystemText.Get("Card_0282"));
			DialogBase_.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			DialogBase_.SetButtonText(Data.SystemText.Get("Card_0284"));
			DialogBase_.SetPanelDepth(100);
			SubClassSelectDialog subClassSelectParts = Instantiate(
				prefab.gameObject
			).GetComponent<SubClassSelectDialog>();
			DialogBase_.SetObj(subClassSelectParts.gameObject);
			UIManager.GetInstance().StartCoroutine(
				subClassSelectParts.Init(
					srcDeck,
					usedClass,
					() => {
						UIManager.GetInstance().closeInSceneCenterLoading(true);
					}
				)
			);
			// The callback reads the selection when the button is pressed, so it reflects clicks
			// made after Create returns.
			DialogBase_.onPushButton1 = () => {
				onClickButton1.Call(subClassSelectParts.SelectCharaMasterData.class_id);
			};
			return DialogBase_;
		}

		private IEnumerator Init(DeckData srcDeck, List<int> usedClass, Action onComplete) {
			int idStart = 1;
			int idEnd = 9;
			_selectMarkSubClass.SetActive(false);
			_classButtonParts.gameObject.SetActive(false);
			DataMgr datamgr = GameMgr.GetIns().GetDataMgr();
			// Range(1, 9 - 1) yields class ids 1 through 8, one master data entry each.
			List<ClassCharacterMasterData> classCharacterMasterDatas = new List<ClassCharacterMasterData>(
				Enumerable.Range(idStart, idEnd - idStart).Select(x => datamgr.GetCharaPrmByClassId(x, true))
			);
			var resMgr = Toolbox.ResourcesManager;
			foreach (var charaData in classCharacterMasterDatas) {
				this._loadPathList.Add(
					resMgr.GetAssetTypePath(charaData.skin_id.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaButton, false));
			}

			// Added to the group alongside the character paths, so it is loaded and later released
			// with them.
			this._loadPathList.Add(resMgr.GetAssetTypePath("empty", ResourcesManager.AssetLoadPathType.ClassCharaButton, false));

			yield return UIManager.GetInstance().StartCoroutine(
				Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(
					_loadPathList,
					null,
					true
				)
			);

			foreach (var charaData in classCharacterMasterDatas) {
				// The deck's own class gets no button. Used classes get a button flagged as used
				// and are never picked as the initial selection.
				if (charaData.class_id != srcDeck.GetDeckClassID()) {
					GameObject classButtonObject = NGUITools.AddChild(_subClassButtonGrid.gameObject, _classButtonParts.gameObject);
					bool isUsed = usedClass.Contains(charaData.class_id);
					var buttonClass = classButtonObject.GetComponent<ClassSelectionButton>();
					buttonClass.Init(
						charaData,
						resMgr.LoadObject<Texture>(
							resMgr.GetAssetTypePath(charaData.skin_id.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaButton, true),
							true),
						OnClickClassButton,
						false, isUsed, false);

					classButtonObject.SetActive(true);
					if (_firstSelectClassButton == null && !isUsed) {
						_firstSelectClassButton = buttonClass;
					}
				}
			}
			_subClassButtonGrid.Reposition();
			// 最初の職業を選択状態にする
			SetSelection(_firstSelectClassButton);
			_selectMarkSubClass.SetActive(true);

			onComplete.Call();
		}

		private void OnClickClassButton(ClassSelectionButton classButton) {
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			SelectSubClass(classButton);
		}

		private void SelectSubClass(ClassSelectionButton classButton) {
			// 前と同じ職業が選択されたら無視
			if (SelectCharaMasterData == classButton.ClassCharacterMasterData)
				return;
			SetSelection(classButton);
		}

		private void SetSelection(ClassSelectionButton classButton) {
			SelectCharaMasterData = classButton.ClassCharacterMasterData;
			_selectMarkSubClass.transform.position = classButton.transform.position;
		}

		private void OnDestroy() {
			// Skipped when Init never filled the list.
			if (this._loadPathList.Count > 0) {
				Toolbox.ResourcesManager.RemoveAssetGroup(this._loadPathList);
				this._loadPathList.Clear();
			}
		}
	}

}
