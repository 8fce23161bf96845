/*
 * Carries the card object, select callback, ability text, foil flag and display name from the
 * ability select screen into each row's Init.
 */
using System;

namespace Wizard
{
    public class QuestBossRushSelectObjectInitParam
    {
        public CardListTemplate AbilityObject  { set; get; }
        public Action SelectButtonClickCallback { set; get; }
        public string AbilityText  { set; get; }
        public bool IsFoil { set; get; }
        public string AbilityName { set; get; }
    }
}
