/*
 * Opens a medium-size dialog with only a close button and a title from system text, puts an
 * instance of the given prefab inside it, and fills a scroll view with one plate per mission.
 * Create has to be the entry point because Initialize is private. The scroll view calls
 * UpdateMissionPlate with each row index, and that method reads the list stored by Initialize.
 */
using System.Collections.Generic;
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// 自主制作のミッション画面におけるダイアログリスト
	/// </summary>
	public class PracticePuzzleMissionDialog : MonoBehaviour
	{
		[SerializeField]
		private SimpleScrollViewUI _simpleScrollView;

		[SerializeField]
		private ResourceHandler _resourceHandler;

		private List<PracticePuzzleMissionData> _missionList;

		[SerializeField] 
		private GameObject _missionNotExist;

		public static void Create(List<PracticePuzzleMissionData> missionList, GameObject prefab)
		{
			var dialogBase = UIManager.GetInstance().CreateDialogClose();
			dialogBase.SetSize(DialogBase.Size.M);
			dialogBase.SetTitleLabel(Data.SystemText.Get("Mission_0003"));
			dialogBase.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			var dialog = Object.Instantiate(prefab).GetComponent<PracticePuzzleMissionDialog>();
			dialogBase.SetObj(dialog.gameObject);
			dialog.Initialize(missionList);
		}

		private void Initialize(List<PracticePuzzleMissionData> missionList)
		{
			_missionList = missionList;
			_missionNotExist.SetActive(missionList.Count == 0);
			_simpleScrollView.CreateScrollView(missionList.Count, UpdateMissionPlate);
		}
	
		//endless所得のリストスクロールの紐づけ
		private void UpdateMissionPlate(int index, GameObject plateObject)
		{
			var missionData = _missionList[index];
			plateObject.GetComponent<UISprite>().width = 800;

			// The fourth argument is true for every row except the last. With three missions, rows
			// 0 and 1 get true and row 2 gets false.
			plateObject.GetComponent<AchievementWindowBase>().SetPracticePuzzleMission(missionData, _resourceHandler, false, index != _missionList.Count - 1, false);
		}
	}
}
