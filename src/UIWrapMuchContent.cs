/*
 * Recycles list children the way UIWrapContent does, but moves a child only when its wrapped index
 * stays within minIndex..maxIndex. The exception is EnableNoLimit with minIndex equal to maxIndex,
 * which lifts the limit. The panel corners are converted into this transform's space, and each
 * child's distance from the view centre decides whether it wraps, stays, or is culled. If any
 * child cannot wrap, or an edge child pokes out of a tight view, the scroll view's
 * restrictWithinPanel is turned on so dragging stops at the ends. Returns true when at least one
 * child needed no wrapping.
 */
using UnityEngine;

public class UIWrapMuchContent : UIWrapContent
{
	/// <summary>
	/// UIWrapContent.WrapContentを改修、端までスワップし切っているようならスクロールさせない処理を追加
	/// </summary>
	/// <returns></returns>
	public override bool WrapContent ()
	{
		bool isCheckedVisible = false;

		//スワップしていれば、trueで
		bool isSwapAllItems = true;
		// With itemSize 100 and 6 children: halfTotalSize is 300 and total is 600. A child further
		// than 300 from the centre wraps by whole multiples of 600.
		float halfTotalSize = itemSize * mChildren.Count * 0.5f;
		float total = halfTotalSize * 2;
		Vector3[] corners = mPanel.worldCorners;
		
		for (int i = 0; i < 4; ++i)
		{
			Vector3 v = corners[i];
			v = mTrans.InverseTransformPoint(v);
			corners[i] = v;
		}
		
		// corners[0] is bottom-left and corners[2] is top-right, so this is the middle of the clip
		// area.
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		
		if (mHorizontal)
		{
			// Children are kept active up to one item beyond each edge of the view.
			float min = corners[0].x - itemSize;
			float max = corners[2].x + itemSize;
			// remain is how far half the children's span goes past half the view, less clip
			// softness. It counts as partial when that overshoot is under half an item. Example:
			// 300 - 280 = 20 < 50.
			float softness = (corners[2].x - corners[0].x) * 0.5f - mPanel.clipSoftness.x;
			float remain = halfTotalSize - softness;
			bool isPartial = 0 < remain	&& remain < itemSize * 0.5f;
			
			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren[i];
				float distance = t.localPosition.x - center.x;

				if (distance < -halfTotalSize)
				{
					Vector3 pos = t.localPosition;
					// Ceil counts the whole spans needed to bring the child back. Example: with
					// distance -650, (-300 + 650) / 600 = 0.58, which rounds up to 1. Adding 600
					// gives a distance of -50.
					float addSize = Mathf.Ceil((-halfTotalSize - distance) / total);
					pos.x += (total * addSize);
					distance = pos.x - center.x;
					
					// The index comes from the rounded position. Out of range, the child stays
					// where it is and scrolling gets restricted.
					int realIndex = Mathf.RoundToInt(pos.x / itemSize);
					// && binds tighter than ||, so this reads as (EnableNoLimit && minIndex ==
					// maxIndex) or "realIndex in range".
					if(EnableNoLimit && minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
					{
						t.localPosition = pos;
						UpdateItem(t, i);
					}
					else
					{
						isSwapAllItems= false;
					}
				}
				else if (distance > halfTotalSize)
				{
					Vector3 pos = t.localPosition;
					float addSize = Mathf.Ceil((distance - halfTotalSize) / total);
					pos.x -= (total * addSize);
					distance = pos.x - center.x;
					
					int realIndex = Mathf.RoundToInt(pos.x / itemSize);
					if(EnableNoLimit && minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
					{
						t.localPosition = pos;
						UpdateItem(t, i);
					}
					else
					{
						isSwapAllItems= false;
					}
				}
				else
				{
					if (mFirstTime) UpdateItem(t, i);
					if (isPartial)
					{
						// Example: remain 20 and itemSize 100 give alpha 30. Any child more than
						// 270 from the centre marks the list as not fully swapped.
						float alpha = itemSize * 0.5f - remain;
						if (distance < -(halfTotalSize - alpha) || distance > (halfTotalSize - alpha))
						{
							isSwapAllItems= false;
						}
					}
					isCheckedVisible = true;
				}

				if (cullContent)
				{
					distance += mPanel.clipOffset.x - mTrans.localPosition.x;

					// A child that is being pressed is never switched on or off here.
					if (!UICamera.IsPressed(t.gameObject))
						NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
				}
			}
		}
		else
		{
			// Same as the horizontal branch, but on the y axis.
			float min = corners[0].y - itemSize;
			float max = corners[2].y + itemSize;
			float softness = (corners[2].y - corners[0].y) * 0.5f - mPanel.clipSoftness.y;
			float remain = halfTotalSize - softness;
			bool isPartial = 0f < remain  && remain < itemSize * 0.5f;
			
			for (int i = 0, imax = mChildren.Count; i < imax; ++i)
			{
				Transform t = mChildren[i];
				float distance = t.localPosition.y - center.y;

				if (distance < -halfTotalSize)
				{
					Vector3 pos = t.localPosition;
					float addSize = Mathf.Ceil((-halfTotalSize - distance) / total);
					pos.y += (total * addSize);
					distance = pos.y - center.y;
					
					int realIndex = Mathf.RoundToInt(pos.y / itemSize);
					if(EnableNoLimit && minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
					{
						t.localPosition = pos;
						UpdateItem(t, i);
					}
					else
					{
						isSwapAllItems= false;
					}
				}
				else if (distance > halfTotalSize)
				{
					Vector3 pos = t.localPosition;
					float addSize = Mathf.Ceil((distance - halfTotalSize) / total);
					pos.y -= (total * addSize);
					distance = pos.y - center.y;
					
					int realIndex = Mathf.RoundToInt(pos.y / itemSize);
					if(EnableNoLimit && minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
					{
						t.localPosition = pos;
						UpdateItem(t, i);
					}
					else
					{
						isSwapAllItems= false;
					}
				}
				else
				{
					if (mFirstTime) UpdateItem(t, i);
					if (isPartial)
					{
						float alpha = itemSize * 0.5f - remain;
						if (distance < -(halfTotalSize - alpha) || distance > (halfTotalSize - alpha))
						{
							isSwapAllItems= false;
						}
					}
					isCheckedVisible = true;
				}

				if (cullContent)
				{
					distance += mPanel.clipOffset.y - mTrans.localPosition.y;

					if (!UICamera.IsPressed(t.gameObject))
						NGUITools.SetActive(t.gameObject, (distance > min && distance < max), false);
				}
			}
		}

		//scrollviewの移動制限を有効にするかどうか
		mScroll.restrictWithinPanel = !isSwapAllItems;
		return isCheckedVisible;
	}
}
