/// <summary>
/// The steps of the new player's tutorial as the server keeps them (tutorial_step): the chapters
/// go up by ten (chapter 1 is 1, chapter 2 is 11...), then the My Page lessons, and 100 when the
/// tutorial is complete. A chapter's battle, won or lost, moves the step to the next chapter's:
/// those are the steps after a tutorial battle (EFFECT_BLOCK after chapter 1's, BATTLE_PRACTICE
/// after chapter 2's), from which the battle's result goes back to the chapters.
/// </summary>
public static class TutorialMgr
{
    public enum TutorialMyPageStep
    {
        CHAPTER_1 = 1,
        CHAPTER_2 = 11,
        CHAPTER_3 = 21,
        RECEIVE_GIFT = 31,
        BUY_CARD_PACK = 41,
        EFFECT_BLOCK = CHAPTER_2,
        BATTLE_PRACTICE = CHAPTER_3,
        BATTLE_QUEST = 71,
        COMPLETE_TUTORIAL = 100,
    }
}
