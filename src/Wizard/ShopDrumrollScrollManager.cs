/*
 * Builds the shop's drum roll from a list of DrumrollItem values. The manager destroys the old
 * items, creates one ShopDrumrollScrollItem per entry (a clone of the template, or a bare child
 * when no template is set), fills each from its entry, and passes the resulting GameObjects to the
 * overload that takes them. ShopDrumrollScrollItem shows the picture and marks. Its badge is
 * cleared on every SetItem and shown only through SetActiveBadge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The shop's drum roll of series or packs: one item a title picture, with a "new" or
    /// "prerelease" mark.
    /// </summary>
    public class ShopDrumrollScrollManager : DrumrollScrollManager
    {
        public class DrumrollItem
        {
            public Texture Texture { get; private set; }
            public bool IsNew { get; private set; }
            public bool IsPrerelease { get; private set; }

            public DrumrollItem(Texture texture, bool isNew, bool isPrerelease = false)
            {
                Texture = texture;
                IsNew = isNew;
                IsPrerelease = isPrerelease;
            }
        }

        [SerializeField] private ShopDrumrollScrollItem _itemOriginal;

        /// <summary>
        /// The index and both callbacks pass unchanged to the GameObject overload that the last
        /// step awaits.
        /// </summary>
        public IEnumerator CreateDrumrollScroll_Coroutine(List<DrumrollItem> drumrollItems, int index, Action<int> onSeriesSelect, Action onDrumrollAbsorbFinish)
        {
            foreach (GameObject old in ItemList)
            {
                if (old != null)
                {
                    Destroy(old);
                }
            }
            Transform root = _itemRoot != null ? _itemRoot : transform;
            var items = new List<GameObject>();
            for (int i = 0; i < drumrollItems.Count; i++)
            {
                // Without a template, the bare child's serialized fields stay null, and the item's
                // null-checked setters skip them.
                ShopDrumrollScrollItem item = _itemOriginal != null
                    ? NGUITools.AddChild(root.gameObject, _itemOriginal.gameObject).GetComponent<ShopDrumrollScrollItem>()
                    : NGUITools.AddChild(root.gameObject).AddComponent<ShopDrumrollScrollItem>();
                item.gameObject.SetActive(true);
                // Names follow list order: "Series0", "Series1", and so on.
                item.gameObject.name = "Series" + i;
                item.SetItem(drumrollItems[i]);
                items.Add(item.gameObject);
            }
            if (_itemOriginal != null)
            {
                // The template is hidden only after cloning, so each clone is switched on
                // explicitly above.
                _itemOriginal.gameObject.SetActive(false);
            }
            yield return CreateDrumrollScroll_Coroutine(items, index, onSeriesSelect, onDrumrollAbsorbFinish);
        }
    }

    /// <summary>One item of the shop's drum roll: the title picture and its marks.</summary>
    public class ShopDrumrollScrollItem : MonoBehaviour
    {
        [SerializeField] private UITexture _texture;
        [SerializeField] private GameObject _newMark;
        [SerializeField] private GameObject _prereleaseMark;
        [SerializeField] private GameObject _badge;

        public void SetItem(ShopDrumrollScrollManager.DrumrollItem item)
        {
            if (_texture != null)
            {
                _texture.mainTexture = item.Texture;
            }
            SetActive(_newMark, item.IsNew);
            SetActive(_prereleaseMark, item.IsPrerelease);
            // Because SetItem clears the badge, SetActiveBadge must come after it.
            SetActive(_badge, false);
        }

        /// <summary>The badge shows that tickets for the item are held.</summary>
        public void SetActiveBadge(bool isActive)
        {
            SetActive(_badge, isActive);
        }

        /// <summary>
        /// Marks left unassigned in the prefab are skipped instead of throwing.
        /// </summary>
        private static void SetActive(GameObject obj, bool active)
        {
            if (obj != null)
            {
                obj.SetActive(active);
            }
        }
    }
}
