/*
 * Shows a close-only dialog that lists the lottery missions. Create builds the dialog shell,
 * instantiates the prefab into it and then calls Initialize. Initialize adds one grid item for
 * each regular mission and appends the big-chance mission last when one exists.
 */
using System.Collections.Generic;
using static Wizard.Data;
using UnityEngine;
using Cute;

namespace Wizard.Lottery {
	public class LotteryMissionDialog : MonoBehaviour
	{
		[SerializeField] private GameObject _lotteryMissionItemPrefab = null;
		[SerializeField] private UIGrid _grid = null;
		
		public static void Create(GameObject prefab,Wizard.Lottery.LotteryInfoTask.LotteryInfoData lotteryData)
		{
			DialogBase dialog = UIManager.GetInstance ().CreateDialogClose (false,false);
			
			LotteryMissionDialog dialogWindow = GameObject.Instantiate (prefab).GetComponent<LotteryMissionDialog> ();
			dialog.SetObj (dialogWindow.gameObject);
			
			//サイズの設定
			dialog.SetSize(DialogBase.Size.M);
			
			//ラベル
			dialog.SetTitleLabel (Data.SystemText.Get ("Mission_0075"));
			
			//ボタンの設定
			dialog.SetButtonLayout (DialogBase.ButtonLayout.CloseBtn);
			dialogWindow.Initialize (lotteryData);
		}
		
		private void Initialize(Wizard.Lottery.LotteryInfoTask.LotteryInfoData lotteryData){
			// The list is copied so that appending the big-chance mission does not change
			// lotteryData.LotteryMissionList.
			List<LotteryMissionData> missionList = new List<LotteryMissionData>(lotteryData.LotteryMissionList);
			if (lotteryData.BigChanceMission != null) {
				missionList.Add(lotteryData.BigChanceMission);
			}
			
			for(int i = 0;i < missionList.Count;i++){
				LotteryMissionData data = missionList[i];
				// SetLottery receives false only for the final item and true for all others.
				bool isEndItem = (i + 1) == missionList.Count;
				AchievementWindowBase achievementWindow = NGUITools.AddChild (_grid.gameObject, _lotteryMissionItemPrefab).GetComponent<AchievementWindowBase> ();
				achievementWindow.gameObject.SetActive(true);
				achievementWindow.SetLottery(data,!isEndItem);
			}
			
			// The grid is repositioned once, after all children are added, so the items are laid
			// out in list order.
			_grid.Reposition ();
			
		}
	}
}
