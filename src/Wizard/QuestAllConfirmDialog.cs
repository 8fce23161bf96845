/*
 * Rebuilds the mission list on each call. It hides the template row, clears the grid and adds one
 * active copy per mission in Data.QuestMissionInfo. It then shows the empty label only when there
 * are no missions and repositions the grid.
 */
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// クエストのミッション一覧 (ダイアログの中身)
	/// Data.QuestMissionInfo のミッションを1行 (QuestItem) ずつ、文言・ポイント・達成済みかで並べる。
	/// </summary>
	public class QuestAllConfirmDialog : MonoBehaviour
	{
		[SerializeField]
		private UIGrid _grid;

		// 1行分の元 (非表示のまま複製する)
		[SerializeField]
		private QuestItem _itemOriginal;

		[SerializeField]
		private UILabel _emptyLabel;

		public void CreateQuestAllConfirmDialog()
		{
			_itemOriginal.gameObject.SetActive(false);
			// Clearing first keeps repeated calls from stacking duplicate rows.
			NGUITools.DestroyChildren(_grid.transform);

			var missions = Data.QuestMissionInfo.MissionDataList;
			foreach (var mission in missions)
			{
				var item = NGUITools.AddChild(_grid.gameObject, _itemOriginal.gameObject);
				item.name = "Mission_" + mission.MissionId;
				item.GetComponent<QuestItem>().Initialize(mission.MissionText, mission.MissionPoint, mission.IsCleared);
				item.SetActive(true);
			}

			_emptyLabel.gameObject.SetActive(missions.Count == 0);
			_grid.Reposition();
		}
	}
}
