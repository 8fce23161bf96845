/*
 * Kinds of tag preprocessing; NONE is 0 and the default, and the other four follow as 1 to 4.
 */
namespace Wizard
{
    public enum AITagPreprocessInfoType
    {
        NONE,
        STATUS_CHANGE_STOP, // 現在対象に追加しようと思っているTagによるステータス変化を中断する処理
        BARRIER_STOP,       // 入りたかったTagの適用を中断させる処理
        REMOVE_ATTACHED_TAG,    // アタッチ中のTagを消去する処理
        UNTOUCHABLE_STOP,       //  現在対象に追加しようと思っているTagがUNTOUCHABLEならAddPostprassOwnerTagを喰らわないフラグ
    }
}
