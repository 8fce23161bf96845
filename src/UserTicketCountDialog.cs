/*
 * Lists the tickets the player holds in a recycled scroll list. Init scans master items for
 * tickets with a positive count and collects their row data and icon paths. With none, it shows
 * the empty-state object; otherwise it sets up the wrap content with negative indices and hides
 * the parent dialog behind a loading indicator until the icons load. Rows are filled lazily
 * through _OnInitializeItem, each row's click closes the parent dialog, and the icon group is
 * released on destroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Wizard;
using Cute;

public class UserTicketCountDialog : MonoBehaviour
{
	[SerializeField]
	private UIWrapContent _wrapContents;

	/// <summary>
	/// アイテム数が表示出来る行数を超えている場合、一覧内にスクロールバーが追加されるため
	/// スクロールバーの大きさと座標の再設定を行うのに使用
	/// </summary>
	[SerializeField]
	private WrapContentsScrollBarSize _wrapScrollbarSize;

	/// <summary>
	/// ユーザーの持つチケットが１枚も無い場合に表示
	/// </summary>
	[SerializeField]
	private GameObject _noItemObject;
	
	/// <summary>
	/// スクロールバーを初期位置に強制移動させるためのオブジェクト
	/// </summary>
	[SerializeField]
	private UIScrollBarWrapContent _wrapScrollbarContents;
	
	/// <summary>
	/// チケット数の表示用リスト
	/// </summary>
	private List<UserTicketCountContents.ItemColumn> _itemList = new List<UserTicketCountContents.ItemColumn>();

	/// <summary>
	/// Icon paths loaded as one group in Init and released from the same list in OnDestroy.
	/// </summary>
	private List<string> _loadFileList = new List<string>();

	private DialogBase _parentDialog;

	public void Init(DialogBase parentDialog)
	{
		_parentDialog = parentDialog;

		// One struct value is reused; being a value type, each Add stores a copy, so later
		// iterations do not alter earlier rows.
		UserTicketCountContents.ItemColumn itemColumn = new UserTicketCountContents.ItemColumn ();

		// チケットを表示する
		for (int i = 0; i < Wizard.Data.Master.ItemList.Count; i++)
		{
			int itemNum = Wizard.PlayerStaticData.GetItemNum (Data.Master.ItemList[i].UserGoodsId);

			if (itemNum > 0 && Item.IsTicket (UserGoods.Type.Item, Data.Master.ItemList[i].UserGoodsId)) {
				itemColumn.UserGoodsId = Wizard.Data.Master.ItemList [i].UserGoodsId;
				itemColumn.IconTextureName = Wizard.Data.Master.ItemList [i].thumbnail;
				itemColumn.PossetionNumber = itemNum;
				itemColumn.unitFormat = Wizard.Data.Master.ItemList [i].unitFormat;

				string time = null;

				// TryGetValue leaves time null when the item has no expiry, which hides the label
				// in the row.
				Data.Load.data.UserItemExpireTimeDictionary.TryGetValue(itemColumn.UserGoodsId, out time);
				itemColumn.TimeLimit = time;


				_itemList.Add (itemColumn);

				_loadFileList.Add(Toolbox.ResourcesManager.GetAssetTypePath (itemColumn.IconTextureName, ResourcesManager.AssetLoadPathType.Item, false));
			}
		}


		if (_itemList.Count == 0)
		{
			// チケットを持っていないので、その旨を表示して終了
			_noItemObject.SetActive (true);
			_wrapContents.gameObject.SetActive (false);
			_wrapScrollbarContents.gameObject.SetActive (false);
			return;
		}
			
		UIScrollView scrollView = _wrapContents.transform.parent.GetComponent<UIScrollView>();
		UIPanel scrollPanel = scrollView.GetComponent<UIPanel>();
		
		_noItemObject.SetActive (false);
		_wrapContents.gameObject.SetActive (true);
		_wrapScrollbarContents.gameObject.SetActive (true);

		_wrapContents.onInitializeItem = _OnInitializeItem;
		_wrapContents.maxIndex = 0;
		_wrapScrollbarContents.m_WrapContents = _wrapContents;
		// Indices run from 0 down to -(count-1), e.g. three tickets give minIndex -2;
		// _OnInitializeItem negates realIndex to get list positions 0, 1 and 2.
		_wrapContents.minIndex = -(_itemList.Count - 1);
		
		scrollView.ResetPosition ();

		// When all rows fit in the panel height the scroll bar is hidden and scrolling disabled;
		// e.g. 3 rows of 100 fit a 400-high panel.
		if (scrollPanel.height > _itemList.Count * _wrapContents.itemSize)
		{
			scrollView.verticalScrollBar.gameObject.SetActive (false);
			scrollView.enabled = false;
		}
		else
		{
			scrollView.verticalScrollBar.gameObject.SetActive (true);
			scrollView.enabled = true;
		}

		// The parent dialog stays hidden until the icon group finishes loading; only then are the
		// scroll bar size and row layout updated.
		parentDialog.SetActive (false);
		UIManager.GetInstance().createInSceneCenterLoading (false, false);
		UIManager.GetInstance ().StartCoroutine (Toolbox.ResourcesManager.LoadAssetGroupAsync (_loadFileList, ()=>{
			parentDialog.SetActive (true);
			UIManager.GetInstance().closeInSceneCenterLoading (true, false);

			_wrapScrollbarSize.ContentUpdate();

			_wrapContents.SortBasedOnScrollMovement ();
		}, true));
	}
	
	private void _OnInitializeItem (GameObject go, int wrapIndex, int realIndex)
	{
		// 逆なので反転
		int idx = realIndex * -1;
		go.name = idx.ToString ();
		
		// 配下を取得
		Transform[] getTrans = go.GetComponentsInChildren<Transform> (true);
		
		// Rows outside the list, such as a positive realIndex or one past the last ticket, have
		// all descendants deactivated. Valid rows are reactivated first, because a recycled row
		// may have been hidden before.
		if( idx >= _itemList.Count || idx < 0 ) {
			// 持っているデータ以上のページのため非表示に変更
			foreach( Transform t in getTrans ) {
				t.gameObject.SetActive (false);
			}
			return;
		}

		foreach( Transform t in getTrans ) {
			t.gameObject.SetActive (true);
		}
		
		// データ登録呼出
		SetContents (idx, go.GetComponent<UserTicketCountContents>());
	}
	
	/// <summary>
	/// 一覧データ設定処理
	/// </summary>
	private void SetContents(int ItemListIndex, UserTicketCountContents contents)
	{
		Action onClick = () => {
			MoveSceneAction();
		};

		contents.SetData (_itemList[ItemListIndex], onClick);
	}

	/// <summary>
	/// 遷移処理
	/// </summary>
	private void MoveSceneAction()
	{
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		// Closes the parent dialog; this runs after the row's transition delegate, which SetData
		// adds before the onClick.
		_parentDialog.Close ();
	}

	/// <summary>
	/// 読み込んだアイコンアセットの解放
	/// </summary>
	void OnDestroy()
	{
		// Releases the paths Init loaded; the list is empty when no tickets were found.
		Toolbox.ResourcesManager.RemoveAssetGroup(_loadFileList);
	}

}
