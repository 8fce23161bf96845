/*
 * Shows the information tab for a gathering the player has joined. Show hides the content and
 * requests the player's own gathering info. OnReceiveInfo then fills either the normal or the
 * tournament rule view, the board text and the owner-only buttons, and reveals the content. The
 * response is kept in _infoTask, which all three button handlers read, so those buttons rely on a
 * response having arrived first. Editing the board sends new text and then reloads the parent's
 * category. The copy button puts the gathering id on the clipboard, and the settings button opens
 * the settings dialog.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard
{
    using static Cute.Toolbox;
    public class GatheringJoiningInfo : MonoBehaviour
    {
        [SerializeField]
        private GatheringRuleView _ruleView = null;
        [SerializeField]
        private GatheringRuleView _eliminationRuleView = null;
        [SerializeField]
        private GameObject _root = null;
        [SerializeField]
        private UILabel _boardText = null;
        [SerializeField]
        private UIButton _editBoardButton = null;
        [SerializeField]
        private GameObject _editBoardInputDialogPrefab = null;
        [SerializeField]
        private UIButton _idCopyButton = null;
        [SerializeField]
        private UIButton _settingButton = null;
        [SerializeField]
        private GameObject _gatheringSettingDialogPrefab = null;

        /// <summary>
        /// Last self-info response. It stays null until OnReceiveInfo runs, and every click handler
        /// reads it.
        /// </summary>
        private GatheringGetSelfInfoTask _infoTask;
        /// <summary>
        /// Owning screen, set by Show. It is used to check for a status change and to reload the
        /// current category.
        /// </summary>
        private GatheringJoining _parent;

        /// <summary>
        /// Wires each button once. Each listener only forwards to its handler, which reads the
        /// state current at click time.
        /// </summary>
        private void Start()
        {
            _editBoardButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickEditBoardButton();
            }));
            _idCopyButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickIdCopyButton();
            }));
            _settingButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickSettingButton();
            }));
        }

        public void Show(GatheringJoining parent)
        {
            _parent = parent;
            // The content stays hidden until the response arrives, so values from an earlier Show
            // are not seen in the meantime.
            _root.SetActive(false);

            GatheringGetSelfInfoTask task = new GatheringGetSelfInfoTask(true);
            // The request runs on the UIManager instance rather than on this component, so it does
            // not depend on this component staying active.
            UIManager
                .GetInstance()
                .StartCoroutine(
                    NetworkManager.Connect(
                        task,
                        code => OnReceiveInfo(task),
                        suppressRetry: true
                    )
                );
        }

        private void OnReceiveInfo(GatheringGetSelfInfoTask task)
        {
            // Lets the parent react if the gathering's status has changed. The view below is
            // filled whatever this check decides.
            _parent.CheckChangeStatus(task.Info);

            _infoTask = task;
            // Exactly one rule view is visible: the elimination view for tournaments and the
            // normal view otherwise. Only the visible view receives the info.
            var isTounament = _infoTask.Info.Rule.IsTournament;
            _ruleView.gameObject.SetActive(!isTounament);
            _eliminationRuleView.gameObject.SetActive(isTounament);
            
            if (isTounament)
            {
                _eliminationRuleView.SetGatheringInfo(task.Info);
            }
            else
            {
                _ruleView.SetGatheringInfo(task.Info);
            }

            _root.SetActive(true);
            _boardText.text = task.Info.Description;

            // Only the owner sees the edit-board and settings buttons. The copy button is left as
            // it is.
            var showButton = task.Info.Role == GatheringRule.eRole.OWNER;
            _editBoardButton.gameObject.SetActive(showButton);
            _settingButton.gameObject.SetActive(showButton);
        }

        private void OnClickEditBoardButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            // The input prefab is instantiated and then placed inside a generic close dialog
            // through SetObj.
            GuildInputDescriptionDialog input =
                UnityEngine.Object
                    .Instantiate(_editBoardInputDialogPrefab)
                    .GetComponent<GuildInputDescriptionDialog>();

            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();

            dialog.SetSize(DialogBase.Size.S);
            dialog.SetTitleLabel(Data.SystemText.Get("Guild_Profile_0007"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
            dialog.SetObj(input.gameObject);

            // Prefills the input with the description from the last response.
            input.InputValue = _infoTask.Info.Description;

            // The entered text is sent only when the decision button is pressed.
            dialog.onPushButton1 = () => UpdateBoardText(input.InputValue);
        }

        private void UpdateBoardText(string text)
        {
            var task = new GatheringUpdateDescriptionTask();
            task.SetParameter(text);
            // This request runs on this component. When it completes, a confirmation dialog
            // appears. Pressing its button and closing it without a choice both reload the
            // parent's current category, so the board is shown again from a fresh request.
            StartCoroutine(
                NetworkManager.Connect(
                    task,
                    errorCode =>
                    {
                        var dialog = UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Guild_Profile_0010"));

                        dialog.onPushButton1 = () => { _parent.ReOpenCurrentCategory(); };
                        dialog.onCloseWithoutSelect = () => { _parent.ReOpenCurrentCategory(); };
                    },
                    suppressRetry: true
                )
            );
        }

        private void OnClickIdCopyButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // Copies the id from the last response, then shows a confirmation dialog.
            NativePluginWrapper.SetStringToClipboard(_infoTask.Info.Id);
            UIManager.GetInstance().CreateConfirmationDialog(Data.SystemText.Get("Gathering_Information_0011"));
        }

        private void OnClickSettingButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // The settings dialog is built from the last received info.
            GatheringSettingDialog.Create(_gatheringSettingDialogPrefab, _infoTask.Info);
        }
    }
}
