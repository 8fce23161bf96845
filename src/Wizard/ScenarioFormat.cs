/*
 * Defines the constants and enums that describe scenario data: file-name prefixes, an identifier
 * and version string for each data kind, and, for each command, an enum naming its arguments.
 * Every enum has a MAX member after its ordinary members, so its value is their count
 * (BGM_STOP_KEY.MAX is 3); members listed after MAX lie outside that count. CHARA_LAYER and
 * CHARA_SORTING_LAYER_NAME are matched by integer value, so their order must stay in step.
 */
namespace Wizard {
    public class ScenarioFormat {
        //--------------------------シナリオスクリプト--------------------------
 
        public const string PARAM_PREFIX = "scenario_param_";				// シナリオ動作定義ファイル名のプレフィックス
        /// <summary>
        /// Begins with PARAM_PREFIX, so a test on the plain prefix also matches diff names such as
        /// scenario_param_diff_x; test the longer prefix first to tell them apart.
        /// </summary>
        public const string PARAM_DIFF_PREFIX = "scenario_param_diff_";		// シナリオ動作定義差分ファイル名のプレフィックス
        public const string PARAM_DIFF_EXTENSION = ".csv";					// シナリオ動作定義差分ファイル名の拡張子
        public const string PARAM_DIFF_LIST_NAME = "scenario_param_diff_list";	// シナリオ動作定義ファイル分差分リストファイル名
        public const string TEXT_PREFIX = "scenario_text_";					// シナリオテキストファイル名のプレフィックス
        public const string MOVIE_SUBTITLES_FILE_PREFIX = "movie_subtitles_";   // 動画字幕テキストファイル名プレフィックス

        public const string MAGIC_NUMBER_COMMON = "SCENARIO_COMMON_DATA";   // 共通データの識別名
        /// <summary>
        /// VERSION_COMMON and VERSION_SWING_BG hold the same string, so only the identifier string
        /// tells those two data kinds apart.
        /// </summary>
        public const string VERSION_COMMON = "01_01";   // 共通データのバージョン

        public const string MAGIC_NUMBER_SWING_BG = "SCENARIO_SWING_BG_DATA";   // 揺れ背景データの識別名
        public const string VERSION_SWING_BG = "01_01";   // 揺れ背景データのバージョン

        public const string MAGIC_NUMBER_INDIVIDUAL = "SCENARIO_INDIVIDUAL_DATA";   // 個別データの識別名
		public const string VERSION_INDIVIDUAL = "01_04";   // 個別データのバージョン

        //-------------------------------

        // 「-」
        public const string NONE = "-";

        //-------------------------------

        // 定義グループ
        public enum DEF_GROUP {
            /// <summary>
            /// Values run 0 to 15 with MAX at 16; reserve1 occupies 13, so removing it would shift
            /// 動画定義 and _3Dオブジェクト定義 down by one.
            /// </summary>
            ヘッダ,
            BGM定義,
            環境音定義,
            ボイスのキューシート定義,
            SEのキューシート定義,
            背景定義,
            キャラ定義,
            Prefab定義,
            背景エフェクト定義,
            キャラエフェクト定義,
            メッセージ定義,
            シナリオ定義,
            シナリオ定義区切り,
            reserve1,
            動画定義,
            _3Dオブジェクト定義,

            MAX
        }

        // ヘッダ内の項目
        public const string CHARA_STILL_SCALE = "CHARA_STILL_SCALE";

        ///
        /// 共通
        ///

        // 共通：ヘッダ項目
        public enum COMMON_KEY {
            /// <summary>
            /// ヘッダ is 0 and 背景のスケール値 is 19, giving MAX 20; inserting a key in the middle renumbers
            /// every key after it.
            /// </summary>
            ヘッダ,
            メッセージ_スピード,
            BGM_音量,
            環境音_音量,
            動画_音量,
            BGM_最初から再生_フェードイン時間,
            BGM_途中から再生_フェードイン時間,
            BGM_停止_フェードアウト時間,
            BGM_クロスフェード_フェードアウト時間,
            BGM_クロスフェード_フェードイン時間,
            環境音_再生_フェードイン時間,
            環境音_停止_フェードアウト時間,
            ボイス_停止_フェードアウト時間,
            SE_停止_フェードアウト時間,
            _3Dカメラ_視野,
            _3Dカメラ_ニアクリップ,
            _3Dカメラ_ファークリップ,
            キャラスチルのスケール値,
            キャラスチルの位置オフセットY,
            背景のスケール値,

