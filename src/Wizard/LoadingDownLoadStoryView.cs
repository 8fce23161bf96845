/*
 * Shows loading-screen stories one at a time, with a row of indicator toggles. Initialize reads
 * the story count from system text, builds a story entry and a cloned indicator for each id from 1
 * to that count, and shows the first story. ChangeStoryImage then steps forward or back with
 * wraparound, redrawing the text, still image and indicator.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// アセットダウンロードロード画面の物語表示部
	/// </summary>
	public class LoadingDownLoadStoryView : MonoBehaviour
	{
		[SerializeField]
		private UITexture _stillTexture;
		[SerializeField]
		private UILabel _storyTitleLabel;
		[SerializeField]
		private UILabel _storyValueLabel;
		[SerializeField]
		private UIToggle _indicatorBase;

		/// <summary>
		/// 物語数
		/// </summary>
		private const string FORMAT_STORY_NUMBER = "LoadStory_Number_1";
		/// <summary>
		/// 現在表示している物語の位置
		/// </summary>
		private int _currentIndex = 0;

		private List<UIToggle> _indicatorList = new List<UIToggle>();
		private List<LoadSceneStoryData> _loadSceneStoryDatas = new List<LoadSceneStoryData>();
		
		public void Initialize() 
		{
			var systemText = Data.SystemText;
			var storyCount = 0;
			// If the text does not parse, storyCount stays 0 and no stories or indicators are made.
			int.TryParse(Data.SystemText.Get(FORMAT_STORY_NUMBER), out storyCount);
			// Clones go under the template's parent so the grid lays them out; the template itself
			// is then hidden so only the clones show.
			GameObject indicatorBase = _indicatorBase.transform.parent.gameObject;
			for(var i=1; i <= storyCount; i++)
			{
				_loadSceneStoryDatas.Add(new LoadSceneStoryData(i));
				var indicator = NGUITools.AddChild(indicatorBase, _indicatorBase.gameObject);
				_indicatorList.Add(indicator.GetComponent<UIToggle>());
			}
			_indicatorBase.gameObject.SetActive(false);
			indicatorBase.GetComponent<UIGrid>().Reposition();
			
			SetStoryInfo(_currentIndex);
		}
		
		private void SetStoryInfo(int index)
		{
			var data = _loadSceneStoryDatas[index];
			_storyTitleLabel.text = data.StoryTitle;
			_storyValueLabel.text = data.StoryValue;
			_stillTexture.mainTexture = Resources.Load<Texture>(data.StillImageName);
			UpdateIndicator(index);
		}
		
		public void ChangeStoryImage(bool isRight)
		{
			if(isRight)
			{
				UpdateIndexToNext();
			}
			else
			{
				UpdateIndexToPrev();
			}
		}

		private void UpdateIndexToNext()
		{
			// Example with 3 stories: index 2 moves to (2 + 1) % 3 = 0.
			_currentIndex = (_currentIndex + 1) % _loadSceneStoryDatas.Count;
			SetStoryInfo(_currentIndex);
		}
		
		
		private void UpdateIndexToPrev()
		{
			if(_currentIndex > 0)
			{
				_currentIndex--;
			}
			else
			{
				// Stepping back from the first story wraps to the last, so index 0 becomes 2 when
				// there are 3 stories.
				_currentIndex = _loadSceneStoryDatas.Count - 1;
			}
			SetStoryInfo(_currentIndex);
		}

		private void UpdateIndicator(int index)
		{	
			// With a single story, no toggle is changed.
			if(_indicatorList.Count > 1) 
			{
				_indicatorList[index].value = true;
			}
		}
	}
}
