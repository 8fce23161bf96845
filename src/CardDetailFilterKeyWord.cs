/*
 * Wraps one toggle and label as a filterable keyword whose checked state the dialog reads through
 * IsEnableKeyWord.
 */
using System;
using UnityEngine;
using Cute;

public class CardDetailFilterKeyWord : MonoBehaviour
{
	[SerializeField]
	private UIToggle		_toggle;
	
	[SerializeField]
	private UILabel			_label;
	
	public bool IsEnableKeyWord
	{
		get
		{
			return _toggle.value;
		}
	}
	
	public string KeyWord
	{
		get;
		private set;
	}

	public Action OnValueChange
	{
		get;
		set;
	}
	
	/// <summary>
	/// Holds the last state a sound was played for. Reset and SetChecked update it first, so their
	/// changes stay silent while OnValueChange still fires.
	/// </summary>
	private bool _checkedCache = false;

	private void Start()
	{

	}
	
	public void Reset()
	{
		_checkedCache = false;
		_toggle.value = false;
	}

	public void SetChecked()
	{
		_checkedCache = true;
		_toggle.value = true;
	}

	public void Initialize(string keyword)
	{
		EventDelegate.Add(_toggle.onChange, () => 
		{
			if(_toggle.value != _checkedCache)
			{
				_checkedCache = _toggle.value;
				GameMgr.GetIns().GetSoundMgr().PlaySe(_toggle.value ? Se.TYPE.SYS_SKILL_POP : Se.TYPE.SYS_SKILL_CLOSE);
			}

			// Called on every toggle change, even when no sound played.
			Cute.EventExtension.Call(OnValueChange);
		});
		
		_label.text = keyword;
		
		KeyWord = keyword;
	}
}
