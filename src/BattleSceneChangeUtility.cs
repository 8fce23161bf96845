/*
 * Records the player's last deck, leader and format in player prefs when a battle scene starts,
 * choosing what to write by battle type. OnChangeSceneBattle is a chain of early returns. Some
 * modes write nothing, and rotation-like formats outside colosseum and competition write only the
 * basic deck info. Colosseum and competition write the full card list, and the remaining modes
 * write the deck ids plus the My Page values when allowed. Every value comes from the current
 * DataMgr, so the selected deck must already be set there.
 */
using UnityEngine;
using LitJson;
using Wizard; using static Wizard.Data;

public static class BattleSceneChangeUtility  {

	public static void OnChangeSceneBattle()
	{
		DataMgr data = GameMgr.GetIns().GetDataMgr();
        // Two Pick, Sealed, ColosseumWindFall and watched battles write nothing at all.
        if (data.IsTwoPickBattleType() || data.m_BattleType == DataMgr.BattleType.Sealed || data.m_BattleType == DataMgr.BattleType.ColosseumWindFall || GameMgr.GetIns().IsWatchBattle)
        { return; }  //2PICK用デッキはローテのデッキに影響しない

	    if (DataMgr.IsSingleBattleType(data.m_BattleType))
	    {
	        // The single-battle format is written before the room-match check, so it is kept even
	        // when that check returns.
	        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_FORMAT_FOR_SINGLE_RECOVER, (int)data.GetSelectDeckFormat());
	    }
        if(data.m_BattleType == DataMgr.BattleType.RoomBattle && Data.CurrentFormat == Format.Max)
        { return; }  //ルームマッチでスタンダード以外の場合はフォーマットを記憶しない

        bool isColosseumOrCompBattleType = data.IsColosseumBattleType() || data.IsCompetitionBattleType();

        if ( data.GetSelectDeckFormat() == Format.PreRotation || data.GetSelectDeckFormat() == Format.Crossover || data.GetSelectDeckFormat() == Format.MyRotation)
        {
            // コロシアム系はローテ・クロスオーバー・マイローテーションのデッキでのバトルを記録しない
            if (!isColosseumOrCompBattleType)
            {
                // Writes only the deck selection, leader and deck id. The My Page keys and the
                // card list are left untouched.
                SaveLastBattleInfoWithoutMyPageDisplay();
                return;
            }
        }

        if (Convention.Offline.IsConventionMode)
        {
            // Convention mode writes only the selected deck id, under its own key.
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.CONVENTION_LAST_SELECT_DECK_ID, data.GetSelectDeckId());
            return;
        }

        if (data.m_BattleType == DataMgr.BattleType.Story && Data.SelectedStoryInfo != null && Data.SelectedStoryInfo.IsFixedDeck)
        {
            // A story with a fixed deck resets the selected deck id to -1 and writes nothing.
            GameMgr.GetIns().GetDataMgr().SetSelectDeckId(-1);
            return;
        }
        
        if (isColosseumOrCompBattleType)
        {
            // Colosseum and competition decks are saved as a JSON card list together with the
            // sleeve id, and both deck-type flags are set to false.
            string encodedDeckData = JsonMapper.ToJson(data.GetCurrentDeckData());
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST, encodedDeckData);
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID, data.GetPlayerSleeveId().ToString());
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK, false);
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_TRIALDECK, false);
            return;
        }

        // Quest battles skip this step but still write the keys below.
        if (!data.IsQuestBattleType())
        {
            DeckListUtility.SaveLastSelectDeck(data.GetSelectDeckId(), data.GetSelectDefDeck(), data.IsLastSelectDeckAttributeType(DeckAttributeType.TrialDeck), Data.CurrentFormat);
        }

        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFDECK, data.GetSelectDefDeck());
        PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_TRIALDECK, data.IsLastSelectDeckAttributeType(DeckAttributeType.TrialDeck));
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID, data.GetSelectDeckId());
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_LEADER_ID, data.GetPlayerCharaId());
        // The My Page keys are written only for non-build decks, outside puzzle quests, and when
        // no cards are unowned. Otherwise their earlier values stay as they were.
        if (!data.IsLastSelectDeckAttributeType(DeckAttributeType.BuildDeck) && 
             !DeckData.ContainsNonPossessionCard(data.GetCurrentDeckData(), FormatBehaviorManager.GetDefaultBehaviour(data.GetSelectDeckFormat())) && // 未所持カードが含まれている場合は記録しない
             !GameMgr.GetIns().IsPuzzleQuest
        )
        {
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_FORMAT_FOR_MYPAGE, (int)data.GetSelectDeckFormat());
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID_FOR_MYPAGE, data.GetSelectDeckId());
            PlayerPrefsWrapper.SetBool(PlayerPrefsWrapper.LAST_BATTLE_IS_DEFAULT_DECK_FOR_MYPAGE, data.GetSelectDefDeck());
        }
        // Blanks the card list and sleeve, so values written by the colosseum path in an earlier
        // battle do not remain.
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_CARD_LIST, string.Empty);
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_SLEEVE_ID, string.Empty);

        if (data.m_BattleType == DataMgr.BattleType.Story || data.IsQuestBattleType())
        {
            // Story and quest battles also mark the story battle as done and record whether the
            // deck was a build deck, as 1 or 0.
            Data.StoryInfo.IsStoryBattleDone = true;
            PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_SELECT_IS_BUILD_DECK, data.IsLastSelectDeckAttributeType(DeckAttributeType.BuildDeck) ? 
                1 : 0);
        }

    }

    /// <summary>
    /// Writes the basic deck selection, leader id and deck id without touching the My Page keys.
    /// </summary>
    static void SaveLastBattleInfoWithoutMyPageDisplay()
    {
        DataMgr data = GameMgr.GetIns().GetDataMgr();

        DeckListUtility.SaveLastSelectDeck(data.GetSelectDeckId(), data.GetSelectDefDeck(), data.IsLastSelectDeckAttributeType(DeckAttributeType.TrialDeck), Data.CurrentFormat);
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_LEADER_ID, GameMgr.GetIns().GetDataMgr().GetPlayerCharaId());
        PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.LAST_BATTLE_DECK_ID, data.GetSelectDeckId());
    }
}
