using System;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The battle columns of the card master: attack and evolve effects, and the format rules.
    /// </summary>
    public partial class CardParameter
    {
        /// <summary>
        /// The effect and sound of a follower's attack, before and after it evolves.
        /// </summary>
        public class AttackEffectParameter
        {
            private readonly string _effectPath;
            private readonly string _se;
            private readonly string _evoEffectPath;
            private readonly string _evoSe;

            public AttackEffectParameter(string effectPath, string se, string evoEffectPath, string evoSe)
            {
                _effectPath = effectPath ?? string.Empty;
                _se = se ?? string.Empty;
                // An evolved follower without its own attack effect keeps the normal one.
                _evoEffectPath = string.IsNullOrEmpty(evoEffectPath) ? _effectPath : evoEffectPath;
                _evoSe = string.IsNullOrEmpty(evoSe) ? _se : evoSe;
            }

            public string GetEffectPath(bool isEvolve)
            {
                return isEvolve ? _evoEffectPath : _effectPath;
            }

            public string GetSe(bool isEvolve)
            {
                return isEvolve ? _evoSe : _se;
            }
        }

        public AttackEffectParameter AtkEffectParameter { get; protected set; } = new AttackEffectParameter("", "", "", "");

        public string[] EvoSkillEffectPath { get; protected set; } = new string[0];

        public string[] EvoSkillSe { get; protected set; } = new string[0];

        //! Seconds the evolve effect lasts.
        public float EvolTime { get; protected set; }

        //! The scale and offset of the evolved card's mask texture.
        public Vector2 EvolTilling { get; protected set; } = Vector2.one;

        public Vector2 EvolOffset { get; protected set; } = Vector2.zero;

        public EffectMgr.EngineType EvoEffectType { get; protected set; }

        public bool IsChoiceEvolutionCard { get { return IsEvolveChoiceCard; } }

        //! Copies a Crossover deck may hold in its main and in its sub class (0: not allowed).
        public int SameKindNumMaxInCrossoverMainClass { get; protected set; } = SAME_KIND_NUM_MAX;

        public int SameKindNumMaxInCrossoverSubClass { get; protected set; } = SAME_KIND_NUM_MAX;

        /// <summary>
        /// Whether a deck of the format may hold the card: Rotation takes the sets of the current
        /// rotation (and the basic cards), Unlimited every card it doesn't ban.
        /// </summary>
        public bool IsAvailableFormat(Format format)
        {
            switch (format)
            {
                case Format.Rotation:
                case Format.PreRotation:
                    return IsBasicCard || Data.Load.data.RotationCardSetList.Contains(CardSetId);
                case Format.Unlimited:
                    return SameKindNumMaxInUnlimited > 0;
                default:
                    return true;
            }
        }

        private void ReadBattleColumns(Func<string, string> col)
        {
            AtkEffectParameter = new AttackEffectParameter(col("atk_effect"), col("atk_se"), col("evo_atk_effect"), col("evo_atk_se"));
            EvoSkillEffectPath = List(col, "evo_skill_effect", EvoSkillEffectPath);
            EvoSkillSe = List(col, "evo_skill_se", EvoSkillSe);
            float time;
            if (float.TryParse(col("evo_time"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out time))
                EvolTime = time;
            EvolTilling = Vector(col("evo_tilling"), EvolTilling);
            EvolOffset = Vector(col("evo_offset"), EvolOffset);
            string engine = col("evo_effect_type");
            if (!string.IsNullOrEmpty(engine))
                EvoEffectType = EffectMgr.ToStrEngineType(engine.ToUpperInvariant());
            int max;
            if (int.TryParse(col("same_kind_num_max_crossover_main"), out max) && max >= 0)
                SameKindNumMaxInCrossoverMainClass = max;
            if (int.TryParse(col("same_kind_num_max_crossover_sub"), out max) && max >= 0)
                SameKindNumMaxInCrossoverSubClass = max;
        }

        // "x,y" of the master; the fallback when the column is empty or wrong.
        private static Vector2 Vector(string text, Vector2 fallback)
        {
            var parts = string.IsNullOrEmpty(text) ? new string[0] : text.Split(',');
            float x, y;
            if (parts.Length == 2
                && float.TryParse(parts[0].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
                && float.TryParse(parts[1].Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
                return new Vector2(x, y);
            return fallback;
        }
    }
}
