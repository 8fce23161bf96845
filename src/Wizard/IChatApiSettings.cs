using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// ApiTypeの型を格納.
    /// </summary>
    public interface IChatApiSettings
    {
        #region チャット系API.

        /// <summary>
        /// チャット一覧取得 api
        /// </summary>
        /// <value>The chat messages.</value>
        ApiType.Type ApiChatMessages{ get; }

        /// <summary>
        /// チャット発言送信 api
        /// </summary>
        /// <value>The chat post.</value>
        ApiType.Type ApiChatPost{ get; }

        /// <summary>
        /// リプレイ追加 api
        /// </summary>
        /// <value>The chat add replay.</value>
        ApiType.Type ApiChatAddReplay{ get; }

        /// <summary>
        /// リプレイ詳細取得 api
        /// </summary>
        /// <value>The chat replay detail.</value>
        ApiType.Type ApiChatReplayDetail{ get; }

        /// <summary>
        /// デッキ追加 api
        /// </summary>
        /// <value>The chat add deck.</value>
        ApiType.Type ApiChatAddDeck{ get; }

        /// <summary>
        /// デッキ削除 api
        /// </summary>
        /// <value>The chat delete deck.</value>
        ApiType.Type ApiChatDeleteDeck{ get; }

        /// <summary>
        /// デッキログ登録 api.
        /// </summary>
        ApiType.Type ApiChatDeckLog{ get; }
        #endregion
    }
}
