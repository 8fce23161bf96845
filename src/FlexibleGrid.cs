/*
 * Places each shown child so its widget bounds start where the previous child's ended plus
 * padding, with a running offset along one axis. The pass follows hierarchy order, and
 * RepositionNextFrame runs that same pass one frame later.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 子の大きさに合わせて並べるグリッド
/// UIGrid と違い、セルの大きさは固定でなく各子のウィジェットの大きさ (子孫のウィジェットを含む) を使う。
/// 表示中の子を順番に、間に padding を空けて横 (または縦) に詰めて並べる。
/// </summary>
public class FlexibleGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	/// <summary>並べる向き</summary>
	public Arrangement arrangement = Arrangement.Horizontal;

	/// <summary>子同士の間隔</summary>
	public float padding;

	/// <summary>非表示の子を飛ばすか</summary>
	public bool hideInactive = true;

	/// <summary>
	/// 子を並べ直す
	/// </summary>
	public void Reposition()
	{
		float offset = 0f;
		foreach (Transform child in transform)
		{
			if (hideInactive && !child.gameObject.activeSelf)
			{
				continue;
			}
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(child);
			if (arrangement == Arrangement.Horizontal)
			{
				// Subtracting bounds.min.x puts the child's left edge at the offset whatever its
				// pivot. For example, bounds from -50 to 50 at offset 0 give x = 50, and the next
				// offset is 100 + padding.
				child.localPosition = new Vector3(offset - bounds.min.x, child.localPosition.y, child.localPosition.z);
				offset += bounds.size.x + padding;
			}
			else
			{
				// Vertical stacking runs downward: the child's top edge (bounds.max.y) is placed
				// at -offset.
				child.localPosition = new Vector3(child.localPosition.x, -offset - bounds.max.y, child.localPosition.z);
				offset += bounds.size.y + padding;
			}
		}
	}

	/// <summary>
	/// 1フレーム待ってから並べ直す (子のラベルの大きさが決まってから並べるため)
	/// </summary>
	public IEnumerator RepositionNextFrame()
	{
		yield return null;
		Reposition();
	}
}
