/*
 * Decides whether the application may quit and runs two dialogs for it: a quit confirmation opened
 * by WantsToQuit and a back-key menu toggled by HandleEscapeDialog. The static _canQuit flag, set
 * by ApplicationQuit or by the confirm button, makes WantsToQuit kill the process at once. Each
 * dialog reference is held so that a repeated request keeps or closes the existing dialog instead
 * of stacking a new one.
 */
using System;
using UnityEngine;
using Wizard;
using Wizard.Dialog.Setting;
using Wizard.Battle.View.Vfx;
using Wizard.Battle.View.Unit;
using Wizard.Battle.Enums;

namespace Wizard
{
	public class ApplicationFinishManager
	{
		private const int QUIT_DIALOG_SORTING_ORDER = 3;
		DialogBase _keyOpenMenuDialog = null;


		/// <summary>
		/// アプリを終了して良いかどうか
		/// </summary>
		static bool _canQuit = false;
		public static bool CanQuit { get { return _canQuit; } }


		/// <summary>
		/// アプリの終了
		/// </summary>
		/// <returns>The quit.</returns>
		public static void ApplicationQuit()
		{
			// Set first so any later WantsToQuit call takes the immediate kill path instead of
			// opening a dialog.
			_canQuit = true;
			UnityEngine.Application.Quit();
		}


		/// <summary>
		/// 終了処理
		/// </summary>
		/// <returns><c>true</c>, if terminated successfully, <c>false</c> otherwise.</returns>
		public bool WantsToQuit()
		{
			// Returns true when quitting may go ahead and false when it is held back, such as
			// while a confirmation is awaited.
			if ( _canQuit )
			{
				// 最後に確実に終了させる。
				System.Diagnostics.Process.GetCurrentProcess().Kill();
				return true;
			}

			//ソフトウェアリセット中はそのまま終了させる
			if (Cute.SoftwareResetBase.IsSoftwareReset())
			{
				return true;
			}

			// カード演出中で特殊ガシャ画面の場合は通常どおり処理させる。
			UIManager.ViewScene scene = UIManager.GetInstance().GetCurrentScene();
			// Pack opening in these scenes refuses the quit outright, with no dialog shown.
			if (
				(scene == UIManager.ViewScene.Gacha && GachaUI.GetInstance() != null && GachaUI.GetInstance().IsDuringPackOpen ) ||
				scene == UIManager.ViewScene.SealedCardPackOpen
			)
			{
				return false;
			}

			// 前の終了ダイアログが開いている場合は閉じる
			if ( _quitDialog != null )
			{
				// A still-visible quit dialog is kept and no second one opens; a hidden leftover
				// is closed before being replaced.
				if (_quitDialog.gameObject.activeInHierarchy && _quitDialog.isActiveAndEnabled)
				{
					return false;
				}
				_quitDialog.CloseSoon();
			}

			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(true, false);
			SystemText systemText = Data.SystemText;
			// Without a dialog or system text there is nothing to ask with, so the quit is
			// allowed.
			if (dialog == null || systemText == null)
			{
				// 終了できるようにしておく
				return true;
			}
			var mgr = BattleManagerBase.GetIns();
			if (mgr != null)
			{
				// In battle, a pause followed by a resume is queued as an instant effect so it
				// runs in turn with effects registered earlier.
				mgr.VfxMgr.RegisterSequentialVfx<InstantVfx>(InstantVfx.Create(() =>
				{
					mgr.Pause();
					mgr.Resume();
				}));
			}

			//終了ダイアログを保持する
			_quitDialog = dialog;
			dialog.SetPanelDepth(7000, false);
			dialog.SetPanelSortingOrder(QUIT_DIALOG_SORTING_ORDER);
			dialog.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
			dialog.SetTitleLabel(systemText.Get("Dia_close_001_Title"));
			dialog.SetText(systemText.Get("System_0036"), false);
			dialog.SetButtonText(systemText.Get("Dia_close_001_Button"));
			// Confirming sets the flag, closes and clears the Cute.Toolbox mutex if one is held,
			// then kills the process.
			dialog.onPushButton1 = () =>
			{
				_canQuit = true;
			// ミューテックスが開いているならクローズしてから終了する
				if( null != Cute.Toolbox.mute )
				{
					Cute.Toolbox.mute.Close();
					Cute.Toolbox.mute = null;
				}
			// 最後に確実に終了させる。
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			};
			// ダイアログが閉じられたら参照を破棄する
			dialog.OnClose = () =>
			{
				_quitDialog = null;
			};
			return false;
		}
		
