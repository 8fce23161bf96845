/*
 * Cost display for a hand card, entered and exited with it and updated with or without a fixed-use
 * cost.
 */
namespace Wizard.Battle.View
{
    public interface IHandCostView
    {
        void OnEnter();
        void OnExit();
        void UpdateCost(int cost, int fixedUseCost, bool isGenerateInHand, bool playEffect, bool isOnlyFixedUseCost);
        void UpdateCostWithoutFixedUse(int cost);
        void InitAnim();
    }
}
