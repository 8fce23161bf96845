/*
 * Contract for tags that produce AIVirtualTargetSelectInfo. One method appends to a caller's list
 * passed by ref; the other returns a single entry, using TARGET_SELECT unless another selectGroup
 * is given.
 */
using System.Collections.Generic;

namespace Wizard
{
    public interface IAITargetSelectTagCollection
    {
        /// <summary>
        /// selectInfoListに選択情報を追加する
        /// </summary>
        void AddSelectInfoToSelectInfoList(AIVirtualCard owner, AIVirtualField field, AISituationInfo situation, ref List<AIVirtualTargetSelectInfo> selectInfoList);

        /// <summary>
        /// AI_SELECT_VALUE評価式と引数から選択情報を得る
        /// </summary>
        AIVirtualTargetSelectInfo GetSelectInfo(AIVirtualCard owner, AIVirtualField field, AISituationInfo situation, AIScriptTokenArgType selectGroup = AIScriptTokenArgType.TARGET_SELECT);
    }
}
