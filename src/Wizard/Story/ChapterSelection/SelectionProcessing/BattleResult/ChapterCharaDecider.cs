/*
 * Decides the chapter character and stores its master data in the parameter for later steps.
 */
using System;

namespace Wizard.Story.ChapterSelection.SelectionProcessing.BattleResult
{
    public class ChapterCharaDecider : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            var chapterCharaId = GetChapterCharaId(param);
            param.ChapterCharaData = GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(chapterCharaId);
            ExecuteNextProcessing(param);
        }

        private static int GetChapterCharaId(Parameter param)
        {
            // A chosen deck wins: its skin id selects the battle setting whose player character is
            // used.
            var deckData = param.DeckData;
            if (deckData != null)
            {
                return param.ChapterData.FindBattleSettingDataByDeckSkinId(deckData.GetSkinId()).PlayerCharaId;
            }

            var sectionCharaId = param.SectionCharaId;
            if (sectionCharaId != null)
            {
                return (int)sectionCharaId;
            }

            // With neither a deck nor a section character, Int32.MinValue is the id that gets
            // looked up.
            return Int32.MinValue;
        }
    }
}
