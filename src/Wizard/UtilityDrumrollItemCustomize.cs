using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Put on a drum roll's item template to draw each item in a screen's own way: called once
    /// per item with its index, and on every move with the item's tilt and colour.
    /// </summary>
    public abstract class UtilityDrumrollItemCustomize : MonoBehaviour
    {
        public abstract void OnInitialize(int index);

        public abstract void OnUpdate(float angle, Color32 color);
    }
}
