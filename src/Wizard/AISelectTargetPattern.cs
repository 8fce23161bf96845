/*
 * Worst is 0 and therefore the default; Best is 1.
 */
namespace Wizard
{
    public enum AISelectTargetPattern
    {
        Worst,  // 自分にとって不利な結果になる方を選択
        Best,   // 自分にとって有利な結果になる方を選択
    }
}
