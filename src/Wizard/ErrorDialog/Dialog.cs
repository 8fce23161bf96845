/*
 * Builds error dialogs from a comma-separated table in Resources. Initialize parses the table into
 * a dictionary keyed by normalised id. FindData loads the table lazily on first lookup and falls
 * back to the DEFAULT row. Setup turns a row into the title, body, button layout, button actions,
 * contact button and panel depth of a dialog. Create makes a dialog through UIManager and fills
 * it, while Setup can also fill a dialog made elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Cute;

/*
 * Wizard.ErrorDialog.Dialog
 * エラーダイアログ生成
 * Tables/ErrorDialog の行(Data)から文言・ボタン・深度を決めてダイアログを開く
 */

namespace Wizard.ErrorDialog
{
	public static class Dialog
	{
		// テーブルのリソースパス
		public const string TABLE_PATH = "Tables/ErrorDialog";

		/// <summary>
		/// Null until the first Initialize and never null afterwards, even when loading fails, so
		/// FindData does not retry a failed load.
		/// </summary>
		private static Dictionary<string, Data> _table;

		/// <summary>
		/// Loads the table: a header line "MAGIC_NUMBER,VERSION", then one row per id:
		/// id,titleId,bodyId,contactDisplay,mainButton,subButton,panelDepth. Lines starting with # are comments.
		/// </summary>
		public static void Initialize()
		{
			_table = new Dictionary<string, Data>();
			TextAsset asset = Resources.Load<TextAsset>(TABLE_PATH);
			if (asset == null)
			{
				Debug.LogError("ErrorDialog table not found: " + TABLE_PATH);
				return;
			}
			// Carriage returns are stripped so that files with CRLF endings split into clean rows.
			string[] lines = asset.text.Replace("\r", "").Split('\n');
			bool headerChecked = false;
			foreach (string line in lines)
			{
				if (string.IsNullOrEmpty(line.Trim()) || line.StartsWith("#"))
				{
					continue;
				}
				string[] cols = line.Split(',');
				if (!headerChecked)
				{
					// The first non-blank, non-comment line must be the header; on a mismatch
					// loading stops with the table empty, so every lookup then returns null.
					if (cols.Length < 2 || cols[0].Trim() != Data.MAGIC_NUMBER || cols[1].Trim() != Data.VERSION)
					{
						Debug.LogError("ErrorDialog table has a wrong header: " + line);
						return;
					}
					headerChecked = true;
					continue;
				}
				// Rows with fewer than seven columns are skipped silently, and a repeated id
				// overwrites the earlier row.
				if (cols.Length < 7)
				{
					continue;
				}
				string id = cols[0].Trim();
				_table[NormalizeId(id)] = new Data(id, cols[1].Trim(), cols[2].Trim(), cols[3].Trim(), cols[4].Trim(), cols[5].Trim(), cols[6].Trim());
			}
		}

		private static string NormalizeId(string id)
		{
			int number;
			// Numeric ids are reduced to plain integer text, so "0042" and 42 find the same row;
			// other ids stay as written.
			return int.TryParse(id, out number) ? number.ToString() : id;
		}

		/// <summary>
		/// The row of an id; the DEFAULT row when the id has none.
		/// </summary>
		public static Data FindData(string id)
		{
			if (_table == null)
			{
				Initialize();
			}
			Data data;
			if (id != null && _table.TryGetValue(NormalizeId(id), out data))
			{
				return data;
			}
			// Null when the DEFAULT row is missing as well; Setup then leaves the dialog
			// untouched.
			_table.TryGetValue(Data.DEFAULT_ID, out data);
			return data;
		}

		public static Data FindData(int id)
		{
			return FindData(id.ToString());
		}

		public static DialogBase Create(int id)
		{
			return Create(id.ToString());
		}

		public static DialogBase Create(string id)
		{
			DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
			Setup(dialog, id);
			return dialog;
		}

		/// <summary>
		/// Fills a dialog from the row of the id: title, body, buttons and their actions, depth.
		/// </summary>
		public static void Setup(DialogBase dialog, string id)
		{
			Data data = FindData(id);
			if (dialog == null || data == null)
			{
				return;
			}
			SystemText systemText = Wizard.Data.SystemText;
			dialog.SetTitleLabel(systemText.Get(data.TitleId));
			dialog.SetText(systemText.Get(data.BodyId), false);

			bool hasMain = data.MainButton != Data.ButtonType._NONE_;
			bool hasSub = data.SubButton != Data.ButtonType._NONE_;
			if (hasMain && hasSub)
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_GrayBtn);
				dialog.SetButtonText(GetButtonText(data.MainButton), GetButtonText(data.SubButton));
			}
			else if (hasMain)
			{
				// With only a main button, OK takes the OK layout and any other type takes the
				// blue button. A row with only a sub button falls through to the close layout
				// below.
				dialog.SetButtonLayout(data.MainButton == Data.ButtonType.OK ? DialogBase.ButtonLayout.OkBtn : DialogBase.ButtonLayout.BlueButton);
				dialog.SetButtonText(GetButtonText(data.MainButton));
			}
			else
			{
				dialog.SetButtonLayout(DialogBase.ButtonLayout.CloseBtn);
			}
			// Both actions are set even without their buttons. OK, retry and none give null, so
			// the button only closes the dialog, and callers may replace the actions after Setup.
			dialog.onPushButton1 = GetButtonAction(data.MainButton);
			dialog.onPushButton2 = GetButtonAction(data.SubButton);

			if (data.IsDisplayContact)
			{
				int code;
				// The raw id is parsed here, not its normalised form, and a non-numeric id leaves
				// the contact code at 0.
				int.TryParse(id, out code);
				dialog.SetVisibleContactButton(true, code);
			}
			// A depth of zero or less keeps the dialog's own depth.
			if (data.PanelDepth > 0)
			{
				dialog.SetPanelDepth(data.PanelDepth, false);
			}
		}

		private static string GetButtonText(Data.ButtonType type)
		{
			SystemText systemText = Wizard.Data.SystemText;
			switch (type)
			{
			case Data.ButtonType.リトライ: return systemText.Get("Common_Retry");
			case Data.ButtonType.タイトルへ戻る: return systemText.Get("Common_BackToTitle");
			case Data.ButtonType.ホームへ戻る: return systemText.Get("Common_BackToHome");
			case Data.ButtonType.アプリ終了: return systemText.Get("Common_QuitApp");
			case Data.ButtonType.バージョンアップ: return systemText.Get("Common_VersionUp");
			case Data.ButtonType.推奨端末一覧: return systemText.Get("Common_RecommendedDevices");
			// OK, _NONE_ and any unlisted type share the OK text.
			default: return systemText.Get("Common_OK");
			}
		}

		private static Action GetButtonAction(Data.ButtonType type)
		{
			switch (type)
			{
			case Data.ButtonType.タイトルへ戻る:
				return () => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.Title);
			case Data.ButtonType.ホームへ戻る:
				return () => UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
			case Data.ButtonType.アプリ終了:
				return Application.Quit;
			default:
				// OK / リトライ: 閉じるだけ (リトライは呼び出し側が onPushButton で上書きする)
				return null;
			}
		}
	}
}