            MAX
        }

        //-------------------------------

        // 設定タイプ
        public enum SETTING_TYPE {
            /// <summary>
            /// Forty-one types run 0 to 40, with MAX at 41. reserve2 (23) and reserve3 (26) hold
            /// places so that 動画_音量 stays 24 and 揺れ_背景 stays 27. Adding a type just before MAX
            /// leaves every existing value unchanged.
            /// </summary>
            BGM_音量,
            BGM_再生,
            BGM_停止,
            BGM_クロスフェード,
            環境音_音量,
            環境音_再生,
            環境音_停止,
            ボイス,
            SE_再生,
            SE_停止,
            背景,
            キャラ,
            Prefab,
            背景エフェクト,
            キャラエフェクト,
            メッセージ,
            遷移条件,
            フェードイン_黒,
            フェードアウト_黒,
            フェードイン_白,
            フェードアウト_白,
            背景_演出,
            アニメーション,
            reserve2,
            動画_音量,
            動画_再生,
            reserve3,
            揺れ_背景,
            _3Dカメラ,
            _3Dオブジェクト,
            テキストボックス_表示,
            UI切り替え,
            強制終了,
            タグ_登録,
            タグ_ジャンプ,
            選択肢,
            ナレーション,
            スキップ終了,
            フェードイン,
            フェードアウト,
            余韻時間追加,

            MAX
        }

        ///
        /// BGM
        ///

        // BGM再生：引数
        public enum BGM_PLAY_KEY {
            /// <summary>
            /// Each argument enum numbers its keys from 0 in declaration order; here ID is 0 and
            /// 実行遅延遷移時キャンセル is 4, so MAX is 5.
            /// </summary>
            ID,
            開始位置,
            フェードイン時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // BGM停止：引数
        public enum BGM_STOP_KEY {
            /// <summary>
            /// Unlike BGM_PLAY_KEY this has no ID, so フェードアウト時間 is 0 and MAX is 3.
            /// </summary>
            フェードアウト時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // BGMクロスフェード：引数
        public enum BGM_CROSSFADE_KEY {
            ID,
            開始位置,
            フェードアウト時間,
            フェードイン時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // BGM音量：引数
        public enum BGM_VOLUME_KEY {
            音量,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// 環境音
        ///

        // 環境音再生：引数
        public enum ENVSOUND_PLAY_KEY {
            ID,
            開始位置,
            フェードイン時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // 環境音停止：引数
        public enum ENVSOUND_STOP_KEY {
            /// <summary>
            /// Unlike BGM_STOP_KEY this starts with ID, which moves フェードアウト時間 to 1.
            /// </summary>
            ID,
            フェードアウト時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // 環境音音量：引数
        public enum ENVSOUND_VOLUME_KEY {
            音量,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// ボイス
        ///

        // ボイス：引数
        public enum VOICE_KEY {
            ID,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// SE
        ///

        // SE再生：引数
        public enum SE_PLAY_KEY {
            ID,
            開始位置,
            フェードイン時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // SE停止：引数
        public enum SE_STOP_KEY {
            /// <summary>
            /// Same layout as ENVSOUND_STOP_KEY: ID at 0, the cancel flag at 3, MAX 4.
            /// </summary>
            ID,
            フェードアウト時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// 背景
        ///

        // 背景：引数
        public enum BG_KEY {
            ID,
            /// <summary>
            /// R, G and B sit at 1 to 3 between ID and the delay keys, so MAX is 6.
            /// </summary>
            R,
            G,
            B,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// キャラ
        ///

        // キャラ：引数
        public enum CHARA_KEY {
            /// <summary>
            /// Nineteen keys. The shared delay keys are not last here: 実行遅延時間 is 13, 位置Z 14 and
            /// 実行遅延遷移時キャンセル 15, with the three offsets at 16 to 18. Index each command's arguments
            /// with its own enum.
            /// </summary>
            ID,
            表示,
            有効期間,
            有効期間_時間,
            位置X,
            位置Y,
            前後関係,
            向き,
            スケール,
            表情,
            動き,
            ボイス終了後の表情,
            ボイス終了後の動き,
            実行遅延時間,
            位置Z,
            実行遅延遷移時キャンセル,
            位置オフセットX,
            位置オフセットY,
            位置オフセットZ,

