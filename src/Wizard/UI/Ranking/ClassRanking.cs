/*
 * A ranking screen with eight class tabs over the common layout. Each tab click passes its
 * zero-based index to the delegate given to Create, and Reset also reselects the first tab.
 */
using UnityEngine;
using Wizard.UI.Common;

namespace Wizard.UI.Ranking
{
	public class ClassRanking : BaseRanking
	{
		public delegate void TabClickDelegate( GameObject go , int tabId );

		[SerializeField] TabList _tabList;
		private TabClickDelegate _onClickTab;

		// ランキング画面を生成する
		public void Create(int itemMaxNum , TabClickDelegate onClickTab)
		{
			CreateCommon(itemMaxNum);
			_onClickTab = onClickTab;

			CreateTab();
		}

		public override void Reset()
		{
			base.Reset();
			_tabList.Reset();
		}
		
		private void CreateTab() {
			int maxNum = 8;
			for( int i = 0; i < maxNum; ++i )
			{
				// A fresh copy for each pass, so each lambda keeps its own index. Capturing i
				// directly would leave every tab reporting 8.
				int newIdx = i;
				Tab tab = _tabList.AddTab(( GameObject go ) =>
				{
					_onClickTab( go , newIdx );
				}, "class_tab_ranking_" + ( i+1 ).ToString("00") );
				tab.name = "Class_" + (i+1).ToString() + "(Clone)";
			}
		}
	}	/* public class ClassRanking */
} /* namespace Wizard.UI.Ranking */
