/*
 * Turns a list of texts into drum roll items and hands them on: items left in ItemList are
 * destroyed, one item per text is made under _itemRoot (or this object when that is unset), its
 * label gets the text and its UtilityDrumrollItemCustomize, if any, its index, and the new items
 * go to the CreateDrumrollScroll_Coroutine overload that takes GameObjects, whose run this
 * coroutine waits for.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A drum roll of texts (days, hours, periods...): one item a text made from the item template,
    /// its label set to the text and its customize script (if any) told its index.
    /// </summary>
    public class UtilityDrumrollScroll : DrumrollScrollManager
    {
        [SerializeField] private GameObject _itemOriginal;

        public IEnumerator CreateDrumrollScroll_Coroutine(List<string> textList, int defaultIndex, Action<int> selectCallback, Action createCallback = null)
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
            for (int i = 0; i < textList.Count; i++)
            {
                GameObject item = _itemOriginal != null ? NGUITools.AddChild(root.gameObject, _itemOriginal) : NGUITools.AddChild(root.gameObject);
                item.SetActive(true);
                item.name = "Item" + i;
                UILabel label = item.GetComponentInChildren<UILabel>();
                // A label is added only to a bare item; a copy of a template that has no label
                // keeps none, and its text is dropped.
                if (label == null && _itemOriginal == null)
                {
                    label = item.AddComponent<UILabel>();
                }
                if (label != null)
                {
                    label.text = textList[i];
                }
                UtilityDrumrollItemCustomize customize = item.GetComponent<UtilityDrumrollItemCustomize>();
                if (customize != null)
                {
                    customize.OnInitialize(i);
                }
                items.Add(item);
            }
            // The template is hidden only after every copy is made, so it stays out of the roll
            // while its copies (Item0, Item1, ...) are left active.
            if (_itemOriginal != null)
            {
                _itemOriginal.SetActive(false);
            }
            yield return CreateDrumrollScroll_Coroutine(items, defaultIndex, selectCallback, createCallback);
        }
    }
}
