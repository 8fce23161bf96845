using System;
using System.Linq;

namespace Wizard
{
    /// <summary>
    /// The card's effects, sounds and voices, and its card-list flags (rotation only, prize,
    /// pre-release, phantom, favourite, copies allowed in Unlimited), read from the optional
    /// columns of the card master; a card whose line lacks a column keeps the default.
    /// </summary>
    public partial class CardParameter
    {
        public const int SAME_KIND_NUM_MAX = 3;

        public string CardVoice { get; protected set; } = string.Empty;
        public string PlayVoice { get; protected set; } = string.Empty;
        public string EvoVoice { get; protected set; } = string.Empty;
        public string AtkVoice { get; protected set; } = string.Empty;
        public string DestroyVoice { get; protected set; } = string.Empty;
        public string SkillVoice { get; protected set; } = string.Empty;

        public string SummonEffectPath { get; protected set; } = string.Empty;
        public string SummonSePath { get; protected set; } = string.Empty;
        public string[] SkillEffectPath { get; protected set; } = new string[0];
        public string[] SkillSe { get; protected set; } = new string[0];
        public string[] EvolEffectPath { get; protected set; } = new string[0];
        public string[] EvolSePath { get; protected set; } = new string[0];

        //! A card reprinted for Rotation only.
        public bool IsResurgentCard { get; protected set; }
        //! A card that evolves by choosing one of several forms.
        public bool IsEvolveChoiceCard { get; protected set; }
        //! A card given as a prize; it is never created.
        public bool IsPrizeCard { get; protected set; }
        //! A card handed out before its set's release.
        public bool IsPreReleaseCard { get; protected set; }
        //! A card with the phantom frame.
        public bool IsPhantomCard { get; protected set; }
        public bool IsEnableFavorite { get; protected set; } = true;
        //! Copies a deck may hold in Unlimited.
        public int SameKindNumMaxInUnlimited { get; protected set; } = SAME_KIND_NUM_MAX;

        /// <summary>
        /// Takes the optional columns of the card's master line; col gives "" for a column the
        /// master lacks. Lists are split by ','.
        /// </summary>
        public void ReadOptionalColumns(Func<string, string> col)
        {
            CardVoice = Text(col, "card_voice", CardVoice);
            PlayVoice = Text(col, "play_voice", PlayVoice);
            EvoVoice = Text(col, "evo_voice", EvoVoice);
            AtkVoice = Text(col, "atk_voice", AtkVoice);
            DestroyVoice = Text(col, "destroy_voice", DestroyVoice);
            SkillVoice = Text(col, "skill_voice", SkillVoice);
            SummonEffectPath = Text(col, "summon_effect", SummonEffectPath);
            SummonSePath = Text(col, "summon_se", SummonSePath);
            SkillEffectPath = List(col, "skill_effect", SkillEffectPath);
            SkillSe = List(col, "skill_se", SkillSe);
            EvolEffectPath = List(col, "evo_effect", EvolEffectPath);
            EvolSePath = List(col, "evo_se", EvolSePath);
            IsResurgentCard = Flag(col, "is_resurgent", IsResurgentCard);
            IsEvolveChoiceCard = Flag(col, "is_evolve_choice", IsEvolveChoiceCard);
            IsPrizeCard = Flag(col, "is_prize", IsPrizeCard);
            IsPreReleaseCard = Flag(col, "is_pre_release", IsPreReleaseCard);
            IsPhantomCard = Flag(col, "is_phantom", IsPhantomCard);
            IsEnableFavorite = Flag(col, "is_enable_favorite", IsEnableFavorite);
            ReadBattleColumns(col);
            int max;
            if (int.TryParse(col("same_kind_num_max_unlimited"), out max) && max > 0)
            {
                SameKindNumMaxInUnlimited = max;
            }
        }

        private static string Text(Func<string, string> col, string name, string fallback)
        {
            string value = col(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        private static string[] List(Func<string, string> col, string name, string[] fallback)
        {
            string value = col(name);
            return string.IsNullOrEmpty(value) ? fallback : value.Split(',').Select(s => s.Trim()).ToArray();
        }

        private static bool Flag(Func<string, string> col, string name, bool fallback)
        {
            string value = col(name);
            return string.IsNullOrEmpty(value) ? fallback : (value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase));
        }
    }
}
