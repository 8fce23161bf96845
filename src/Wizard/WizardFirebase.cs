namespace Wizard
{
    /// <summary>
    /// Firebase 関連のデータ、処理を管理するマネージャクラス.
    /// </summary>
    public class WizardFirebase {
        /// <summary>
        /// Firebase の利用が有効かどうかを取得する.
        /// </summary>
        /// <returns><c>true</c> 有効, <c>false</c> 無効.</returns>
        public static bool IsEnable {
            // Always false; neither OnBootSystem nor OnChangeDataUseEnable changes what this
            // returns.
            get {
                return false;
            }
        }

        /// <summary>
        /// オモテシステム起動時に呼び出して欲しい関数.
        /// </summary>
        public static void OnBootSystem() {
            UpdateFirebaseEnable();
        }

        /// <summary>
        /// Firebase の利用を有効に切り替える.
        /// </summary>
        private static void UpdateFirebaseEnable() {
        }

        /// <summary>
        /// OS の広告IDの利用許諾を切り替えた時に更新するように促す.
        /// </summary>
        public static void OnChangeDataUseEnable() {
            UpdateFirebaseEnable();
        }
    }
}
