using UnityEngine;

namespace Wizard.Dialog.Setting
{
	/// <summary>
	/// On/off row of the settings: a title, a toggle with its state text (on or off) and a
	/// separator line. SetValue with isInstant sets the state without the change sound.
	/// </summary>
	public class ItemToggle : Item
	{
		#region Variable
		[SerializeField]
		private UILabel _titleLabel;
		[SerializeField]
		private UIToggle _toggle;
		[SerializeField]
		private UIButton _button;
		[SerializeField]
		private UILabel _stateLabel;
		[SerializeField]
		private UISprite _onSprite;
		[SerializeField]
		private UISprite _offSprite;
		[SerializeField]
		private GameObject _separatorLineObj;

		private string _onText = "ON";
		private string _offText = "OFF";
		// UIToggleの値変更時でもSEを鳴らさないようにするフラグ
		private bool _isPlaySe = true;
		#endregion

		#region Life cycle
		private void Awake()
		{
			_titleLabel.text = string.Empty;
			_separatorLineObj.SetActive(false);

			// Registered first, so the state text and the sound follow every change before the
			// callbacks added later run.
			AddChangeCallback(() =>
			{
				UpdateStateText();
				if (_isPlaySe)
				{
					GameMgr.GetIns().GetSoundMgr().PlayToggleSe(_toggle.value);
				}
			});
			UpdateStateText();
		}
		#endregion

		#region Public
		public void SetTitleLabel(string title)
		{
			_titleLabel.text = title;
		}

		public void SetValue(bool value, bool isInstant = false)
		{
			_isPlaySe = !isInstant;
			_toggle.Set(value, !isInstant);
			_isPlaySe = true;
			UpdateStateText();
		}

		public bool GetValue()
		{
			return _toggle.value;
		}

		public void SetStateText(string onText, string offText)
		{
			_onText = onText;
			_offText = offText;
			UpdateStateText();
		}

		public void SetStateTextLocalPos(Vector3 localPos)
		{
			_stateLabel.transform.localPosition = localPos;
		}

		public void SetTitleTextLocalPos(Vector3 localPos)
		{
			_titleLabel.transform.localPosition = localPos;
		}

		public void SetToggleLocalPos(Vector3 localPos)
		{
			_toggle.transform.localPosition = localPos;
		}

		public void SetButtonEnable(bool isEnable)
		{
			_button.isEnabled = isEnable;
			_toggle.enabled = isEnable;
		}

		public void SetToggleEnable(bool isEnable)
		{
			_toggle.enabled = isEnable;
			_button.isEnabled = isEnable;
		}

		//! トグルの見た目 (greyed when off).
		public void SetToggleLooks(bool isOn)
		{
			UIManager.SetObjectToGrey(_toggle.gameObject, !isOn);
		}

		public void SetLabelLooks(bool isOn)
		{
			_titleLabel.alpha = isOn ? 1f : 0.5f;
			_stateLabel.alpha = isOn ? 1f : 0.5f;
		}

		public void SetSpriteONName(string spriteName)
		{
			_onSprite.spriteName = spriteName;
		}

		public void SetSpriteOFFName(string spriteName)
		{
			_offSprite.spriteName = spriteName;
		}

		public void SetActive_StateText(bool isActive)
		{
			_stateLabel.gameObject.SetActive(isActive);
		}

		public void SetScrollView(UIScrollView view)
		{
			_toggle.gameObject.AddMissingComponent<UIDragScrollView>().scrollView = view;
		}
		#endregion

		#region Item members
		public override void AddChangeCallback(EventDelegate.Callback callback)
		{
			EventDelegate.Add(_toggle.onChange, callback);
		}

		public override void SetActive_SeparatorLine(bool isActive)
		{
			_separatorLineObj.SetActive(isActive);
		}
		#endregion

		private void UpdateStateText()
		{
			_stateLabel.text = _toggle.value ? _onText : _offText;
		}
	}
}
