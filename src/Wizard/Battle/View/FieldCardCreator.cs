using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// Puts an amulet (field) card's art on the mesh of its in-play object, as the other card
    /// creators do for theirs.
    /// </summary>
    public class FieldCardCreator : CardCreatorBase
    {
        /// <summary>
        /// The card mesh under cardObj (the "CardObj" child of the card's object) shows the
        /// material and the card's class icon. Nothing happens without the object or the material.
        /// </summary>
        public static void SetupFieldCardMaterialToCardMesh(Transform cardObj, CardParameter cardParameter, Material material)
        {
            if (cardObj == null || material == null)
            {
                return;
            }
            SetupCardMaterialToCardMesh(cardObj, cardParameter, material);
        }
    }
}
