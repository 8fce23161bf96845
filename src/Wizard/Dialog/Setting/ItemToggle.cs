using UnityEngine;

namespace Wizard.Dialog.Setting
{
	/// <summary>
	/// On/off settings row: a title, a check toggle and an optional state text ("on"/"off" words).
	/// Change callbacks run when the toggle's value changes, except while SetValue is told not to
	/// notify.
	/// </summary>
	public class ItemToggle : Item
	{
		private const string SPRITE_ON_NAME = "btn_check_on";
		private const string SPRITE_OFF_NAME = "btn_check_off";

		#region Variable
		[SerializeField]
		private UILabel _titleLabel;
		[SerializeField]
		private UIToggle _toggle;
		[SerializeField]
		private UIButton _button;
		[SerializeField]
		private UISprite _checkSprite;
		[SerializeField]
		private UILabel _stateLabel;
		[SerializeField]
		private GameObject _separatorLineObj;

		private string _spriteOnName = SPRITE_ON_NAME;
		private string _spriteOffName = SPRITE_OFF_NAME;
		private string _stateTextOn = string.Empty;
		private string _stateTextOff = string.Empty;
		private bool _isSilent;
		private readonly System.Collections.Generic.List<EventDelegate.Callback> _callbacks = new System.Collections.Generic.List<EventDelegate.Callback>();
		#endregion

		#region Life cycle
		private void Awake()
		{
			if (_separatorLineObj != null)
			{
				_separatorLineObj.SetActive(false);
			}
			if (_stateLabel != null)
			{
				_stateLabel.gameObject.SetActive(false);
			}
			EventDelegate.Add(_toggle.onChange, OnToggleChange);
		}
		#endregion

		#region Public
		public bool GetValue()
		{
			return _toggle.value;
		}

		/// <summary>
		/// Sets the value; with isSilent the change callbacks don't run (as when a screen shows the
		/// stored setting).
		/// </summary>
		public void SetValue(bool value, bool isSilent = false)
		{
			_isSilent = isSilent;
			_toggle.value = value;
			_isSilent = false;
			UpdateLooks();
		}

		public void SetTitleLabel(string title)
		{
			_titleLabel.text = title;
		}

		public void SetTitleTextLocalPos(Vector3 localPos)
		{
			_titleLabel.transform.localPosition = localPos;
		}

		public void SetToggleLocalPos(Vector3 localPos)
		{
			_toggle.transform.localPosition = localPos;
		}

		public void SetSpriteONName(string spriteName)
		{
			_spriteOnName = spriteName;
			UpdateLooks();
		}

		public void SetSpriteOFFName(string spriteName)
		{
			_spriteOffName = spriteName;
			UpdateLooks();
		}

		/// <summary>The words the state text shows for on and off.</summary>
		public void SetStateText(string onText, string offText)
		{
			_stateTextOn = onText;
			_stateTextOff = offText;
			UpdateLooks();
		}

		public void SetStateTextLocalPos(Vector3 localPos)
		{
			if (_stateLabel != null)
			{
				_stateLabel.transform.localPosition = localPos;
			}
		}

		public void SetActive_StateText(bool isActive)
		{
			if (_stateLabel != null)
			{
				_stateLabel.gameObject.SetActive(isActive);
			}
		}

		/// <summary>Whether the row can be tapped.</summary>
		public void SetButtonEnable(bool isEnable)
		{
			SetToggleEnable(isEnable);
			if (_button != null)
			{
				_button.isEnabled = isEnable;
			}
		}

		public void SetToggleEnable(bool isEnable)
		{
			Collider collider = _toggle.GetComponent<Collider>();
			if (collider != null)
			{
				collider.enabled = isEnable;
			}
			_toggle.enabled = isEnable;
		}

		/// <summary>Greys the toggle out when it does not apply.</summary>
		public void SetToggleLooks(bool isNormal)
		{
			if (_checkSprite != null)
			{
				_checkSprite.color = isNormal ? Color.white : Color.gray;
			}
		}

		public void SetLabelLooks(bool isNormal)
		{
			_titleLabel.color = isNormal ? Color.white : Color.gray;
		}

		public void SetScrollView(UIScrollView view)
		{
			_toggle.gameObject.AddMissingComponent<UIDragScrollView>().scrollView = view;
		}
		#endregion

		#region Item members
		public override void AddChangeCallback(EventDelegate.Callback callback)
		{
			_callbacks.Add(callback);
		}

		//! The same with an NGUI delegate, run when the value changes.
		public void AddChangeCallback(EventDelegate onChange)
		{
			if (onChange != null)
			{
				_callbacks.Add(() => onChange.Execute());
			}
		}

		public override void SetActive_SeparatorLine(bool isActive)
		{
			if (_separatorLineObj != null)
			{
				_separatorLineObj.SetActive(isActive);
			}
		}
		#endregion

		private void OnToggleChange()
		{
			UpdateLooks();
			if (_isSilent)
			{
				return;
			}
			foreach (EventDelegate.Callback callback in _callbacks.ToArray())
			{
				callback();
			}
		}

		private void UpdateLooks()
		{
			bool isOn = _toggle.value;
			if (_checkSprite != null)
			{
				_checkSprite.spriteName = isOn ? _spriteOnName : _spriteOffName;
			}
			if (_stateLabel != null)
			{
				_stateLabel.text = isOn ? _stateTextOn : _stateTextOff;
			}
		}
	}
}
