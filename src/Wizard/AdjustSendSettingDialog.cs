/*
 * Shows an OK dialog holding one toggle for the arrow adjust-send user setting. Create returns the
 * component so the caller can set OnChange. Start loads the stored value and reports each later
 * toggle change through OnChange, with a sound.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    public class AdjustSendSettingDialog : MonoBehaviour
    {
        [SerializeField]
        private UIToggle _toggle;

        public System.Action<bool> OnChange = null;

        public static AdjustSendSettingDialog Create(GameObject prefab)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            SystemText systemText = Data.SystemText;
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.SetTitleLabel(systemText.Get("MyPage_0072"));
            dialog.SetText(systemText.Get("MyPage_0073"));
            dialog.SetSize(DialogBase.Size.M);
            AdjustSendSettingDialog adjustDialog = GameObject.Instantiate(prefab).GetComponent<AdjustSendSettingDialog>();
            dialog.SetObj(adjustDialog.gameObject);
            return adjustDialog;
        }

        private void Start()
        {
            _toggle.value = Data.Load.data._userConfig.ArrowAdjustSend;
            _toggle.onChange.Add(
                new EventDelegate(() =>
                {
                    OnChangeToggle();
                })
                );
        }

        /// <summary>
        /// Suppresses the sound and OnChange for the first onChange callback the toggle delivers;
        /// every later callback passes through.
        /// </summary>
        private bool _firstToggleCall = true;

        private void OnChangeToggle()
        {
            if (!_firstToggleCall)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(_toggle.value ? Se.TYPE.SYS_TOGGLE_ON : Se.TYPE.SYS_TOGGLE_OFF);
                // Only passes the new state on; nothing here writes it back to _userConfig.
                OnChange.Call(_toggle.value);
            }
            _firstToggleCall = false;
        }
    }
}
