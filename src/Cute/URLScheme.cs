/*
 * Parses a custom-URL launch into static fields and routes the outcome to DataMigration. Each
 * entry point first clears the previous result; on iOS the URL, or a copy kept in PlayerPrefs, is
 * split at :// into scheme and remainder, and only the shadowverse scheme passes the remainder to
 * the account-transfer helper. ProcessSetting acts only when a scheme was parsed.
 */
using UnityEngine;

namespace Cute {
	public class URLScheme {
		enum CPTYPE {
			IORI = 1,
			ALIVE = 2,
		}

		const string COMBINE = "combine";
		const string MIGRATION = "migration";
		const string OK = "ok";
		const string NG = "ng";
		const string IORI = "cg";
		const string ALIVE = "pc";

		public const string EC_MIGRATION_CANCEL = "3070";		//引き継ぎキャンセル
		public const string EC_COMBINE_CANCEL = "3060";			//ユーザー承認キャンセル
		public const string EC_MIGRATION_ALREADY_RECORDED = "3061";
		public const string EC_COMBINE_NO_URL = "3054";			//操作中に不正なURLを受信しました。
		public const string EC_MIGRATION_NO_URL = "3063";		//移行先画面を開けませんでした。
		public const string EC_COMBINE_EXEC_HAVE_RECORD = "3057";	//現iDとは別のWW iDで引き継ぎ済み。

		static string process = "";
		static string result = "";
		static string scheme = "";
		static int short_udid = 0;
		static string udid = "";
		static string error_code = "";
		static string campaign_data = "";
		static int app_type = 0;

		public static string CampaignData { get { return campaign_data; } }
		public static int AppType { get { return app_type; } }

		//URLSchemeクエリの分析Android
		public static void URLSchemeStartAndroid() {
			// The Android parser only clears state, so scheme stays empty and ProcessSetting does
			// nothing.
			GetURLSchemeParamsAndroid();
			ProcessSetting();
		}

		//URLSchemeクエリの分析iOS
		public static void URLSchemeStartiOS(string message) {
			GetURLSchemeParamsiOS(message);
			ProcessSetting();
		}

		//引き継ぎ成功
		public static bool IsCombineOK() {
			// Success also needs the returned id to equal the one in Certification, so a reply
			// carrying a different id is not taken as success.
			return process == COMBINE && result == OK && short_udid == Certification.ShortUdid;
		}

		//引き継ぎ失敗
		public static bool IsCombineNG() {
			// Failure needs a non-empty error code; an ng result without one matches neither
			// check.
			return process == COMBINE && result == NG && error_code != "";
		}

		//移行成功
		public static bool IsMigrationOK() {
			return process == MIGRATION && result == OK && udid == Certification.Udid;
		}

		//移行失敗
		public static bool IsMigrationNG() {
			return process == MIGRATION && result == NG && error_code != "";
		}

		//移行済み
		public static bool IsMigrationFinished(){
			return process == MIGRATION && result == NG && error_code == EC_MIGRATION_ALREADY_RECORDED;
		}


		//データをクリアする
		public static void Clear() {
			// campaign_data and app_type survive this reset and are cleared only by
			// ClearCampaignData.
			scheme = "";
			process = "";
			result = "";
			short_udid =0;
			udid = "";
			error_code = "";
		}

		public static void ClearCampaignData() {
			campaign_data = "";
			app_type = 0;
		}

		//Android用URLスキーム解析
		static void GetURLSchemeParamsAndroid() {
			Clear();
		}

		//iOS用URLスキーム解析
		static void GetURLSchemeParamsiOS(string url) {
			//URLスキームのクリア
			Clear();

            //保存済みのURLSchemeを代入
            if (url == "")
            {
                // An empty message falls back to a URL saved under iOSUrlScheme, deleted once read
                // so it is handled only once.
                url = PlayerPrefs.GetString("iOSUrlScheme", "");
                PlayerPrefs.DeleteKey("iOSUrlScheme");
            }

            if (url.IndexOf("://") < 0)
            {
				return;
            }
			scheme = url.Substring(0, url.IndexOf("://"));
			AnalysisResult(url.Substring( url.IndexOf("://") + 3 ));
        }




		static void ProcessSetting( ) {

			if( scheme == "" ) return;

			// The first matching branch wins, so combine outcomes take priority over migration
			// ones.
			if( IsCombineOK() ) {
				DataMigration.CombineSucceed();
			}else if( IsCombineNG() ) {
				DataMigration.CombineFailed();
			}else if( IsMigrationOK() ) {
				DataMigration.MigrationSucceed();
			}else if( IsMigrationNG() ) {
				DataMigration.MigrationFailed();
			}
		}

		//リザルト処理
		static void AnalysisResult( string host ) {
			if (scheme == "shadowverse") {
				UIManager.GetInstance().AccountTransferHelper.GetAppleData(host);
			}
		}
	}
}
