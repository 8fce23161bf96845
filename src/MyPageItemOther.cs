/*
 * Handles the "other" my page tab by forwarding show and page-info events to its button mover.
 */
using UnityEngine;
using Wizard;

public class MyPageItemOther : MyPageItem
{
	[SerializeField]
	private MyPageOtherButtonMove _otherButtonMove;

	[SerializeField]
	private MyPageOtherButtons _otherButtons;

	public override void Show(bool skipCardAnimation = false)
	{
		base.Show(skipCardAnimation);
		_otherButtonMove.FadeInOtherBtns();
	}

	/// <summary>
	/// Does not call the base method; only the button mover is updated.
	/// </summary>
	public override void OnMyPageInfoReceive()
	{
		_otherButtonMove.OnMyPageInfoReceive();
	}
}
