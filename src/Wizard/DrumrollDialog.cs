/*
 * Shows a drumroll picker inside a standard dialog. The first Create instantiates the drumroll
 * prefab and hands it to the second. The second builds a close-button dialog of size M with an OK
 * button and an optional title, embeds the drumroll, starts building its scroll, and makes OK
 * report the selected index.
 */
using System.Collections.Generic;
using UnityEngine;
using Cute;

namespace Wizard
{
    public class DrumrollDialog : UIBase
    {
        [SerializeField]
        UtilityDrumrollScroll _drumroll = null;

        public int CurrentIndex { get { return _drumroll.CurrentIndex; } }


        public static DialogBase Create(List<string> textList, int defaultIndex, System.Action<int> selectCallback, System.Action createCallback = null, System.Action<int> decideCallBack = null, string dialogTitle = "")
        {
            return Create(Instantiate(UIManager.GetInstance().DrumrollDialogPrefab), textList, defaultIndex, selectCallback, createCallback, decideCallBack, dialogTitle);
        }
        public static DialogBase Create(DrumrollDialog drumroll, List<string> textList, int defaultIndex, System.Action<int> selectCallback, System.Action createCallback = null, System.Action<int> decideCallBack = null, string dialogTitle = "")
        {
            var dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetSize(DialogBase.Size.M);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            // With the default empty title, the dialog's title is left as it is.
            if (dialogTitle.IsNotNullOrEmpty())
                dialog.SetTitleLabel(dialogTitle);

            dialog.SetObj(drumroll.gameObject);

            // ドラムロールスクロール生成
            drumroll.CreateDrumroll(textList, defaultIndex, selectCallback, createCallback);

            // The index is read when OK is pressed, not when the dialog is made.
            dialog.onPushButton1 = () => decideCallBack.Call(drumroll.CurrentIndex);

            return dialog;
        }


        void CreateDrumroll(List<string> textList, int defaultIndex, System.Action<int> selectCallback, System.Action createCallback = null)
        {
            // The scroll is built as a coroutine on this component, so the list may not be filled
            // yet when Create returns.
            StartCoroutine(_drumroll.CreateDrumrollScroll_Coroutine(textList, defaultIndex, selectCallback, createCallback));
        }
    }
}
