/*
 * Holds the settings for one high-rank effect and decides whether a given character motion should
 * trigger it.
 */
using System.Collections.Generic;

namespace Wizard
{
    public class HighRankEffectInfo
    {
        public string Prefab = "";
        public List<string> Motions = new List<string>();
        public int Delay;
        public string TargetBoneName = "";
        public int Layer;
        public bool IsTrackRotation;

        public bool IsEffectMotion(ClassCharaPrm.MotionType motion)
        {
            // Evolve motions match when no motions are listed or "extra" is listed, and other
            // motions need their exact enum name in Motions.
            if (Battle.Player.ClassCharacter.HighRankSpineClassCharacter.IsEvolveMotion(motion))
                return Motions.Count == 0 || Motions.Contains("extra");
            return Motions.Contains(motion.ToString());
        }
    }
}