            MAX
        }

        // キャラ：有効期間
        public enum CHARA_VALID_PERIOD {
            /// <summary>
            /// Same two values as PREFAB_VALID_PERIOD (0 and 1), but the types differ, so
            /// converting between them needs a cast.
            /// </summary>
            メッセージが終わるまで,
            次に遷移するまで,

            MAX
        }

        ///
        /// Prefab
        ///

        // Prefab：引数
        public enum PREFAB_KEY {
            /// <summary>
            /// タイプ is 0, which shifts ID to 1; reserve1 and reserve2 hold 10 and 11 so that 前後関係
            /// stays at 12, and MAX is 20.
            /// </summary>
            タイプ,
            ID,
            表示,
            有効期間,
            有効期間_時間,
            位置X,
            位置Y,
            向き,
            スケール,
            キャラ追従,
            reserve1,
            reserve2,
            前後関係,
            実行遅延時間,
            可視,
            位置Z,
            実行遅延遷移時キャンセル,
            位置オフセットX,
            位置オフセットY,
            位置オフセットZ,

            MAX
        }

        // Prefab：タイプ
        public enum PREFAB_TYPE {
            背景エフェクト,
            キャラエフェクト,

            MAX,
            /// <summary>
            /// Listed after MAX, so it has value 3 while MAX is 2; a loop or range check bounded by
            /// MAX leaves it out.
            /// </summary>
            レイアウトエフェクト
        }

        // Prefab：有効期間
        public enum PREFAB_VALID_PERIOD {
            メッセージが終わるまで,
            次に遷移するまで,

            MAX
        }

        ///
        /// 背景エフェクト
        ///

        // 背景エフェクト：引数
        public enum BgStagingKey {
            /// <summary>
            /// Same layout as AnimationKey: Prefab名 at 0, 実行遅延時間 at 1, the cancel flag at 2.
            /// </summary>
            Prefab名,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// キャラエフェクト
        ///

        // キャラエフェクト：引数
        public enum AnimationKey {
            Prefab名,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// メッセージ
        ///

        // メッセージ：引数
        public enum MESSAGE_KEY {
            ID,
            内容,
            スピード,

            MAX
        }

        // キャラの名前表示位置
        public enum NAME_DISP_POS {
            左,
            中央,
            右,

            MAX
        }

        ///
        /// ナレーション
        ///

        // ナレーション：引数
        public enum NarrationKey {
            /// <summary>
            /// Unlike MESSAGE_KEY there is no ID, so 内容 is 0 and ボイス takes 1.
            /// </summary>
            内容,
            ボイス,
            スピード,

            MAX
        }

        ///
        /// 遷移条件
        ///

        // 遷移条件：引数
        public enum TRANS_CONDITION_KEY {
            条件,
            条件_時間,

            MAX
        }

        // 遷移条件：条件
        public enum TRANS_CONDITION {
            メッセージ終了後にタップされたら,
            動画再生が終了したら,

            MAX
        }

        ///
        /// フェードイン・白／黒
        ///

        // 黒背景の上にフェードイン：引数
        public enum FADEIN_BLACKWHITE_KEY {
            時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// フェードアウト・白／黒
        ///

        // 黒背景にフェードアウト：引数
        public enum FADEOUT_BLACKWHITE_KEY {
            時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// フェードイン・カラーコード指定
        ///

        // カラーコード指定にフェードイン：引数
        public enum FADEIN_KEY {
            /// <summary>
            /// カラーコード comes first, so 時間 is 1 here while it is 0 in FADEIN_BLACKWHITE_KEY.
            /// </summary>
            カラーコード,
            時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// フェードアウト・カラーコード指定
        ///

        // カラーコード指定にフェードアウト：引数
        public enum FADEOUT_KEY {
            /// <summary>
            /// Matches FADEIN_KEY member for member, so both use values 0 to 3.
            /// </summary>
            カラーコード,
            時間,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// 動画
        ///

        // 動画再生：引数
        public enum MOVIE_PLAY_KEY {
            ID,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // 動画音量：引数
        public enum MOVIE_VOLUME_KEY {
            音量,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// 揺れ背景
        ///

        // 揺れ背景：引数
        public enum SWING_BG_KEY {
            ID,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// 3Dカメラ
        ///

