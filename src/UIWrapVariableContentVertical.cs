/*
 * Shows a vertical list whose items have different heights, using a fixed pool of children.
 * ItemParamList holds each item's top Y and height. Items run downward, so each item sits at the
 * previous item's Position minus its Size. _nowIndex is the item shown by the top child.
 * WrapContent moves children from one end to the other as the view scrolls. UpdateItem identifies
 * a child's item by matching its Y against the stored positions and hands onInitializeItem that
 * index, negated. Scrolling is done by moving the panel and shifting clipOffset against it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/* ------------------------------------------------
	アイテムの高さが違う要素を縦スクロールで表示可能なWrapContent.
	なるべくWrapContent同様で実装してるので複数行表示も容易です
	
	TriggerなイベントからUpdateItemSizeを使用して、アイテムの更新を
	行った後はmScrollを使用して範囲調整、スクロールの速度変更等を
	行ってください、
--------------------------------------------------- */

public class UIWrapVariableContentVertical : UIWrapContent
{
	/// <summary>
	/// Position is the item's top edge in content space, and Size is its height.
	/// </summary>
	public class ItemParam
	{
		public float Position { get; set; }
		public int Size { get; set; }

		public ItemParam(float pos, int size)
		{
			Position = pos;
			Size = size;
		}
	}

	/// UIWrapContentはUpdateでスクロールエリアを適当に更新して、描画中の
	/// アイテムが正しい位置に移動するようになっている
	/// このクラスは今いるスクロールバーの現在の位置のアイテムを起点に設定してる
	/// WrapContetはスクロールの移動度合い×描画してる数で場所を計算してるので
	/// スクロールの移動必要なアイテムのイメージを残すには
	/// 要素を描画するのに必要なアイテムを表示しても問題ない数+残しておきたい数
	/// を積上げて表示させる必要があります、
	/// しかしこの値が異常に小さすぎると表示されなかったり、おかしな動きをする可能性があります
	/// そのため別途ローカルでキャッシュ手続き価格の数を用意してください
	/// WrapContentで描画されてる画像の数(1行の数とかじゃない)
	private int _cashNum = 0;

	/// 今いるアイテムの起点(UpdateItem等で使用してある_currentItemCenterとは
	/// 意図が異なります、今いる要素を入れてください)
	private int _nowIndex = 0;

	/// WrapContentにない要素
	/// アイテムの位置とサイズを保持するデータのリスト
	public List<ItemParam> ItemParamList { get; } = new List<ItemParam>();

	/// ウィジウェットの最小サイズ格納用
	private float _marginSize = float.MaxValue;

	/// <summary>
	/// アイテムのサイズ等を設定するよ
	/// </summary>
	/// <param name="cashNum">WrapContentの設定を参照してください</param>
	/// <param name="nowIndex"></param>
	/// <param name="maxIndex">いらないので0にしててください</param>
	/// <param name="_onInitializeItem"></param>
	public void Init(int cashNum, int nowIndex, int maxIndex, UIWrapContent.OnInitializeItem _onInitializeItem)
	{
		_cashNum = cashNum;
		_nowIndex = nowIndex;
		maxIndex = 0;
		onInitializeItem = _onInitializeItem;
	}

	// 一番下に要素があるかどうか
	public bool IsBottom()
	{
		// A list too short to scroll is always treated as being at the bottom.
		if (!IsScrollEnableSize()) return true;
		return mPanel.transform.localPosition.y > GetPosYBottomItem();
	}

