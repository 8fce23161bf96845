/*
 * Parses the item's key as a sleeve id, maps it to an existing sleeve id, and has the card manager
 * apply that sleeve to the item's texture.
 */
using static Cute.Toolbox;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// Filtering Selectionに配置する、スリーブ用アイテム
    /// </summary>
    public class FilteringSleeveSelectionItem : FilteringImageSelectionItem
    {
        public override void SetTexture(FilteringImageSelection.ItemData data)
        {
            if (_texture == null) { return; }

            long sleeveId;
            // A key that isn't a number leaves the texture untouched.
            if (!long.TryParse(Data._key, out sleeveId)) { return; }

            // _keyは実際に使用するsleeveIdでないことがある。
            // なので、ResourcesManagerを使って、実際に使用するsleeveIdを取得する。
            sleeveId = ResourcesManager.GetExistingSleeveId(sleeveId);
            UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(_texture, sleeveId);
        }
    }
}
