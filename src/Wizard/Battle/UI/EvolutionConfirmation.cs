/*
 * Asks whether to evolve through a dialog with one confirm button. The constructor makes an
 * inactive, empty ConfirmationButton object. Show borrows that object under the dialog's first
 * button and returns it to its previous parent when the dialog closes. While the dialog is open a
 * CanNotTouchCardVfx blocks card touches, and the dialog is closed automatically at the player's
 * turn end.
 */
using Cute;
using Wizard.Battle.View;
using Wizard.Battle.View.Vfx;
using UnityEngine;

namespace Wizard.Battle.UI
{
    // 進化するかをきくダイアログ
	public class EvolutionConfirmation
	{
		public bool IsPossibleToClose { get; set; }

        public GameObject ConfirmationButton { get; private set; }

		public EvolutionConfirmation(Transform parent)
		{
			this.IsPossibleToClose = true;
            this.ConfirmationButton = new GameObject();
            this.ConfirmationButton.SetActive(false);
            this.ConfirmationButton.transform.parent = parent;
            this.ConfirmationButton.transform.localScale = Vector3.one;
		}

        public DialogBase Show(BattlePlayer battlePlayer)
		{
			// Removing before adding keeps a single subscription even when Show is called many
			// times.
			battlePlayer.OnTurnEnd -= this.HideOnTurnEnd;
			battlePlayer.OnTurnEnd += this.HideOnTurnEnd;
			CanNotTouchCardVfx canNotTouchVfx = new CanNotTouchCardVfx(true, false);
			BattleManagerBase.GetIns().VfxMgr.RegisterImmediateVfx<CanNotTouchCardVfx>(canNotTouchVfx);
			SystemText systemText = Data.SystemText;
			this._dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			this._dialog.SetButtonLayout(DialogBase.ButtonLayout.BattleEvolveConfirm);
			this._dialog.SetTitleLabel(systemText.Get("Battle_0117"));
			this._dialog.SetText(systemText.Get("Battle_0119"), false);
			this._dialog.SetButtonText(systemText.Get("Dia_Battle_002_Button"), null, null);
			this._dialog.SetFadeButtonEnabled(this.IsPossibleToClose);
			// If the fade button may not close the dialog, the dialog is lifted to the Loading
			// layer at panel depth 1000 and its second button is greyed.
			if (!this.IsPossibleToClose)
			{
				int loadingLayer = LayerMask.NameToLayer("Loading");
				this._dialog.gameObject.SetLayer(loadingLayer, true);
				this._dialog.SetPanelDepth(1000, false);
				this._dialog.SetBackViewLayer(loadingLayer);
				this._dialog.Button2Grey = true;
			}
			// Captured before reparenting so OnClose can put the object back.
			Transform oldParent = this.ConfirmationButton.transform.parent;
			this._dialog.OnClose = delegate()
			{
				canNotTouchVfx.End(false);
				this.ConfirmationButton.transform.parent = oldParent;
				this._dialog = null;
			};
			this.ConfirmationButton.transform.parent = this._dialog.button1.transform;
			this.ConfirmationButton.transform.localPosition = Vector3.zero;
			this.ConfirmationButton.transform.localScale = Vector3.one;
			return this._dialog;
		}

		private VfxBase HideOnTurnEnd(SkillProcessor _)
		{
			return this.Hide();
		}

		private VfxBase Hide()
		{
			if (this._dialog != null)
			{
				this._dialog.Close();
				this._dialog = null;
			}
			// Turn-end handlers return a VfxBase, so an empty effect is returned; with no open
			// dialog, Hide does nothing else.
			return NullVfx.GetInstance();
		}

		private DialogBase _dialog;
	}
}
