using System.Collections.Generic;
using UnityEngine;

namespace Wizard.RoomMatch
{
    /// <summary>
    /// The dialogs of a room. While a dialog may not be shown (PermissionDialogCreate off, e.g.
    /// while the room is being left or set up again) the room's new dialogs are made hidden and
    /// kept; DispDialog shows them once it is allowed again. Every dialog the room made or was
    /// handed (SetAutoCloseDialog) closes with the room (CloseDialog).
    /// </summary>
    public class RoomDialog
    {
        private readonly List<DialogBase> _waitingDialogs = new List<DialogBase>();
        private readonly List<DialogBase> _roomDialogs = new List<DialogBase>();

        //! Whether the room may show a dialog now.
        public bool PermissionDialogCreate { get; set; } = true;

        public DialogBase CreateDialog(string title, string msg, GameObject setObject = null)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose();
            dialog.SetTitleLabel(title);
            dialog.SetText(msg, true);
            if (setObject != null)
            {
                dialog.SetObj(setObject);
            }
            SetAutoCloseDialog(dialog);
            if (!PermissionDialogCreate)
            {
                dialog.SetDisp(false);
                _waitingDialogs.Add(dialog);
            }
            return dialog;
        }

        //! Shows the dialogs that waited, when dialogs are allowed.
        public void DispDialog()
        {
            if (!PermissionDialogCreate)
            {
                return;
            }
            foreach (DialogBase dialog in _waitingDialogs)
            {
                if (dialog != null)
                {
                    dialog.SetDisp(true);
                }
            }
            _waitingDialogs.Clear();
        }

        //! The dialog is closed when the room's dialogs are.
        public void SetAutoCloseDialog(DialogBase dialog)
        {
            if (dialog != null && !_roomDialogs.Contains(dialog))
            {
                _roomDialogs.Add(dialog);
            }
        }

        public void CloseDialog()
        {
            foreach (DialogBase dialog in _roomDialogs)
            {
                if (dialog != null && dialog.IsOpen())
                {
                    dialog.Close();
                }
            }
            _roomDialogs.Clear();
            _waitingDialogs.Clear();
        }
    }
}