        // 3Dカメラ：引数
        public enum _3DCAMERA_KEY {
            /// <summary>
            /// スイッチ is 0, the position, rotation, view and clip keys fill 1 to 9, and the two delay
            /// keys take 10 and 11, so MAX is 12.
            /// </summary>
            スイッチ,
            位置X,
            位置Y,
            位置Z,
            X軸回転,
            Y軸回転,
            Z軸回転,
            視野,
            ニアクリップ,
            ファークリップ,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // 3Dカメラ：スイッチ
        public enum SWITCH {
            /// <summary>
            /// ON is 0, so a default or zero-initialised SWITCH is ON; the same holds for SHOW and
            /// VISIBILITY.
            /// </summary>
            ON,
            OFF,

            MAX
        }

        ///
        /// 3Dオブジェクト
        /// 

        // 3Dオブジェクト：引数
        public enum _3DOBJECT_KEY {
            /// <summary>
            /// ID at 0 through スケール at 9, delay keys at 10 and 11, MAX 12.
            /// </summary>
            ID,
            表示,
            可視,
            位置X,
            位置Y,
            位置Z,
            X軸回転,
            Y軸回転,
            Z軸回転,
            スケール,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // 3Dオブジェクト：表示
        public enum SHOW {
            ON,
            OFF,

            MAX
        }

        // 3Dオブジェクト：可視
        public enum VISIBILITY {
            ON,
            OFF,

            MAX
        }

        ///
        /// テキストボックス表示
        /// 

        // テキストボックス表示：引数
        public enum TEXTBOX_SHOW_KEY {
            表示,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// UI切り替え
        /// 

        // UI切り替え：引数
        public enum CHANGEUI_KEY {
            タイプ,
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        // UI切り替え：タイプ
        public enum DISP_UI_TYPE {
            /// <summary>
            /// 通常 is 0, so it is the default value; MAX is 4.
            /// </summary>
            通常,
            非表示,
            アニメーション,
            動画,

            MAX
        }

        ///
        /// 強制終了
        /// 

        // 強制終了：引数
        public enum FORCED_TERMINATION_KEY {
            /// <summary>
            /// Only the two delay keys, at 0 and 1.
            /// </summary>
            実行遅延時間,
            実行遅延遷移時キャンセル,

            MAX
        }

        ///
        /// ReverberationTimeAdd
        /// 

        // ReverberationTimeAdd：引数
        public enum ReverberationTimeAddKey{
            /// <summary>
            /// A single argument: 時間 is 0 and MAX is 1.
            /// </summary>
            時間,

            MAX
        }


        // SkipEnd：引数
        public enum SkipEndKey{

            /// <summary>
            /// No arguments, so MAX is 0, which is also this enum's default value.
            /// </summary>
            MAX
        }

        ///
        /// 共通：実行遅延時間：遷移時にキャンセル
        /// 

        // 遷移時にキャンセルか
        public enum DELAY_EXEC_CANCEL {
            /// <summary>
            /// YES is 0, so a default or zero-initialised value is YES.
            /// </summary>
            YES,
            NO,

            MAX
        }

        ///
        /// タグ登録
        /// 

        // タグ登録：引数
        public enum TagRegisterKey{
            /// <summary>
            /// TagRegisterKey and TagJumpKey each hold only ID, at 0.
            /// </summary>
            ID,

            MAX
        }

        ///
        /// タグジャンプ
        /// 

        // タグジャンプ：引数
        public enum TagJumpKey{
            ID,

            MAX
        }


        ///
        /// 選択肢
        /// 

        // 選択肢テキスト：引数
        public enum ChoicesKey{
            /// <summary>
            /// Five keys run from テキスト at 0 to 表示条件 at 4, so MAX is 5.
            /// </summary>
            テキスト,
            タグ,
			エンディングタイプ,
			解放チャプター,
			表示条件,

			MAX
        }

        ///
        /// 向き
        /// 

        // キャラ・Prefabの左右反転
        public enum DIR {
            /// <summary>
            /// 通常 is 0, so an unset DIR is 通常 and 左右反転 is 1.
            /// </summary>
            通常,
            左右反転,

            MAX
        }

        //-------------------------------

