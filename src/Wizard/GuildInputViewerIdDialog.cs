/*
 * Input content for a viewer ID dialog. The first button starts greyed and is ungreyed only while
 * the text passes UIUtil.IsValidViewerId, re-checked on every change.
 */
using System;
using UnityEngine;

namespace Wizard
{
    public class GuildInputViewerIdDialog : MonoBehaviour
    {
        [SerializeField]
        private UIInput _inputId = null;

        public int InputValue
        {
            get
            {
                // int.Parse throws on text that is not a number, such as the empty value InitInput
                // sets.
                return int.Parse(_inputId.value);
            }
        }

        public void InitInput(Action onChangeInputLength)
        {
            _inputId.value = string.Empty;

            _inputId.onChange.Clear();
            _inputId.onChange.Add(new EventDelegate(() =>
            {
                onChangeInputLength();
            }));
        }

        public void InitializeDialog(DialogBase dialog)
        {
            UIManager.SetObjectToGrey(dialog.button1.gameObject, true);

            InitInput(() =>
            {
                if (UIUtil.IsValidViewerId(_inputId.value))
                {
                    UIManager.SetObjectToGrey(dialog.button1.gameObject, false);
                }
                else
                {
                    UIManager.SetObjectToGrey(dialog.button1.gameObject, true);
                }
            });
        }
    }
}
