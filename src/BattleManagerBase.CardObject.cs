using UnityEngine;
using Wizard.Battle.Player;

/// <summary>
/// The object a card made during the battle (by a skill or a message) gets on the board: its
/// index on the side, its game object under the side's card place, and its materials.
/// </summary>
public abstract partial class BattleManagerBase
{
    /// <summary>The index a new card of the side takes: addIndex when given, else the side's next one.</summary>
    protected int SetupCardIndex(BattlePlayerBase battlePlayer, int addIndex)
    {
        return addIndex >= 0 ? addIndex : battlePlayer.TakeNextIndex();
    }

    /// <summary>
    /// The card's game object, named after the card's id, side and index, holding its mesh object
    /// (CardObj, whose materials the card's view sets once loaded, with its in-play model NormalField
    /// that InPlayModelActive shows and hides; a spell's is a copy of the spell card model, which holds
    /// its face, Skill); the player's cards are put under the player's card place.
    /// </summary>
    protected GameObject CreateBaseCardGameObject(Wizard.CardParameter cardParameter, bool isPlayer, int cardIndex)
    {
        int cardId = cardParameter != null ? cardParameter.CardId : 0;
        var cardObject = new GameObject(string.Format("Card_{0}_{1}_{2}", isPlayer ? "P" : "E", cardId, cardIndex));
        var cardObj = (cardParameter != null && cardParameter.IsSpell
            ? Cute.Toolbox.ResourcesManager.LoadObject<GameObject>(Cute.Toolbox.ResourcesManager.GetAssetTypePath("Spell", Cute.ResourcesManager.AssetLoadPathType.HandCard, true), true, true)
            : null) ?? new GameObject();
        cardObj.name = "CardObj";
        cardObj.transform.SetParent(cardObject.transform, false);
        new GameObject("NormalField").transform.SetParent(cardObj.transform, false);
        if (isPlayer && PCardPlace != null)
            cardObject.transform.SetParent(PCardPlace.transform, false);
        return cardObject;
    }

    /// <summary>
    /// Gives each renderer of the card's object its own copy of its materials, named after the
    /// card, so effects on one card do not change another made from the same prefab.
    /// </summary>
    protected void SetupCardObjectMaterials(GameObject cardObject, BattleCardBase card)
    {
        if (cardObject == null || card == null)
            return;
        foreach (var renderer in cardObject.GetComponentsInChildren<Renderer>(true))
        {
            var materials = renderer.materials;
            foreach (var material in materials)
            {
                if (material != null)
                    material.name = string.Format("{0}_{1}", material.name, card.CardId);
            }
            renderer.materials = materials;
        }
    }
}
