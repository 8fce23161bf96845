/*
 * Builds the sub-chapter selection list. It hides the template object, clones it once for an "all
 * read" button and once for each sub-chapter, then repositions the grid. The all-read button is
 * greyed for maintenance if any sub-chapter is under maintenance. Each sub-chapter button receives
 * its own scenario summary entry and the shared unit-read callback.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// ストーリー チャプター節選択ダイアログ
	/// </summary>
	public class StoryChapterSelectDialog : MonoBehaviour
	{
		#region フィールド

		[SerializeField]
		private GameObject _originalObject = default;
		[SerializeField]
		private Transform _objRoot = default;
		[SerializeField]
		private UILabel _descriptionText = default;
		#endregion フィールド

		public void Initialize(
			ScenarioSummary scenarioSummary,
			StoryChapterData chapterData,
			Action<StoryChapterData.SubChapterData> unitReadAction,
			Action allReadAction)
		{
			var chapterId = chapterData.ChapterId;
			this._descriptionText.text = Data.SystemText.Get("Story_0074", chapterId, chapterData.NextChapterId);

			// Clones copy the template's inactive state, which is why each clone is activated
			// explicitly below.
			this._originalObject.gameObject.SetActive(false);

			// メンテナンス中かどうか.
			bool isMainte = chapterData.SubChapterDatas.Any(item => item.IsMaintenanceChapter);

			// 一気読みボタン.
			GameObject parent = GameObject.Instantiate(this._originalObject, this._objRoot);
			parent.SetActive(true);
			// The all-read button is created first, so it sits first among the root's children.
			parent.GetComponent<SubChapterStorySectionBtn>().AllRead(allReadAction, chapterData.AllReadButtonPath, isMainte);

			// それぞれの節ボタン
			foreach (StoryChapterData.SubChapterData subChapterData in chapterData.SubChapterDatas)
			{
				GameObject obj = GameObject.Instantiate(this._originalObject, this._objRoot);
				obj.SetActive(true);
				// Summary data is looked up by the parent chapter id together with the sub-chapter
				// id.
				obj.GetComponent<SubChapterStorySectionBtn>().UnitRead(scenarioSummary.GetData(chapterId, subChapterData.SubChapterId), subChapterData, unitReadAction);
			}

			// Run after all clones exist, so the layout includes every button.
			this._objRoot.GetComponent<UIGrid>().Reposition();
		}
	}
}