        public static string GetCharaSortingLayerName(CHARA_LAYER layer) {
            // Casts the layer's integer value to CHARA_SORTING_LAYER_NAME and returns that
            // member's text. 後 (2) gives "Scenario_Chara_Back", MESSAGE (0) gives
            // "Scenario_Chara_Front", レイヤー50 (52) gives "Scenario_Chara_Layer50", and MAX (53)
            // gives "MAX". A value with no member, such as 60, comes back as the digits "60".
            return ((CHARA_SORTING_LAYER_NAME)layer).ToString();
        }

        public enum CHARA_LAYER {
            /// <summary>
            /// The first three keep values 0 to 2, and レイヤー1 to レイヤー50 take 3 to 52, matching
            /// CHARA_SORTING_LAYER_NAME position for position; MAX is 53.
            /// </summary>
            前,
            中間,
            後,

            レイヤー1,
            レイヤー2,
            レイヤー3,
            レイヤー4,
            レイヤー5,
            レイヤー6,
            レイヤー7,
            レイヤー8,
            レイヤー9,
            レイヤー10,
            レイヤー11,
            レイヤー12,
            レイヤー13,
            レイヤー14,
            レイヤー15,
            レイヤー16,
            レイヤー17,
            レイヤー18,
            レイヤー19,
            レイヤー20,
            レイヤー21,
            レイヤー22,
            レイヤー23,
            レイヤー24,
            レイヤー25,
            レイヤー26,
            レイヤー27,
            レイヤー28,
            レイヤー29,
            レイヤー30,
            レイヤー31,
            レイヤー32,
            レイヤー33,
            レイヤー34,
            レイヤー35,
            レイヤー36,
            レイヤー37,
            レイヤー38,
            レイヤー39,
            レイヤー40,
            レイヤー41,
            レイヤー42,
            レイヤー43,
            レイヤー44,
            レイヤー45,
            レイヤー46,
            レイヤー47,
            レイヤー48,
            レイヤー49,
            レイヤー50,

            MAX,

            /// <summary>
            /// Declared after MAX, these aliases add no value of their own: MESSAGE equals 前 (0)
            /// and NORMAL equals 中間 (1).
            /// </summary>
            MESSAGE = 前,
            NORMAL = 中間
        }

        public enum CHARA_SORTING_LAYER_NAME
        {
            /// <summary>
            /// Member text is returned as the sorting layer name, so renaming or reordering a
            /// member changes which layer a CHARA_LAYER value maps to.
            /// </summary>
            Scenario_Chara_Front,
            Scenario_Chara,
            Scenario_Chara_Back,

            Scenario_Chara_Layer1,
            Scenario_Chara_Layer2,
            Scenario_Chara_Layer3,
            Scenario_Chara_Layer4,
            Scenario_Chara_Layer5,
            Scenario_Chara_Layer6,
            Scenario_Chara_Layer7,
            Scenario_Chara_Layer8,
            Scenario_Chara_Layer9,
            Scenario_Chara_Layer10,
            Scenario_Chara_Layer11,
            Scenario_Chara_Layer12,
            Scenario_Chara_Layer13,
            Scenario_Chara_Layer14,
            Scenario_Chara_Layer15,
            Scenario_Chara_Layer16,
            Scenario_Chara_Layer17,
            Scenario_Chara_Layer18,
            Scenario_Chara_Layer19,
            Scenario_Chara_Layer20,
            Scenario_Chara_Layer21,
            Scenario_Chara_Layer22,
            Scenario_Chara_Layer23,
            Scenario_Chara_Layer24,
            Scenario_Chara_Layer25,
            Scenario_Chara_Layer26,
            Scenario_Chara_Layer27,
            Scenario_Chara_Layer28,
            Scenario_Chara_Layer29,
            Scenario_Chara_Layer30,
            Scenario_Chara_Layer31,
            Scenario_Chara_Layer32,
            Scenario_Chara_Layer33,
            Scenario_Chara_Layer34,
            Scenario_Chara_Layer35,
            Scenario_Chara_Layer36,
            Scenario_Chara_Layer37,
            Scenario_Chara_Layer38,
            Scenario_Chara_Layer39,
            Scenario_Chara_Layer40,
            Scenario_Chara_Layer41,
            Scenario_Chara_Layer42,
            Scenario_Chara_Layer43,
            Scenario_Chara_Layer44,
            Scenario_Chara_Layer45,
            Scenario_Chara_Layer46,
            Scenario_Chara_Layer47,
            Scenario_Chara_Layer48,
            Scenario_Chara_Layer49,
            Scenario_Chara_Layer50,

            MAX
        }
    }
}