	// 指定した要素のアイテムサイズを変更します
	public void UpdateItemSize(int index, int size)
	{
		if (index < 0 || index >= ItemParamList.Count)
		{
			return;
		}

		ItemParam item = ItemParamList[index];
		// Example: shrinking an item from 120 to 80 gives diff 40. The panel moves down 40, and
		// every later item moves up 40 to close the gap.
		int diff = item.Size - size;
		item.Size = size;

		// スクロールのアイテム起点位置を移動させる
		MoveScrollPanel(mPanel.gameObject.transform.localPosition.y - diff);

		// 指定した要素以降の位置を差分で移動させる
		if (index++ < ItemParamList.Count)
		{
			for (int i = index; i < ItemParamList.Count; ++i)
			{
				ItemParamList[i].Position += diff;
			}
		}

		// Children are put back on their items starting from _nowIndex. WrapContent then corrects
		// any overscroll the resize caused.
		UpdateItemCurrentAll();

		// オーバースクロールしてた場合があるので強制的にアイテムを移動させて調整する
		WrapContent();
		mScroll.UpdateScrollbars();
	}

	public void AddItemList(List<int> addItemSizeList, bool isBottom)
	{
		if (isBottom)
		{
			for (int i = 0; i < addItemSizeList.Count; ++i)
			{
				float pos = 0f;
				if (ItemParamList.Count > 0)
				{
					ItemParam item = ItemParamList[(ItemParamList.Count - 1)];

					pos = item.Position - item.Size;
				}
				// The first item sits at 0. Example: after a last item at -200 with Size 100, the
				// new item goes at -300.
				AddItemListBottom(pos, addItemSizeList[i]);
			}

			SortChildrenVertical(false);
		}
		else
		{
			if (ItemParamList.Count > 0)
			{
				// Prepending shifts every index, so _nowIndex moves by the added count to keep
				// pointing at the same item.
				_nowIndex += addItemSizeList.Count;
			}

			// Inserted back to front so the list ends up in the given order. Example: with the
			// first item at 0, sizes [50, 30] insert 30 at 30, then 50 at 80.
			for (int i = addItemSizeList.Count - 1; 0 <= i; i--)
			{
				int size = addItemSizeList[i];
				float pos = 0;

				if (ItemParamList.Count > 0)
				{
					pos = ItemParamList[0].Position + size;
				}

				AddItemListTop(pos, size);
			}

			SortChildrenVertical(true);
		}

		// Indexes are negated throughout, so the lowest valid index is -(Count - 1).
		minIndex = (-((ItemParamList.Count - 1)));
	}

	/// <summary>
	/// _marginSize only ever shrinks, to the smallest height ever added; a resize does not change
	/// it.
	/// </summary>
	private void AddItemListBottom(float pos, int size)
	{
		ItemParamList.Add(new ItemParam(pos, size));
		if (size < _marginSize)
		{
			_marginSize = size;
		}
	}

	private void AddItemListTop(float pos, int size)
	{
		ItemParamList.Insert(0, new ItemParam(pos, size));
		if (size < _marginSize)
		{
			_marginSize = size;
		}
	}

	protected override void ResetChildPositions()
	{
		ResetChildPositionsByIndex(0);
	}

	/// <summary>
	/// Child i goes on item index + i. Children past the end of the list keep their place but are
	/// still updated.
	/// </summary>
	private void ResetChildPositionsByIndex(int index)
	{
		_nowIndex = index;

		for (int i = 0; i < mChildren.Count; i++)
		{
			int nowIndex = index + i;
			Transform t = mChildren[i];

			if (nowIndex < ItemParamList.Count)
			{
				t.localPosition = new Vector3(0, ItemParamList[nowIndex].Position, 0);
			}

			UpdateItem(t, i);
		}
	}

