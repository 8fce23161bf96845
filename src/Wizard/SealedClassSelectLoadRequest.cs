using System;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// クラスセレクト・ロード 要求コマンド
    /// </summary>
    public class SealedClassSelectLoadRequest
    {
        /// <summary>
        /// ロード完了コールバック
        /// </summary>
        public Action LoadEndCallback { get; set; }

        /// <summary>
        /// ロードアセットリスト
        /// </summary>
        public List<string> LoadAssetList { get; private set; } = new List<string>();
    }
}
