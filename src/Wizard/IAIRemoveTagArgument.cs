using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// タグ削除テーブルに使用できる引数
    /// </summary>
    public interface IAIRemoveTagArgument
    {
        /// <summary>
        /// 削除する予定のタグ
        /// </summary>
        AIPlayTag RemoveTag { get; }

        /// <summary>
        /// 削除を実行する
        /// </summary>
        void Execute(AIVirtualCard tagOwner, AIVirtualField field, AISituationInfo situation, AIPlayTag executingOwnerTag, List<int> playPtn = null);
    }
}
