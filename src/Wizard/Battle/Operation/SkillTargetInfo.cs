/*
 * Pairs an auto-test description of the card that owns a skill trigger with a target card that is
 * built from a single string.
 */
namespace Wizard.Battle.Operation
{
    using Wizard.AutoTest;

    /// <summary>
    /// 一閃トリガーの情報を格納するクラス
    /// </summary>
    public class SkillTargetInfo
    {
        /// <summary>
        /// 一閃のオーナー情報
        /// </summary>
        public AutoTestBattleMgr.CardInfo OwnerInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// 一閃の対象カード情報
        /// </summary>
        public AutoTestBattleMgr.CardInfo TargetCard
        {
            get;
            private set;
        }

        public SkillTargetInfo(AutoTestBattleMgr.CardInfo ownerInfo, string targetTest)
        {
            OwnerInfo = ownerInfo;
            // The target card is built from the string alone, and the remaining constructor
            // arguments are fixed.
            TargetCard = new AutoTestBattleMgr.CardInfo(targetTest, 0, -1, 0, 0, 0);
        }
    }
}
