using UnityEngine;

namespace Wizard.Battle.View
{
    /// <summary>
    /// Puts an amulet (field) card's art material on the mesh of its in-play object.
    /// </summary>
    public static class FieldCardCreator
    {
        /// <summary>
        /// Every renderer under cardObj (the "CardObj" child of the card's object) draws the
        /// material. Nothing happens without the object or the material.
        /// </summary>
        public static void SetupFieldCardMaterialToCardMesh(Transform cardObj, CardParameter cardParameter, Material material)
        {
            if (cardObj == null || material == null)
            {
                return;
            }
            foreach (var renderer in cardObj.GetComponentsInChildren<Renderer>(true))
            {
                renderer.sharedMaterial = material;
            }
        }
    }
}
