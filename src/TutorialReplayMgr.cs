/// <summary>
/// The tutorial lessons that can be played again from the story (tutorial_replay_step), numbered
/// as the tutorial steps of their chapters.
/// </summary>
public static class TutorialReplayMgr
{
    /// <summary>The first battle (chapter 1).</summary>
    public const int TUTORIAL_BATTLE_01 = (int) TutorialMgr.TutorialMyPageStep.CHAPTER_1;

    /// <summary>The battle against a single immune, invincible enemy (chapter 2).</summary>
    public const int TUTORIAL_IMMUNE_INVINCIBLE_SINGLE = (int) TutorialMgr.TutorialMyPageStep.CHAPTER_2;

    /// <summary>The lesson on card effects (chapter 3).</summary>
    public const int TUTORIAL_EFFECT = (int) TutorialMgr.TutorialMyPageStep.CHAPTER_3;

    /// <summary>The lesson that follows a failed tap on the enemy (chapter 4).</summary>
    public const int TUTORIAL_FAILED_ENEMY_TAP = (int) TutorialMgr.TutorialMyPageStep.RECEIVE_GIFT;
}
