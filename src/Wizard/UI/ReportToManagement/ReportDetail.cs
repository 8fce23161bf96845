/*
 * The free-text report field with a live character count. Awake replaces the input's onChange list
 * with the counter update and its onSelect list with an empty handler. AddChangeCallback and
 * AddSelectCallback then add to those lists, so Awake must run before them, and each added wrapper
 * passes the current text or calls the action.
 */
using UnityEngine;
using System;

namespace Wizard.UI.ReportToManagement
{
	/// <summary>
	/// 「通報内容 *※500文字以内」の部品
	/// </summary>
	public class ReportDetail : MonoBehaviour
	{
		public delegate void StringDelegate(string inputText);

		[SerializeField] UIInputWizard _input;
		[SerializeField] UILabel _nowInputLengthLabel;
		[SerializeField] UILabel _maxInputLengthLabel;
		public const int MAX_INPUT_LENGTH = 500;

		void Awake()
		{
			SetNowInputLengthText(0);
			// 入力した文字数をカウントする
			EventDelegate.Set(_input.onChange, () =>
			{
				SetNowInputLengthText(_input.value.Length);
			});
			EventDelegate.Set(_input.onSelect, () =>
			{

			});
		}

		public void AddChangeCallback(StringDelegate onChange)
		{
			EventDelegate.Add(_input.onChange, () =>
			{
				onChange(_input.value);
			});
		}

		public void AddSelectCallback(Action onSelect)
		{
			EventDelegate.Add(_input.onSelect, () =>
			{
				onSelect();
			});
		}

		void SetNowInputLengthText(int length)
		{
			_nowInputLengthLabel.text = length.ToString();
			// The count turns red when the text is empty or too long. For example, 0 is red, 500
			// is normal and 501 is red.
			bool isRed = length <= 0 || MAX_INPUT_LENGTH < length;
			_nowInputLengthLabel.color = isRed ? LabelDefine.TEXT_COLOR_RED : LabelDefine.TEXT_COLOR_NORMAL;
		}
	}
}
