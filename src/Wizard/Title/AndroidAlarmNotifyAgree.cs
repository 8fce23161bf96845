/*
 * Title-sequence step that asks the user to allow exact alarms on Android. Start finishes at once
 * if alarms are already allowed or notifications are not authorized. It also finishes at once if
 * the reminder flag is off and the saved setting has not gone from on to off. Otherwise it shows a
 * two-button dialog. OK opens the system alarm settings, and a focus listener closes the dialog
 * and finishes once the app regains focus with alarms allowed. Declining or the close button
 * disables the reminder; other closes cancel the step. Most exits store the current permission,
 * which later Starts compare against.
 */
using System.Collections;
using UnityEngine;

namespace Wizard.Title
{
    public class AndroidAlarmNotifyAgree:ITitleProc
    {
        public bool IsFinished { get; private set; }
        public bool IsCanceled { get; private set; }
        /// <summary>
        /// True from just before the settings screen opens until the dialog starts closing; the
        /// focus handler acts only while it is set, so unrelated focus returns are ignored.
        /// </summary>
        private bool _isOpenAgree;
        private MonoBehaviour _behaviour;
        private DialogBase _dialog;
        public AndroidAlarmNotifyAgree(MonoBehaviour monoBehaviour)
        {
            _behaviour = monoBehaviour;
        }

        private OmotePlugin GetOmotePlugin()
        {
            // The plugin is looked up by GameObject name on every call; with no such object the
            // helpers below get null.
            var omotePluginObject = GameObject.Find("OmotePlugin");
            if (omotePluginObject != null)
            {
                return omotePluginObject.GetComponent<OmotePlugin>();
            }
            return null;
        }

        private bool GetScheduleAlarmEnable()
        {
            var omotePlugin = GetOmotePlugin();
            if (omotePlugin != null)
            {
                return omotePlugin.CanScheduleExactAlarms();
            }
            // Without the plugin the permission counts as granted, which makes Start finish at
            // once.
            return true;
        }

        private bool IsEnablePush()
        {
            var omotePlugin = GetOmotePlugin();
            if (omotePlugin != null)
            {
                return omotePlugin.isNotificationAuthorized();
            }
            return true;
        }

        private void OnChangeApplicationFocus(bool hasFocus)
        {
            if (hasFocus && _isOpenAgree && GetScheduleAlarmEnable())
            {
                // IsFinished is set before Close so that the close-without-select handler, if it
                // runs, does not record a decline or cancel.
                IsFinished = true;
                SaveScheduleAlarmSetting();
                _dialog.Close();
            }
        }

        private void SaveScheduleAlarmSetting()
        {
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ANDROID_ALARM_RIMINDER_SETTING, GetScheduleAlarmEnable());
        }

        private bool IsChangeSettingOnToOff()
        {
            var prefEnable = PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ANDROID_ALARM_RIMINDER_SETTING);
            var curEnable = GetScheduleAlarmEnable();
            // True only for a saved "allowed" and a current "not allowed"; a saved false gives
            // false whatever the current state.
            return prefEnable && !curEnable;
        }

        /// <summary>
        /// 開始処理. 初回起動時のタイトルシーケンスから呼び出される.
        /// </summary>
        public void Start()
        {
            if (GetScheduleAlarmEnable())
            {
                SaveScheduleAlarmSetting();
                IsFinished = true;
                return;
            }
            // 通知権限が得られていなければ通知不可能なのでこの先くくのは意味がないので次へ.
            if (!IsEnablePush())
            {
                SaveScheduleAlarmSetting();
                IsFinished = true;
                return;
            }
            // 一度でもエリアタップして有効化するまでは、以降登場しない.
            if (!PlayerPrefsWrapper.GetBool(PlayerPrefsWrapper.ANDROID_ALARM_REMINDER_ENABLE)
                && !IsChangeSettingOnToOff())
            {
                // This exit leaves the stored setting untouched, unlike the two exits above.
                IsFinished = true;
                return;
            }
            GetOmotePlugin();
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
            _dialog = dialog;
            // The notifier on the host object is reused or added; assigning the handler replaces
            // any earlier one instead of adding to it.
            var appNotify = _behaviour.GetComponent<ApplicationFocusEventNotify>();
            if (appNotify == null)
            {
                appNotify = _behaviour.gameObject.AddComponent<ApplicationFocusEventNotify>();
            }
            appNotify.OnChangeApplicationFocus = OnChangeApplicationFocus;
            dialog.SetTitleLabel(Data.SystemText.Get("Title_0061"));
            dialog.SetText(Data.SystemText.Get("Title_0062"));
            dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
            dialog.SetButtonText(Data.SystemText.Get("Title_0063"), Data.SystemText.Get("Title_0064"));
            dialog.SetSize(DialogBase.Size.M);
            dialog.OnCloseStart = () =>
            {
                this._isOpenAgree = false;
            };
            dialog.onPushButton1 = () =>
            {
                OnSelectOk(dialog);
            };
            dialog.onPushButton2 = () =>
            {
                OnSelectNo();
            };
            // Button 1 leaves the dialog open while the user is in the settings screen, so the
            // focus handler is what closes it.
            dialog.isNotCloseWindowButton1 = true;
            dialog.onCloseWithoutSelect = () =>
            {
                if (!IsFinished)
                {
                    // The close button is treated as declining; any other close without a
                    // selection marks the step canceled.
                    if (dialog.IsCloseByCloseButton)
                    {
                        OnSelectNo();
                        return;
                    }
                    OnCancel();
                }
            };
        }

        /// <summary>
        /// キャンセル処理.
        /// </summary>
        private void OnCancel()
        {
            IsCanceled = true;
        }

        /// <summary>
        /// アラーム設定を開くを選択.
        /// </summary>
        private void OnSelectOk(DialogBase dialog)
        {
            // The coroutine runs on the UIManager rather than on the host behaviour.
            UIManager.GetInstance().StartCoroutine(StartAlarmSetting(dialog));
        }

        public void SetDialogButtonEnable(DialogBase dialog, bool enable)
        {
            dialog.IsButton1Enabled = enable;
            dialog.IsButton2Enabled = enable;
            dialog.IsCloseButtonEnabled = enable;
            dialog.IsEmptyColliderEnabled = enable;
        }

        private IEnumerator StartAlarmSetting(DialogBase dialog)
        {
            // Buttons, close and back key are blocked for 0.3 seconds while the settings screen
            // opens. The back key is then set back to the value saved here.
            SetDialogButtonEnable(dialog, false);
            bool isBackKeyEnable = GameMgr.GetIns().GetInputMgr().isBackKeyEnable;
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;
            yield return new WaitForSeconds(0.3f);
            var omotePluginObject = GameObject.Find("OmotePlugin");
            if (omotePluginObject != null)
            {
                var OmotePlugin = omotePluginObject.GetComponent<OmotePlugin>();
                if (OmotePlugin != null)
                {
                    // Set before the settings open so the focus handler can act when the user
                    // comes back.
                    _isOpenAgree = true;
                    OmotePlugin.OpenExactAlarmSettings();
                }
            }
            SetDialogButtonEnable(dialog, true);
            GameMgr.GetIns().GetInputMgr().isBackKeyEnable = isBackKeyEnable;
        }

        /// <summary>
        /// アラーム設定しないを選択.
        /// </summary>
        private void OnSelectNo()
        {
            IsFinished = true;
            // Clearing the flag and saving the current (not allowed) state makes later Starts take
            // the early exit until the saved setting goes from on to off.
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.ANDROID_ALARM_REMINDER_ENABLE, false);
            SaveScheduleAlarmSetting();
        }
    }
}
