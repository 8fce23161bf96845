/// <summary>
/// One resource the battle loads before a card is shown: an asset path and the sound sheet that
/// goes with it.
/// </summary>
public abstract partial class BattleManagerBase
{
    public class ResourceInfo
    {
        /// <summary>The asset (effect, material, sound sheet) to load.</summary>
        public string Path { get; private set; }

        /// <summary>The sound sheet played with the effect; empty when it has none.</summary>
        public string SePath { get; private set; }

        /// <summary>True when the loaded effect is kept in the battle effect dictionary by path.</summary>
        public bool IsEffectBattleInfoDictionary { get; set; }

        public ResourceInfo(string path, string sePath = "")
        {
            Path = path ?? "";
            SePath = sePath ?? "";
        }
    }
}
