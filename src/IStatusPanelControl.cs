using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// The status panel of a side of the battle (the player's or the opponent's): deck, graveyard
/// and hand counts, play points and evolution points, and their animations.
/// </summary>
public interface IStatusPanelControl
{
    void SetUp(BattleManagerBase battleMgr);
    void ShowStatus(bool isNewReplayMoveTurn);
    void ShowStatusPanelOnBattle();
    void ShowStatusPanelAlways();
    void ShowPpEp(bool isNotEPMax3, bool fixDirection = false, bool isNewReplay = false, bool isBanmenkun = false);
    void SetDeck(int num);
    void SetGrave(int num);
    void SetHandCount(int num);
    void SetPp(int num, int max, bool isNewReplayMoveTurn = false);
    void PlayIncreasePpAnimation(int oldPp, int newPp);
    void SetEp(int evo, int cnt);
    VfxBase PlayIncreaseUsableEpAnimation(int oldUsableEpAmount, int amountOfUsableEpGained, int maxEp);
    VfxBase PlayDecreaseUsableEpAnimation(int oldUsableEpAmount, int usedEp);
    Transform GetClassInfoAnchor();
}
