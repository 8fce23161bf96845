using LitJson;

public partial class NetworkBattleReceiver
{
    /// <summary>
    /// A side's class information panel in a replay, as the recorder wrote it: the spells and
    /// cards played this turn (48), the cemetery (43), the leader's life (6), forced vengeance and
    /// whether it began now (73, 74), and whether resonance changed (75). Only the counters of the
    /// panels the side shows are present.
    /// </summary>
    public class ClassInfoUiInfo
    {
        public int TurnPlayCount { get; private set; }

        public int CemetaryCount { get; private set; }

        public int Life { get; private set; }

        public bool IsForceBerserk { get; private set; }

        public bool IsEnterForceBerserk { get; private set; }

        public bool IsChangeResonance { get; private set; }

        public ClassInfoUiInfo(JsonData data)
        {
            TurnPlayCount = data.GetValueOrDefault("48", 0);
            CemetaryCount = data.GetValueOrDefault("43", 0);
            Life = data.GetValueOrDefault("6", 0);
            IsForceBerserk = data.GetValueOrDefault("73", 0) == 1;
            IsEnterForceBerserk = data.GetValueOrDefault("74", 0) == 1;
            IsChangeResonance = data.GetValueOrDefault("75", 0) == 1;
        }
    }
}
