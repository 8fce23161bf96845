/*
 * FULL is 0 and the default; SIMPLE is 2.
 */
namespace Wizard
{
    public enum EvaluationType
    {
        FULL,   // どの場面でも完全なパターンで評価する
        SELF_TURN,  // 自分のターンの時は全パターンを検索する

        SIMPLE,
    }
}
