using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// クエストのミッション一覧 (ダイアログの中身)
	/// Data.QuestMissionInfo のミッションを1行ずつ、文言・ポイント・達成済みかで並べる。
	/// </summary>
	public class QuestAllConfirmDialog : MonoBehaviour
	{
		[SerializeField]
		private UIGrid _grid;

		// 1行分の元 (非表示のまま複製する)
		[SerializeField]
		private GameObject _itemOriginal;

		[SerializeField]
		private UILabel _emptyLabel;

		public void CreateQuestAllConfirmDialog()
		{
			_itemOriginal.SetActive(false);
			NGUITools.DestroyChildren(_grid.transform);

			var missions = Data.QuestMissionInfo.MissionDataList;
			foreach (var mission in missions)
			{
				var item = NGUITools.AddChild(_grid.gameObject, _itemOriginal);
				item.name = "Mission_" + mission.MissionId;
				var labels = item.GetComponentsInChildren<UILabel>(true);
				if (labels.Length > 0)
				{
					labels[0].text = mission.MissionText;
				}
				if (labels.Length > 1)
				{
					labels[1].text = mission.MissionPoint.ToString();
				}
				// 達成済みの印 (行の中のスプライト)
				var check = item.GetComponentInChildren<UISprite>(true);
				if (check != null)
				{
					check.gameObject.SetActive(mission.IsCleared);
				}
				item.SetActive(true);
			}

			_emptyLabel.gameObject.SetActive(missions.Count == 0);
			_grid.Reposition();
		}
	}
}
