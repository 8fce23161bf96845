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
        /// The effect of a follower's attack (its path, sound, how long it flies, its engine and
        /// how it moves), before and after it evolves.
        /// </summary>
        public class AttackEffectParameter
        {
            /// <summary>One side's attack effect.</summary>
            public class Effect
            {
                public string Path = string.Empty;
                public string Se = string.Empty;
                public float Time;
                public EffectMgr.EngineType EngineType;
                public EffectMgr.MoveType MoveType;
            }

            private readonly Effect _normal;
            private readonly Effect _evolve;

            public AttackEffectParameter(Effect normal, Effect evolve)
            {
                _normal = normal ?? new Effect();
                // An evolved follower without its own attack effect keeps the normal one.
                _evolve = evolve == null || string.IsNullOrEmpty(evolve.Path) ? _normal : evolve;
            }

            private Effect Of(bool isEvolve)
            {
                return isEvolve ? _evolve : _normal;
            }

            public string GetEffectPath(bool isEvolve) { return Of(isEvolve).Path; }

            public string GetSe(bool isEvolve) { return Of(isEvolve).Se; }

            public float GetTime(bool isEvolve) { return Of(isEvolve).Time; }

            public EffectMgr.EngineType GetEffectEnginType(bool isEvolve) { return Of(isEvolve).EngineType; }

            public EffectMgr.MoveType GetMoveType(bool isEvolve) { return Of(isEvolve).MoveType; }

            // The columns prefix + "effect", "se", "time", "engine", "move" of the card master.
            public static Effect Read(Func<string, string> col, string prefix)
            {
                var effect = new Effect { Path = col(prefix + "effect") ?? string.Empty, Se = col(prefix + "se") ?? string.Empty };
                float.TryParse(col(prefix + "time"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out effect.Time);
                string engine = col(prefix + "engine");
                if (!string.IsNullOrEmpty(engine))
                    effect.EngineType = EffectMgr.ToStrEngineType(engine.ToUpperInvariant());
                string move = col(prefix + "move");
                if (!string.IsNullOrEmpty(move))
                    effect.MoveType = EffectMgr.ToStrMoveType(move.ToUpperInvariant());
                return effect;
            }
        }

        public AttackEffectParameter AtkEffectParameter { get; protected set; } = new AttackEffectParameter(null, null);

        public string[] EvoSkillEffectPath { get; protected set; } = new string[0];

        public string[] EvoSkillSe { get; protected set; } = new string[0];

        //! Seconds the evolve effect lasts.
        public float EvolTime { get; protected set; }

        //! The scale and offset of the evolved card's mask texture.
        public Vector2 EvolTilling { get; protected set; } = Vector2.one;

        public Vector2 EvolOffset { get; protected set; } = Vector2.zero;

        public EffectMgr.EngineType EvoEffectType { get; protected set; }

        //! How the summon effect moves and how long it takes; the destroy effect.
        public EffectMgr.MoveType SummonMoveType { get; protected set; }

        public float SummonTime { get; protected set; }

        public string DestroyEffectPath { get; protected set; } = string.Empty;

        // The letters a card hash is written in, 64 of them: each one holds 6 bits of the id.
        private const string HashDigits = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ-_";

        /// <summary>
        /// The card's id written short for deck codes; CardIdFromHashId reads it back.
        /// </summary>
        public string CardHashId
        {
            get
            {
                var hashBuilder = new System.Text.StringBuilder();
                int id = CardId;
                do
                {
                    hashBuilder.Insert(0, HashDigits[id % HashDigits.Length]);
                    id /= HashDigits.Length;
                }
                while (id > 0);
                return hashBuilder.ToString();
            }
        }

        public static int CardIdFromHashId(string hashId)
        {
            int id = 0;
            foreach (char c in hashId ?? string.Empty)
            {
                int digit = HashDigits.IndexOf(c);
                if (digit < 0)
                    return 0;
                id = id * HashDigits.Length + digit;
            }
            return id;
        }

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
                    return IsBasicCard || Data.Load.data.RotationCardSetList.Contains(CardId / 10000);
                case Format.Unlimited:
                    return SameKindNumMaxInUnlimited > 0;
                default:
                    return true;
            }
        }

        private void ReadBattleColumns(Func<string, string> col)
        {
            AtkEffectParameter = new AttackEffectParameter(AttackEffectParameter.Read(col, "atk_"), AttackEffectParameter.Read(col, "evo_atk_"));
            EvoSkillEffectPath = List(col, "evo_skill_effect", EvoSkillEffectPath);
            EvoSkillSe = List(col, "evo_skill_se", EvoSkillSe);
            float time;
            if (float.TryParse(col("evo_time"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out time))
                EvolTime = time;
            EvolTilling = Vector(col("evo_tilling"), EvolTilling);
            EvolOffset = Vector(col("evo_offset"), EvolOffset);
            string move = col("summon_move_type");
            if (!string.IsNullOrEmpty(move))
                SummonMoveType = EffectMgr.ToStrMoveType(move.ToUpperInvariant());
            if (float.TryParse(col("summon_time"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out time))
                SummonTime = time;
            DestroyEffectPath = Text(col, "destroy_effect", DestroyEffectPath);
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