		/// <summary>
		/// 終了ダイアログが有効かどうか
		/// </summary>
		/// <returns><c>true</c>, if quit dialog was ised, <c>false</c> otherwise.</returns>
		public bool IsQuitDialog()
		{
			// Same visibility test as WantsToQuit, so this is true exactly when a new quit request
			// would be refused because a dialog is open.
			return _quitDialog != null && _quitDialog.gameObject.activeInHierarchy && _quitDialog.isActiveAndEnabled;
		}


		/// <summary>
		/// 終了ダイアログ
		/// </summary>
		DialogBase _quitDialog = null;
		public DialogBase QuitDialog { get { return _quitDialog;} }


		/// <summary>
		/// 戻るキーの処理処理
		/// 相当の挙動をするキーが押された時にメニューダイアログを開くか閉じるかを切り替える
		/// </summary>
		public void HandleEscapeDialog()
		{
			//チュートリアル中はメニューダイアログを開かないようにする
			var isTutorialEnded = Data.Load != null && Data.Load.data != null
				&& Data.Load.data._userTutorial.tutorial_step == 100;

			UIManager uiManager = UIManager.GetInstance();
			UIManager.ViewScene scene = uiManager.GetCurrentScene();

			// GetKeyDown is true only on the frame the key goes down, so this needs calling every
			// frame; the menu also waits for the tutorial step to equal 100 and stays off in the
			// listed scenes, during loading or fades and with mouse input.
			if( Input.GetKeyDown(KeyCode.Escape) 	&& scene != UIManager.ViewScene.Battle
				&& scene != UIManager.ViewScene.None && scene != UIManager.ViewScene.Splash
				&& scene != UIManager.ViewScene.Title && scene != UIManager.ViewScene.LoginBonus
				&& !uiManager.isOpenLoading() && !uiManager.isFading() && isTutorialEnded
				&& GameMgr.GetIns().GetInputMgr().isBackKeyEnable && !GameMgr.GetIns().GetInputMgr().IsAnyMouse())
			{
				// 端末の戻るキー
				if ( !uiManager.isOpenDialog() )
				{
					// With no dialog open, the escape menu prefab is placed in a new dialog;
					// button 0 leads to settings and button 1 to quitting.
					DialogBase dialog = uiManager.CreateDialogClose( true, false );
					dialog.SetButtonLayout( DialogBase.ButtonLayout.CloseBtn );

					GameObject objPrefab = NGUITools.AddChild( dialog.gameObject, dialog.EscapeDialogPrefab );
					dialog.SetObj( objPrefab );

					NguiObjs nguiObjs = objPrefab.GetComponent<NguiObjs>();
					nguiObjs.buttons[ 0 ].onClick.Add(new EventDelegate( () =>
					{
						GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_COMMON_BUTTON, false);
						//ダイアログを閉じてから環境設定を開く
						dialog.OnClose = () =>
						{
							// 環境設定を開く
							SettingBase.CreateDialog( SettingBase.Type.NORMAL );
						};
						dialog.Close();

						// Cleared so a later back press does not try to close a menu that is
						// already closing.
						_keyOpenMenuDialog = null;
					}));
					nguiObjs.buttons[ 1 ].onClick.Add(new EventDelegate( () =>
					{
						GameMgr.GetIns().GetSoundMgr().PlaySe( Se.TYPE.SYS_COMMON_BUTTON, false);
						dialog.OnClose = UnityEngine.Application.Quit;
						dialog.Close();

						_keyOpenMenuDialog = null;
					}));

					SystemText systemText = Data.SystemText;

					dialog.SetTitleLabel( systemText.Get( "System_0037" ) );

					_keyOpenMenuDialog = dialog;
				}
				else
				{
					// With a dialog already open, a back press closes only the menu this class
					// opened, if it is still held.
					if( _keyOpenMenuDialog != null )
					{
						_keyOpenMenuDialog.CloseWithoutSelect();
						_keyOpenMenuDialog = null;
					}
				}
			}
		}
	}
}