	/// <summary>
	/// 指定した要素番号を中心に置いたときの並びをする
	/// </summary>
	/// <param name="centerIndex"></param>
	public void ResetScrollPositionByIndex(int centerIndex)
	{
		centerIndex = Mathf.Clamp(centerIndex, 0, ItemParamList.Count - 1);

		Vector3 v;

		int totalSize = 0;
		int maxIndex = ItemParamList.Count - 1;
		float distance = mPanel.GetViewSize().y - mPanel.clipSoftness.y * 2;
		int resultIndex;
		float remaining = distance / 2;

		// センターよりもスクロール出来る量を計算
		for (int i = 0; i < ItemParamList.Count; i++)
		{
			totalSize += ItemParamList[i].Size;
			if (i >= centerIndex)
			{
				remaining -= ItemParamList[i].Size;
				if (remaining < 0)
				{
					maxIndex = i;
					break;
				}
			}
		}

		// 要素数から下に移動できる量を計算
		mScroll.ResetPosition();

		// もしも移動出来ないならそのまま
		if (distance > totalSize)
		{
			return;
		}

		// 一番下に移動させてx個目にアイテムおいたスクロール量
		v = new Vector3(0, totalSize - distance);
		mScroll.transform.localPosition += v;
		mPanel.clipOffset -= (Vector2)v;

		// 最大表示数以上に表示されてる状態のインデックス数を超えないように調整する
		int max = Mathf.Max(0, ItemParamList.Count - _cashNum);

		int result = max;
		float tmpDistance = 0;

		// 下からキャッシュ状態で表示される枠内の中から開始インデックスを検索
		for (int i = 0; i < _cashNum; i++)
		{
			int index = maxIndex - i;
			tmpDistance += ItemParamList[index].Size;
			if (tmpDistance > distance)
			{
				result = index;
				break;
			}
		}

		// 開始インデックスを調整して表示する要素をリセットしなおす
		resultIndex = Mathf.Clamp(result, 0, max);
		ResetChildPositionsByIndex(resultIndex);
	}

	/// <summary>
	/// 一番下までスクロールさせる
	/// </summary>
	public void ResetScrollPositionBottomEasing()
	{
		StartCoroutine(SetPositionBottomEasing());
	}

	/// <summary>
	/// 一番下までスクロールさせる
	/// </summary>
	private IEnumerator SetPositionBottomEasing()
	{
		// Momentum and the spring are cleared so they do not pull against the eased movement.
		mScroll.currentMomentum = Vector3.zero;
		mScroll.DisableSpring();

		WrapContent();
		mScroll.UpdateScrollbars();
		float targetPosY = GetPosYBottomItem() + ItemParamList[ItemParamList.Count - 1].Size;

		//easing移動
		var easing = new Wizard.CustomEasing(Wizard.CustomEasing.eType.outQuad, mPanel.gameObject.transform.localPosition.y, targetPosY, 0.3f);

		// Each frame's eased value is applied until the easing stops. The exact target is then
		// set, so no error remains.
		while (easing.IsMoving)
		{
			MoveScrollPanel(easing.GetCurVal(Time.deltaTime, false));
			yield return null;
		}

		//easing誤差対策
		MoveScrollPanel(targetPosY);
	}

	/// <summary>
	/// 一番下のアイテムまでスクロールした時の座標を返します
	/// </summary>
	private float GetPosYBottomItem()
	{
		// The bottom of the clip region plus softness on both sides, minus the last item's
		// Position. Since positions fall downward, longer lists give larger values.
		return mPanel.baseClipRegion.y - mPanel.baseClipRegion.w / 2 + (mPanel.clipSoftness.y * 2) - ItemParamList[ItemParamList.Count - 1].Position;
	}

	/// <summary>
	/// 下部の要素が下部固定の位置から下にどれだけ離れているか
	/// </summary>
	public float GetDistanceBetweenBottomItemAndScrollBottomPos()
	{
		// Zero once the panel has reached the bottom scroll position.
		return GetPosYBottomItem() + ItemParamList[ItemParamList.Count - 1].Size - mPanel.gameObject.transform.localPosition.y;
	}

	/// <summary>
	/// スクロールの移動範囲の最低位置を変える
	/// </summary>
	/// <param name="targetPosY"></param>
	public void MoveScrollPanel(float targetPosY)
	{
		// The panel and its clipOffset move by the same amount in opposite directions, so the
		// visible window stays put while the content shifts.
		Vector3 v = (mPanel.gameObject.transform.localPosition.y - targetPosY) * Vector3.up;
		mPanel.gameObject.transform.localPosition -= v;
		mPanel.clipOffset += ((Vector2)v);
		mScroll.UpdateScrollbars();
	}

