/*
 * Builds display data for every card id in list order and keeps a current index into it, which
 * steps forward or back and wraps at either end.
 */
using System.Collections.Generic;

public partial class LoadingDownLoadCardView
{
	private class LoadSceneCardDataAccessor
	{
		public readonly int CardNum;

		private List<LoadSceneCardData> _loadSceneCardDataList;

		public int CurrentIndex
		{
			get;
			private set;
		}

		public LoadSceneCardData CurrentCardData => _loadSceneCardDataList[CurrentIndex];

		public LoadSceneCardDataAccessor(List<int> cardIdList)
		{
			CardNum = cardIdList.Count;
			_loadSceneCardDataList = new List<LoadSceneCardData>();
			for (int i = 0; i < CardNum; i++)
			{
				_loadSceneCardDataList.Add(new LoadSceneCardData(i, cardIdList[i]));
			}
		}

		/// <summary>
		/// Wraps to the first card after the last; with CardNum 3, index 2 becomes 0.
		/// </summary>
		public void UpdateIndexToNext()
		{
			if (CurrentIndex < CardNum - 1)
			{
				CurrentIndex++;
			}
			else
			{
				CurrentIndex = 0;
			}
		}

		/// <summary>
		/// Wraps to the last card before the first; with CardNum 3, index 0 becomes 2.
		/// </summary>
		public void UpdateIndexToPrev()
		{
			if (CurrentIndex > 0)
			{
				CurrentIndex--;
			}
			else
			{
				CurrentIndex = CardNum - 1;
			}
		}
	}
}
