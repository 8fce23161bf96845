using UnityEngine;
using Cute;
using System;

/*
 * Wizard.ErrorDialog.Data
 * エラーダイアログ格納データクラス
 * Tables/ErrorDialog　以下のリソースから生成したデータクラス
 */

namespace Wizard.ErrorDialog
{
	/// <summary>
	/// One row of the error dialog table, with every column passed in as a string. A column that is
	/// not a number makes int.Parse throw FormatException, which aborts construction.
	/// </summary>
	public class Data
	{
		// ファイルマジックナンバー
		public const string MAGIC_NUMBER = "ERROR_DIALOG_DATA";
		// ファイルバージョン
		public const string VERSION = "01_02";

		// なし
		public const string NONE = "-";
		//デフォルトID
		public const string DEFAULT_ID = "DEFAULT";

		#region エラー定数ID(重複禁止)
		//タイムアウト（リトライ可）
		public const string _TIMEOUT = "TIMEOUT";
		//通信
		public const string _COMMUNICATION = "COMMUNICATION";
		//WebViewオープン失敗
		public const string _WEBVIEW_OPEN_FAIL = "WEBVIEW_OPEN_FAIL";
		//リソースバージョンアップ異常（タイトルへの遷移追加可）
		public const string _RES_VERSION_UP = "RES_VERSION_UP";
		//緊急性の高いメンテ（リトライさせない専用メッセージ）
		public const string _URGENCY_MAINTENANCE = "URGENCY_MAINTENANCE";
		//ソーシャルサービス未応答（リトライさせない専用メッセージ）
		public const string _SOCIAL_SERVICE_NO_RESPONSE = "SOCIAL_SERVICE_NO_RESPONSE";
		//タイムアウト（リトライ不可）
		public const string _TIMEOUT_NORETRY = "TIMEOUT_NORETRY";
		#endregion

		// タイトルキー
		public string TitleId { get; private set; }
		// 本文キー
		public string BodyId { get; private set; }
		// お問い合わせ表示フラグ(0:非表示 1:表示)
		public bool IsDisplayContact { get; private set; }
		// 左ボタン制御(0:非表示 1:OK, 2:リトライ, 3:タイトルへ 4:ホームへ)
		public ButtonType MainButton { get; private set; }
		// 右ボタン制御
		public ButtonType SubButton { get; private set; }
		// パネルの表示深度
		public int PanelDepth { get; private set; }

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id">識別ID</param>
		/// <param name="titleId">タイトルシステム文言ID</param>
		/// <param name="bodyId">本文システム文言ID</param>
		/// <param name="contactDisplay">お問い合わせ表示可否</param>
		/// <param name="mainButton">メインボタン種別</param>
		/// <param name="subButton">サブボタン</param>
		/// <param name="panelDepth">パネル表示深度</param>
		public Data(
			string id,
			string titleId, string bodyId, string contactDisplay,
			string mainButton, string subButton, string panelDepth)
		{
			// Numeric ids are zero-padded to four digits, so "12" becomes "0012" and the default
			// keys become "ErrorHeader_0012" and "Error_0012". Non-numeric ids such as "TIMEOUT"
			// are kept as-is, giving "Error_TIMEOUT".
			if (Int32.TryParse(id, out int idNumber))
			{
				id = idNumber.ToString("0000");
			}

			// タイトル文言指定時はそちら優先
			// 指定なしの場合は 識別ID「ErrorHeader_0001」
			TitleId = (titleId == NONE)
					? "ErrorHeader_" + id
					: titleId;

			// 本文文言指定時はそちら優先
			// 指定なしの場合は 識別ID「Error_0001」
			BodyId = (bodyId == NONE)
					? "Error_" + id
					: bodyId;

			// お問い合わせ表示
			IsDisplayContact = int.Parse(contactDisplay)
								== (int)ContactDisplayType.表示;

			// The cast is unchecked, so a number outside the enum still yields a ButtonType value
			// rather than an error. Both button columns map by ordinal: 0 _NONE_, 1 OK, 2 リトライ … 7
			// 推奨端末一覧.
			MainButton = (ButtonType)int.Parse(mainButton);
			SubButton = (ButtonType)int.Parse(subButton);

			// パネルの表示深度
			PanelDepth = int.Parse(panelDepth);
		}

		/// <summary>
		/// ボタン種別
		/// </summary>
		public enum ButtonType
		{
			/// <summary>
			/// Table numbers map to these members by position. Inserting or reordering members
			/// changes what every existing row means.
			/// </summary>
			_NONE_,
			OK,
			リトライ,
			タイトルへ戻る,
			ホームへ戻る,
			アプリ終了,
			バージョンアップ,
			推奨端末一覧,
			MAX
		}

		/// <summary>
		/// Only the value 1 (表示) turns the contact display on. Any other number turns it off.
		/// </summary>
		public enum ContactDisplayType
		{
			_NONE_,
			表示,
			MAX
		}
	}
}