	/// <summary>
	/// ScrollViewでスクロール可能な要素の数が存在するかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsScrollEnableSize()
	{
		float viewSize = mPanel.GetViewSize().y;
		// Returns true once the summed heights fill the view height. An empty list returns false.
		for (int i = 0; i < ItemParamList.Count; i++)
		{
			viewSize -= ItemParamList[i].Size;
			if (viewSize <= 0)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// スクロールの移動範囲のポジションよりtopの値が越えたサイズを取得
	/// オーバースクロールしてるかどうかの判定をするやつ
	/// </summary>
	public float TopOverflowItemSize()
	{
		var corners = mPanel.worldCorners;

		// mTransはscrollviewから起点にしてるみたいなので強制的に再計算しといて下さい
		float min = mTrans.InverseTransformPoint(corners[1]).y - mPanel.clipSoftness.y;

		// Positive when the first item's top sits above the view's top edge less softness.
		return ItemParamList[0].Position - min;
	}

	// 以下ソースUIWrapContentから改造版です

	public override bool WrapContent()
	{
		// Horizontal lists and empty pools are not handled and report true.
		if (mHorizontal)
		{
			return true;
		}
		if (mChildren.Count <= 0)
		{
			return true;
		}

		bool isCheckedVisible = false;

		// スワップしていれば、trueで
		bool isSwapAllItems = true;

		Vector3[] corners = mPanel.worldCorners;

		for (int i = 0; i < corners.Length; ++i)
		{
			Vector3 v = corners[i];
			v = mTrans.InverseTransformPoint(v);
			corners[i] = v;
		}

		// x列目のyの座標値→[mTransはscrollviewから起点にしてるみたいなので強制的に再計算]
		// val.xはiから求めるので0,配列は使用しない	
		List<bool> isMoveItems = new List<bool>(mChildren.Count);

		for (int i = 0, imax = mChildren.Count; i < imax; ++i)
		{
			isMoveItems.Add(false);
		}

		// フォルダ内の"UIWrapMuchContent.cs"を参照してください
		//　配列内の昇順でソート（今はここでソートしないと狂うのでモノ作りの特性に合わせて改修）
		SortChildrenVertical(true);

		// 子からみた距離
		float lastChildPositionY = mChildren[mChildren.Count - 1].localPosition.y;
		// The bottom edge of the lowest child: its top minus the height of the item it shows.
		float firstChildPositionY = mChildren[0].localPosition.y - ItemParamList[-1 * GetRealIndex(mChildren[0].localPosition)].Size;

		// 描画判定
		float minDistanceY = corners[2].y + _marginSize;
		float maxDistanceY = corners[0].y - _marginSize;

		// 下
		if (lastChildPositionY < minDistanceY)
		{
			int childrenIndex = 0;

			for (int i=0; i < ItemParamList.Count;i++)
			{
				Transform t = mChildren[childrenIndex];

				// 要素数が限られているので _nowIndexの最小値調べる
				int tmpIndex = _nowIndex - 1;
				int index;

				// 今いるアイテムがループしてるからUpdateItemのonInitializeItemで求めた結果と一緒になるようにしてる
				if (tmpIndex >= 0)
				{
					index = tmpIndex * -1;
				}
				else
				{
					// Above the first item, index 1 falls outside the range whenever maxIndex is
					// below 1. That stops the loop and restricts scrolling.
					index = 1;
				}

				if (minIndex > index || index > maxIndex)
				{
					isSwapAllItems = false;
					break;
				}

				// A child whose top is still above the lower bound is visible, so moving stops
				// there.
				if (t.localPosition.y > maxDistanceY)
				{
					break;
				}

				// 今いる位置から一つ下の要素を起点に設定して移動させる				
				t.localPosition = new Vector3(t.localPosition.x, ItemParamList[tmpIndex].Position, t.localPosition.z);
				_nowIndex--;
				isMoveItems[childrenIndex] = true;

				// 再描画が必要なエリアのかどうかの判定は UpdateItemに任せて居る為、移動位置調整はしてません

				childrenIndex = ((childrenIndex + 1) % mChildren.Count);
			}
		}
		else if (firstChildPositionY > maxDistanceY)
		{
			int childrenIndex = mChildren.Count - 1;

			// 最大表示数以上に表示されてる状態のインデックス数を超えないように調整する
			for (int i = 0; i < ItemParamList.Count; i++)
			{
				Transform t = mChildren[childrenIndex];

				// 要素数が限られているので _nowIndexのインデックス最小値調べる
				int tmpIndex = _nowIndex + _cashNum;
				int index;

				if (tmpIndex < ItemParamList.Count)
				{
					index = tmpIndex * -1;
				}
				else
				{
					// Past the last item, minIndex - 1 is always out of range, so scrolling gets
					// restricted.
					index = minIndex - 1;
				}

				if (minIndex > index || index > maxIndex)
				{
					isSwapAllItems = false;
					break;
				}

				// Stops once the top child's bottom edge, measured with the height of item
				// _nowIndex, reaches into the view.
				if (t.localPosition.y - ItemParamList[_nowIndex].Size < minDistanceY)
				{
					break;
				}

				// 今いる位置から一つ上の要素を下に並べて移動させる
				t.localPosition = new Vector3(t.localPosition.x, ItemParamList[tmpIndex].Position, t.localPosition.z);
				_nowIndex++;
				isMoveItems[childrenIndex] = true;

				childrenIndex = (((childrenIndex - 1) + mChildren.Count) % mChildren.Count);
			}
		}
		else
		{
			if (mFirstTime)
			{
				// Nothing needed moving; on the first pass every child still gets its content.
				for (int i = 0, imax = mChildren.Count; i < imax; ++i)
				{
					Transform t = mChildren[i];
					UpdateItem(t, i);
				}
			}

			isCheckedVisible = true;
		}

		// updateがいるもののみ更新かける
		for (int i = 0, imax = mChildren.Count; i < imax; ++i)
		{
			if (!isMoveItems[i])
			{
				continue;
			}

			Transform t = mChildren[i];
			UpdateItem(t, i);
		}

		// scrollviewの移動制限を有効にするかどうか
		mScroll.restrictWithinPanel = !isSwapAllItems;
		return isCheckedVisible;
	}

	protected override void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
		{
			// A child must sit exactly on a stored Position to be identified; otherwise it reports
			// 0.
			int id = GetRealIndex(item.localPosition);
			onInitializeItem(item.gameObject, index, id);
		}
	}

	// 　今のアイテムの座標を正しくしているだけ
	private void UpdateItemCurrentAll()
	{
		for (int i = 0, imax = mChildren.Count; i < imax; ++i)
		{
			Transform t = mChildren[i];
			// Child i is mapped to item _nowIndex + i, which needs the children ordered top-down.
			int index = (_nowIndex + i);

			if (index >= ItemParamList.Count)
			{
				break;
			}

			Vector3 pos = t.localPosition;
			pos.y = ItemParamList[index].Position;
			t.localPosition = pos;

			onInitializeItem?.Invoke(t.gameObject, i, index * -1);
		}

	}

	// 指定したT（Transform）の座標をチェックしてインデックスに反転させて返す
	private int GetRealIndex(Vector3 item)
	{
		int id = 0;

		for (int i = 0; i < ItemParamList.Count; i++)
		{
			// Exact comparison works because child Y values are copied straight from
			// ItemParamList; the first match wins.
			if (item.y == ItemParamList[i].Position)
			{
				id = i * -1;
				break;
			}
		}

		return id;
	}

	// Y座標順で並び変える
	private void SortChildrenVertical(bool isAscendingOrder)
	{
		// Ascending puts the lowest Y first; descending puts the highest first.
		if (isAscendingOrder)
		{
			mChildren.Sort(delegate (Transform a, Transform b) {
				return a.localPosition.y.CompareTo(b.localPosition.y);
			});
		}
		else
		{
			mChildren.Sort(delegate (Transform a, Transform b) {
				return b.localPosition.y.CompareTo(a.localPosition.y);
			});
		}
	}
}
