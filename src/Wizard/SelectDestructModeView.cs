/*
 * Holds the callbacks for the two destruct-mode buttons and forwards each button press to the
 * matching callback.
 */
namespace Wizard
{
    using System;
    using Cute;

    public class SelectDestructModeView : UIBase
    {
        [UnityEngine.SerializeField]
        private UIButton _btnAutoDestructMode = null;

        private Action _onClickCardSelectModeBtn = null;
        private Action _onClickAutoDestructModeBtn = null;

        public void Init(bool isAutoDestructBtn, Action callbackOnBtnCardSelect, Action callbackOnBtnAutoDestruct)
        {
            // The auto button is greyed when it is not allowed, and in that case its callback is
            // not stored, so a press forwards to whatever callback the field already held.
            UIManager.SetObjectToGrey(_btnAutoDestructMode.gameObject, !isAutoDestructBtn);
            this._onClickCardSelectModeBtn = callbackOnBtnCardSelect;
            if (isAutoDestructBtn)
            {
                this._onClickAutoDestructModeBtn = callbackOnBtnAutoDestruct;
            }
        }

        public void OnBtnClickCardSelectMode()
        {
            _onClickCardSelectModeBtn.Call();
        }

        public void OnBtnClickAutoDestructMode()
        {
            _onClickAutoDestructModeBtn.Call();
        }
    }
}
