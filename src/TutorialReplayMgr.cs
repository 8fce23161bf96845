/// <summary>
/// The tutorial lessons that can be played again from the story (tutorial_replay_step), numbered
/// as the tutorial steps of their chapters. A replayed chapter's scenario leads to its battle, and
/// only the last chapter's scenario ends the replay (SceneChangerForTutorialReplay): so the
/// battles of chapters 1 and 2 go back to the chapters, won or lost, and the last chapter's won
/// battle goes on to its scenario, as the tutorial's last battle does.
/// </summary>
public static class TutorialReplayMgr
{
    /// <summary>The first lesson (chapter 1): a follower played attacks the enemy's.</summary>
    public const int TUTORIAL_FAILED_ENEMY_TAP = (int) TutorialMgr.TutorialMyPageStep.CHAPTER_1;

    /// <summary>The lesson on the evolve's effect (chapter 2).</summary>
    public const int TUTORIAL_EFFECT = (int) TutorialMgr.TutorialMyPageStep.CHAPTER_2;

    /// <summary>The first battle played out against the computer (chapter 3).</summary>
    public const int TUTORIAL_BATTLE_01 = (int) TutorialMgr.TutorialMyPageStep.CHAPTER_3;

    /// <summary>The battle against a single immune, invincible enemy (no chapter of the tutorial's area).</summary>
    public const int TUTORIAL_IMMUNE_INVINCIBLE_SINGLE = (int) TutorialMgr.TutorialMyPageStep.RECEIVE_GIFT;
}
