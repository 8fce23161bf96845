using UnityEngine;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// 各アプリで利用する可能性のあるパラメータを格納.
    /// </summary>
    public interface IChatSettings
    {
        /// <summary>
        /// 最終閲覧したチャットIDの保存キー.
        /// </summary>
        /// <value>The player prefs key latest read chat message identifier.</value>
        KeyValuePair<string, int> PlayerPrefsKeyLatestReadChatMessageId { get; }

        /// <summary>
        /// chat系API.
        /// </summary>
        /// <value>The API settings.</value>
        IChatApiSettings ApiSettings{ get; }

        /// <summary>
        /// 詳細ポップアップ.
        /// </summary>
        /// <value>The replay plate.</value>
        ChatLogPlate PrefabChatLogPlate{ get; }

        /// <summary>
        /// リプレイ再生後に戻る画面.
        /// </summary>
        /// <value>The replay back scene.</value>
        UIManager.ViewScene ReplayBackScene{ get; }

        /// <summary>
        /// リプレイ再生後に戻る画面に渡すパラメータ.
        /// </summary>
        /// <value>The replay back scene parameter.</value>
        UIManager.ChangeViewSceneParam ReplayBackSceneParam{ get; }

        #region 部品ビルダーに渡す処理

        /// <summary>
        ///  <see cref="Wizard.ChatLogRoomInfoBuilder"/>.CreateJoinButton() join btnをクリックした時の処理.
        /// </summary>
        /// <value>The on set chat log room info view join button.</value>
        System.Action<GameObject> OnSetChatLogRoomInfoViewJoinButton { get; }
		/// <summary>
		/// Joining as a visitor and joining as a watcher use separate handlers, and each is given a
		/// string. An implementation supplies both through these getters.
		/// </summary>
		System.Action<string> OnClickBtnJoinRoomVisitor { get; }
		/// <summary>
		/// Watcher counterpart of OnClickBtnJoinRoomVisitor, with the same single string argument.
		/// </summary>
		System.Action<string> OnClickBtnJoinRoomWatcher { get; }
        #endregion
    }
}
