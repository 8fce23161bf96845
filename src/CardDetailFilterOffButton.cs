/*
 * Shows a keyword as a button that reports the keyword through OnClick. Initialize refreshes the
 * label's font and text, then re-anchors the background to fit.
 */
using System;
using UnityEngine;
using Cute;

public class CardDetailFilterOffButton : MonoBehaviour
{
	[SerializeField]
	private UILabel _label;
	
	[SerializeField]
	private UIButton _button;

	[SerializeField]
	private UISprite _backGround;

	public Action<string> OnClick
	{
		get;
		set;
	}

	private string _keyword;

	private void Start()
	{
		EventDelegate.Add(_button.onClick, () => 
		{
			Cute.EventExtension.Call(OnClick, _keyword);
		});
	}

	public void Initialize(string text)
	{
		_keyword = text;
		_label.text = text;
		_label.InitializeFont();
		_label.ProcessText();
		_backGround.ResetAndUpdateAnchors();
	}
}
