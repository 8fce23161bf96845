namespace Wizard
{
    public class CompetitionOrbData
    {
        /// <summary> オーブの状態 </summary>
        public enum OrbStatus
        {
            /// <summary> 何もなし </summary>
            Empty,
            /// <summary> 勝利 </summary>
            Win,
            /// <summary> 敗北 </summary>
            Lose,
            ON = Win, OFF = Empty, BAD = Lose, // other names callers use
        }

        /// <summary> オーブの状態 </summary>
        public OrbStatus Status { get; private set; }

        /// <summary> 下部に表示するテキスト </summary>
        public string TitleText { get; private set; }

        /// <summary>
        /// The text is stored whatever the status, even though the parameter name suggests it is
        /// meant for wins.
        /// </summary>
        public CompetitionOrbData(OrbStatus status, string winTitleText)
        {
            Status = status;
            TitleText = winTitleText;
        }
    }
}
