/*
 * Decides which character the player battles as in the chosen chapter and stores its master data
 * in ChapterCharaData, or null when none applies; ChapterCharaId and ChapterClassId on Parameter
 * derive from it. It reads DeckData and CharaDataSelectedInSummaryDialog, so the deck and summary
 * steps must run before it.
 */
namespace Wizard.Story.ChapterSelection.SelectionProcessing.Main
{
    public class ChapterCharaDecider : ProcessingBase
    {
        public override void Execute(Parameter param)
        {
            var chapterCharaId = GetChapterCharaId(param);
            param.ChapterCharaData = chapterCharaId != null
                ? GameMgr.GetIns().GetDataMgr().GetCharaPrmByCharaId(chapterCharaId.Value)
                : null;

            ExecuteNextProcessing(param);
        }
        
        /// <summary>
        /// Priority order is: the battle setting matching the selected deck's skin, then the
        /// team-formation character, then skip-battle chapters. A chapter with no battle and
        /// neither choice yields null.
        /// </summary>
        static int? GetChapterCharaId(Parameter param)
        {
            var chapterData = param.ChapterData;
            var deckData    = param.DeckData;
            if (deckData != null)
            {
                return chapterData.FindBattleSettingDataByDeckSkinId(deckData.GetSkinId(false)).PlayerCharaId;
            }
            
            var sectionCharaId = param.SectionCharaId;
            if (sectionCharaId != null)
            {
                return sectionCharaId.Value;
            }
            
            if (!chapterData.ExistsBattle)
            {
                return null;
            }
            
            if (chapterData.IsSkipBattle)
            {
                if (chapterData.IsDuplicateDeckClass)
                {
                    // デッキ自動生成なし, デッキ選択なし, 戦闘ありの場合. 二重クラスから選んだキャラから ClassId を特定する.
                    return param.CharaDataSelectedInSummaryDialog.chara_id;
                }

                var classId = chapterData.AvailableDeckClassList[0];
                return chapterData.FindBattleSettingDataByDeckClassId(classId).PlayerCharaId;
            }

            return null;
        }
    }
}
