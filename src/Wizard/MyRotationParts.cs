/*
 * Lays out one rotation row: a pack name, bonus icons cloned from a hidden template, and a
 * background whose right edge stretches to the last visible element. SetMyRotationInfo rebuilds
 * the icons on each call. Reposition lays out the outer flexible grid now and schedules another
 * pass on the next frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
public class MyRotationParts : MonoBehaviour
{

	[SerializeField]
	private UISprite _backGround;

	[SerializeField]
	private UILabel _packNameLabel;

	[SerializeField]
	private FlexibleGrid _backGroundGrid;

	[SerializeField]
	private UIGrid _bonusIconGrid;

	[SerializeField]
	private GameObject _bonusIconOriginal;

	private const int BACK_GROUND_PACK_NAME_OFFSET = 20;

	private const int BACK_GROUND_ICON_OFFSET = 28;

	public void SetMyRotationInfo(MyRotationInfo myRotationInfo)
	{
		if (myRotationInfo == null)
		{
			return;
		}
		if (_packNameLabel != null)
		{
			_packNameLabel.text = myRotationInfo.LastPackText;
		}
		// The template stays hidden so it never appears as an extra icon; each clone is activated
		// on its own.
		_bonusIconOriginal.SetActive(false);
		// Removing old children first means icons from an earlier call are not kept.
		NGUITools.DestroyChildren(_bonusIconGrid.transform);
		using (List<MyRotationInfo.MyRotationBonus>.Enumerator enumerator = myRotationInfo.Abilities.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				MyRotationInfo.MyRotationBonus bonus = enumerator.Current;
				GameObject bonusIcon = NGUITools.AddChild(_bonusIconGrid.gameObject, _bonusIconOriginal);
				bonusIcon.GetComponent<UISprite>().spriteName = bonus.IconName;
				bonusIcon.SetActive(true);
			}
		}
		_bonusIconGrid.Reposition();
		if (_backGround != null)
		{
			// With one or more bonuses, the background ends at the icon grid with offset 28; with
			// none, it ends at the pack name with offset 20.
			_backGround.rightAnchor.target = ((myRotationInfo.Abilities.Count > 0) ? _bonusIconGrid.transform : _packNameLabel.transform);
			_backGround.rightAnchor.absolute = ((myRotationInfo.Abilities.Count <= 0) ? BACK_GROUND_PACK_NAME_OFFSET : BACK_GROUND_ICON_OFFSET);
		}
	}

	public void Reposition()
	{
		_backGroundGrid.Reposition();
		base.StartCoroutine(_backGroundGrid.RepositionNextFrame());
	}
}
}
