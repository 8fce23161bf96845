/*
 * The base for ranking screens. CreateCommon, which subclasses call from their own Create, adds
 * the header, the error message and a fixed pool of ranking rows to the scroll view. The header
 * setters need CreateCommon to have run first, since it sets _header. A data load is bracketed by
 * StartPreparing, which hides both the list and the error, and EndPreparing, which shows the list
 * if the first row is active and the error otherwise. Reset and OnChangeRanking are empty hooks
 * for subclasses.
 */
using UnityEngine;

namespace Wizard.UI.Ranking
{
	public class BaseRanking : MonoBehaviour
	{
		[SerializeField] private GameObject _obj_headerPos;
		[SerializeField] private GameObject _obj_errorMsgPos;
		[SerializeField] private UIScrollView _scrollView;
		[SerializeField] private UIScrollBar _scrollBar;
		[SerializeField] private GameObject _partsHeader;
		[SerializeField] private GameObject _partsErrorMsg;
		[SerializeField] private GameObject _partsRankingItem;

		private GameObject _obj_errorMsg;
		private Header _header;

		[HideInInspector]
		public RankingItem[] _items;

		// ランキング画面を生成
		protected void CreateCommon(int itemMaxNum)
		{
			_header = NGUITools.AddChild(_obj_headerPos , _partsHeader).GetComponent<Header>( );
			_obj_errorMsg = NGUITools.AddChild( _obj_errorMsgPos , _partsErrorMsg );
			_obj_errorMsg.GetComponent<UILabel>().text = Data.SystemText.Get("Ranking_0202");
			
			_items = new RankingItem[itemMaxNum];
			for (int i = 0; i < _items.Length; ++i) {
				GameObject go = NGUITools.AddChild(_scrollView.gameObject , _partsRankingItem);
				// Rows are named 1(Clone), 2(Clone) and so on, in creation order.
				go.name = (i + 1).ToString() + "(Clone)";
				_items[i] = go.GetComponent<RankingItem>();
			}
			// The grid is laid out once, after all rows exist.
			_scrollView.GetComponent<UIGrid>().Reposition();
		}

		// 状態をリセットする
		public virtual void Reset()
		{
		}

		// ランキング切り替え時
		public virtual void OnChangeRanking( Scripts.Network.Data.TableData.Ranking.RankingPeriod period )
		{
		}

		// 表示を切り替える
		public void SetActive(bool isActive)
		{
			if (gameObject.activeSelf != isActive) { // 状態が更新されていたら
				gameObject.SetActive(isActive);
			}
		}

		// データ取得開始
		public void StartPreparing()
		{
			SetVisibleRanking(false);
			SetVisibleErrorMsg(false);
		}

		// データ取得終了
		public void EndPreparing()
		{
			// The first row's active state is the sign that data arrived, so whatever fills the
			// rows must activate them. An itemMaxNum of 0 makes this index throw.
			if ( _items[0].gameObject.activeSelf )
			{
				SetVisibleRanking(true);
				// Scrolls back to the start of the list each time it is shown again.
				_scrollView.ResetPosition();
			} else {
				SetVisibleErrorMsg(true);
			}
		}

		// タイトルを更新
		public void SetTitle(string title) {
			_header.SetTitleText(title);
		}
		
		// 集計期間を更新
		public void SetAggregateTerm(string term) {
			_header.SetAggregateTermText(term);
		}

		// 注意書きを更新
		public void SetNoticeText(string text) {
			_header.SetNoticeText(text);
		}

		// ランキング表示の表示切り替え
		private void SetVisibleRanking(bool isVisible)
		{
			_scrollView.gameObject.SetActive(isVisible);
			_scrollBar.gameObject.SetActive(isVisible);
		}

		// エラーメッセージ表示の表示切り替え
		private void SetVisibleErrorMsg(bool isVisible)
		{
			_obj_errorMsg.SetActive(isVisible);
		}
		
		//	シーズン選択ボタンの表示と処理のセット
		public void SetSeasonSelectBtn(bool isEnable, System.Action onClick) {
			_header.SetSeasonSelectBtn(isEnable, onClick);
		}
		
	} /* public class BaseRanking */
} /* namespace Wizard.UI.Ranking */
