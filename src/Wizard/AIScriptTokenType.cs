/*
 * Kinds of token in an AI script expression: numbers, arithmetic and comparison operators,
 * brackets, comma, MAX/MIN, functions, arguments, IDs, variables, and OR/AND.
 */
namespace Wizard
{
    public enum AIScriptTokenType
    {
        /// <summary>
        /// NUMERIC is 0 and is therefore the default kind.
        /// </summary>
        NUMERIC = 0,

        // 計算用
        PLUS    = 1,
        MINUS   = 2,
        MULTI   = 3,
        DIV     = 4,
        REMAIN  = 5,

        LEFT_BLACKET  = 6,
        RIGHT_BLACKET = 7,

        COMMA       = 8, // 区切り文字

        // 条件用
        MORE_THAN   = 9,   // >
        LESS_THAN   = 10,   // <
        MORE_EQUAL  = 11,  // >=
        LESS_EQUAL  = 12,  // <=
        EQUAL       = 13,  // =

        MAX = 14, // 二項の値は大きい方、多変数は多い方
        MIN = 15, // 二項の値は小さい方、多変数は少ない方

        FUNC        = 16,
        ARG         = 17, // 引数固有のトークン。
        ID          = 18, // AIScriptTable.idと一致するか判定に使うトークン。
        VARIABLE    = 19, // 動的な数値


        OR          = 20,
        AND         = 21,
    }
}
