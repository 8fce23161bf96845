using System;
using UnityEngine;

/// <summary>
/// A popup panel that is not a DialogBase (as the battle menu): it is shown over the screen and
/// reports its closing through OnClose.
/// </summary>
public class NonDialogPopup : MonoBehaviour
{
	public Action OnClose;

	public virtual void Open()
	{
		gameObject.SetActive(true);
	}

	//! 閉じる: hides the panel and runs OnClose once.
	public virtual void Close()
	{
		gameObject.SetActive(false);
		Action onClose = OnClose;
		OnClose = null;
		onClose.Call();
	}
}
