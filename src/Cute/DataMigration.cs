/*
 * Drives the account combine and migration hand-off: the start methods open an external URL and
 * raise a shared in-progress flag, ProgressOver lowers it and clears the parsed URLScheme state,
 * and success from either flow is stored as COMBINED = 1 in save data, which isCombineSucceed
 * reads back.
 */
using UnityEngine;

namespace Cute {
	public class DataMigration{

		public enum status {
			NONE,
			OVER,
			FAIL,
		}

		private static bool inProgress = false;

		public static bool canCombine() {
			if( Certification.ViewerId != 0 ) {
				return true;
			}
			return false;
		}

		public static void CombineStart(string url) {
			Application.OpenURL(url);
			inProgress = true;
		}

		public static bool isCombineSucceed() {
			// Any stored value other than 1, including the default 0 when the key is absent,
			// counts as not combined.
			if( Toolbox.SavedataManager.GetInt ("COMBINED", 0) != 1) {
				return false;
			}
			return true;
		}

		public static bool isProgressing() {
			return DataMigration.inProgress;
		}

		public static void ProgressOver() {
			inProgress = false;
            URLScheme.Clear();
        }

		public static void CombineSucceed() {
			//引き継ぎ成功
			Toolbox.SavedataManager.SetInt ("COMBINED", 1);
		}

		public static void CombineFailed () {
		}

		public static void MigrationStart(string url) {
			Application.OpenURL (url);
			inProgress = true;
		}

		public static void MigrationSucceed() {
			CombineSucceed ();
		}

		public static void MigrationFailed() {

		}



	}
}
