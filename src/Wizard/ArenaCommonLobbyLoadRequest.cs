/*
 * Holds a list of asset paths to load together with a callback for when loading finishes.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class ArenaCommonLobbyLoadRequest
    {
        // ロード対象のアセットリスト
        public List<string> LoadAssetList
        {
            get;
            set;
        }

        // ロード終了時のコールバック
        public Action LoadEndCallback
        {
            get;
            set;
        }

        public ArenaCommonLobbyLoadRequest()
        {
            // The constructor makes the list empty rather than null, so callers can add to it
            // right away.
            LoadAssetList = new List<string>();
        }
    }
}
