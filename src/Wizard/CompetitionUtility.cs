/*
 * Maps a competition rule to a first-time tips type. TwoPick maps to CompetitionTwoPick, and every
 * other rule maps to CompetitionVer2.
 */
namespace Wizard
{
    /// <summary>
    /// 闘技場のユーティリティクラス
    /// </summary>
    public static class CompetitionUtility
    {
        public static FirstTips.TipsType GetCompetitionTipsType(ArenaColosseum.eRule competitionRule)
        {
            return competitionRule switch
            {
                ArenaColosseum.eRule.TwoPick => FirstTips.TipsType.CompetitionTwoPick,
                _ => FirstTips.TipsType.CompetitionVer2,
            };
        }
    }
}
