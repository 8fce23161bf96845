/*
 * Shows a medium dialog with one downloaded image and up to three transition buttons described by
 * MyPageHomeDialogData. Create builds a hidden DialogBase, instantiates the prefab, hands it the
 * dialog and the data, and shows a loading indicator. Start then loads the image, puts this object
 * into the dialog, shows it, wires the buttons and closes the indicator. Closing the dialog clears
 * the data and calls onFinish; OnDestroy releases the loaded image.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Wizard
{
    public partial class MyPageHomeDialog : MonoBehaviour
    {
        private DialogBase _dialog;
        private MyPageHomeDialogData _homeDialogData;

        [SerializeField]
        private UITexture _image;

        private List<string> _loadPath = new List<string>();

        /// <summary>
        /// The instantiated prefab must carry a MyPageHomeDialog. Its fields are filled here,
        /// before Unity calls Start, and the dialog stays inactive until loading finishes.
        /// </summary>
        public static void Create(GameObject prefab, MyPageHomeDialogData data, Action onFinish)
        {
            DialogBase UIDialog;
            UIDialog = UIManager.GetInstance().CreateDialogClose(false);
            GameObject dialogObject = Instantiate(prefab) as GameObject;

            UIDialog.SetSize(DialogBase.Size.M);
            UIDialog.SetTitleLabel(data.DialogTitle);
            UIDialog.gameObject.SetActive(false);
            // The data is cleared before onFinish runs.
            UIDialog.OnClose = () => {
                data.Clear();

                Cute.EventExtension.Call(onFinish);
            };

            MyPageHomeDialog dialog = dialogObject.GetComponent<MyPageHomeDialog>();
            dialog._dialog = UIDialog;
            dialog._homeDialogData = data;
            UIManager.GetInstance().createInSceneCenterLoading(false, false);
        }

        void Start()
        {
            this.StartCoroutine(this.LoadResource(
                () =>
                {
                    this._dialog.SetObj(this.gameObject);
                    this._dialog.gameObject.SetActive(true);
                    InitializeButtonAction();
                    UIManager.GetInstance().closeInSceneCenterLoading(true);
                }
            ));
        }

        private void InitializeButtonAction()
        {
            List<MyPageHomeDialogData.TransitionData> transitionDataList = _homeDialogData.TransitionList;

            // A list longer than three matches no case, so the dialog's layout is left unchanged.
            switch (transitionDataList.Count)
            {
                case 0:
                    this._dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
                    break;
                case 1:
                    this._dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueButton);
                    this._dialog.SetButtonText(transitionDataList[0].ButtonText, null, null);
                    break;
                case 2:
                    this._dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueButton_BlueButton);
                    this._dialog.SetButtonText(transitionDataList[0].ButtonText, transitionDataList[1].ButtonText, null);
                    break;
                case 3:
                    this._dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueButton_BlueButton_BlueButton);
                    this._dialog.SetButtonText(transitionDataList[0].ButtonText, transitionDataList[1].ButtonText, transitionDataList[2].ButtonText);
                    break;
            }

            // Each button invokes the transition at its own index, so button count and handlers
            // follow the list length.
            if (_homeDialogData.TransitionList.Count >= 1)
            {
                this._dialog.onPushButton1 =() => OnClickButton(_homeDialogData.TransitionList[0]);
            }
            if (_homeDialogData.TransitionList.Count >= 2)
            {
                this._dialog.onPushButton2 = () => OnClickButton(_homeDialogData.TransitionList[1]);
            }
            if (_homeDialogData.TransitionList.Count >= 3)
            {
                this._dialog.onPushButton3 = () => OnClickButton(_homeDialogData.TransitionList[2]);
            }
        }

        private void OnDestroy()
        {
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(_loadPath);
            _loadPath.Clear();
        }

        private string GetImageFilePath(bool isFetch)
        {
            return Cute.Toolbox.ResourcesManager.GetAssetTypePath(_homeDialogData.FilePath, Cute.ResourcesManager.AssetLoadPathType.UiDownLoad, isFetch);
        }

        /// <summary>
        /// The load runs as a coroutine on UIManager. The image path comes from the data's
        /// FilePath, and _loadPath keeps it so OnDestroy can release it.
        /// </summary>
        private IEnumerator LoadResource(Action onFinish)
        {
            _loadPath.Add(GetImageFilePath(false));

            yield return UIManager.GetInstance().StartCoroutine(
                Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadPath)
            );

            _image.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(GetImageFilePath(true));

            Cute.EventExtension.Call(onFinish);
        }

        /// <summary>
        /// Plays the decide sound, then changes scene using the entry's target and status.
        /// </summary>
        private void OnClickButton(MyPageHomeDialogData.TransitionData transitionData)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            MyPageBannerBase.SceneChangeBySetting(transitionData.TransitionTarget, transitionData.Status);
        }
    }
}
