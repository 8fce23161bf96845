// using Wizard.Scripts.Network.Data.Message.StaticData;  (no such namespace; nothing here used it)

namespace Wizard
{
    /// <summary>
    /// フリーマッチング処理
    /// </summary>
    public class FreeBattleDoMatchingTask : DoMatchingBase
    {
        /// <summary>
        /// Picks the free-battle matching endpoint from Data.CurrentFormat, one for each of the six
        /// handled formats, and after a successful response copies the matching result through
        /// SettingDoMatchingData.
        /// </summary>
        public FreeBattleDoMatchingTask()
        {
            switch (Data.CurrentFormat)
            {
                case Wizard.Format.Rotation:
                    type = ApiType.Type.FreeBattleDoMatchingRotation;
                    break;
                case Wizard.Format.Unlimited:
                    type = ApiType.Type.FreeBattleDoMatchingUnlimited;
                    break;
                case Format.PreRotation:
                    type = ApiType.Type.FreeBattleDoMatchingPreRotation;
                    break;
                case Format.Crossover:
                    type = ApiType.Type.FreeBattleDoMatchingCrossover;
                    break;
                case Format.MyRotation:
                    type = ApiType.Type.FreeBattleDoMatchingMyRotation;
                    break;
                case Format.Avatar:
                    type = ApiType.Type.FreeBattleDoMatchingAvatar;
                    break;
                // Any other format leaves type unassigned by this constructor.
                default:
                    break;
            }
        }

        protected override int Parse()
        {
            var result = base.Parse();
            // SettingDoMatchingData is skipped on any non-success code, so whatever it stores
            // stays as before.
            if (result != eERRCODE_SUCCESS) { return result; }
            SettingDoMatchingData();
            return result;
        }
    }
}
