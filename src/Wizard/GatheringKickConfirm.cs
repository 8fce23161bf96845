/*
 * Builds the kick confirmation dialog. Create instantiates the prefab and puts it into a new close
 * dialog with a red decision button. That button passes the "eternal" toggle's value to the
 * caller's callback. Each change of the toggle plays a check-on or check-off sound, except the
 * first change notification.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard
{
    public class GatheringKickConfirm : MonoBehaviour
    {
        [SerializeField]
        private UIToggle _toggleEternal = null;
        [SerializeField]
        private UserPlateBase _userPlate = null;

        private Action<bool> OnKickDecide;
        /// <summary>
        /// Stays true until the first onChange call; the sound for that call is suppressed.
        /// </summary>
        private bool _toggleClickFirst = true;

        public static void Create(GameObject prefab, GatheringUserInfo userInfo, Action<bool> onKickDecide)
        {
            GatheringKickConfirm instance = Instantiate(prefab).GetComponent<GatheringKickConfirm>();
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            instance.Initialize(dialog, userInfo, onKickDecide);
        }

        private void Initialize(DialogBase dialog, GatheringUserInfo userInfo, Action<bool> onKickDecide)
        {
            OnKickDecide = onKickDecide;
            SystemText systemText = Data.SystemText;
            string title = systemText.Get("Gathering_Member_0012");
            string decide = systemText.Get("Gathering_Member_0005");
            dialog.SetTitleLabel(title);
            dialog.SetButtonText(decide, null, null);
            dialog.SetObj(gameObject);

            dialog.SetSize(DialogBase.Size.S);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
            _userPlate.InitializeSimplePlate(userInfo);

            // The toggle is read when the button is pressed, so the callback receives its final
            // state.
            dialog.onPushButton1 = () => OnKickDecide?.Invoke(_toggleEternal.value);

            _toggleEternal.onChange.Add(new EventDelegate(() =>
            {
                OnClickToggle();
            }));
        }

        private void OnClickToggle()
        {
            if (!_toggleClickFirst) 
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe( _toggleEternal.value ? Se.TYPE.ARENA_NAMECHANGE_CHECK_ON : Se.TYPE.ARENA_NAMECHANGE_CHECK_OFF);
            }
            _toggleClickFirst = false;
        }
    }
}
