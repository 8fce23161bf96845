using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// A drum roll of given objects: they stand in a column, the one at the centre is selected,
    /// the others tilt and fade with their distance from it. Selecting moves the roll and tells
    /// the select callback; a tap on an item other than the selected one tells the click callback.
    /// </summary>
    public class DrumrollScrollManager : MonoBehaviour
    {
        private const float MAX_ANGLE = 60f;
        private const float FADE_PER_STEP = 0.35f;

        [SerializeField] protected float _itemInterval = 100f;
        [SerializeField] protected Transform _itemRoot;
        [SerializeField] protected bool _isHorizontal;

        private readonly List<GameObject> _itemList = new List<GameObject>();
        private Action<int> _selectCallback;
        private Action<int> _clickCallback;

        public List<GameObject> ItemList
        {
            get { return _itemList; }
        }

        public int CurrentIndex { get; private set; }

        public bool IsCreated { get; private set; }

        /// <summary>
        /// Lines the objects up under the roll with the one of initIndex at the centre, then tells
        /// onFinish once laid out (the select callback only on a later move: callers select initIndex themselves).
        /// </summary>
        public IEnumerator CreateDrumrollScroll_Coroutine(List<GameObject> items, int initIndex, Action<int> selectCallback = null, Action onFinish = null, Action<int> clickCallback = null)
        {
            IsCreated = false;
            _itemList.Clear();
            _selectCallback = selectCallback;
            _clickCallback = clickCallback;
            Transform root = _itemRoot != null ? _itemRoot : transform;
            for (int i = 0; i < items.Count; i++)
            {
                GameObject item = items[i];
                if (item.transform.parent != root)
                {
                    item.transform.parent = root;
                    item.transform.localScale = Vector3.one;
                }
                int index = i;
                UIEventListener.Get(item).onClick = go => OnClickItem(index);
                _itemList.Add(item);
            }
            yield return null;
            CurrentIndex = Mathf.Clamp(initIndex, 0, Math.Max(0, _itemList.Count - 1));
            Layout();
            IsCreated = true;
            if (onFinish != null)
            {
                onFinish();
            }
        }

        /// <summary>Moves the roll to the item and tells the select callback if it changed.</summary>
        public void Select(int index)
        {
            if (_itemList.Count == 0)
            {
                return;
            }
            index = Mathf.Clamp(index, 0, _itemList.Count - 1);
            if (index == CurrentIndex)
            {
                return;
            }
            CurrentIndex = index;
            Layout();
            if (_selectCallback != null)
            {
                _selectCallback(CurrentIndex);
            }
        }

        public void Prev()
        {
            Select(CurrentIndex - 1);
        }

        protected virtual void OnClickItem(int index)
        {
            if (_clickCallback != null && index != CurrentIndex)
            {
                _clickCallback(index);
            }
            Select(index);
        }

        /// <summary>Places each item by its distance from the selected one.</summary>
        protected void Layout()
        {
            for (int i = 0; i < _itemList.Count; i++)
            {
                float offset = (i - CurrentIndex) * _itemInterval;
                Transform item = _itemList[i].transform;
                item.localPosition = _isHorizontal ? new Vector3(offset, 0f, 0f) : new Vector3(0f, -offset, 0f);
                float angle = Mathf.Clamp((i - CurrentIndex) * 20f, -MAX_ANGLE, MAX_ANGLE);
                byte alpha = (byte)(255 * Mathf.Clamp01(1f - Mathf.Abs(i - CurrentIndex) * FADE_PER_STEP));
                OnUpdateItem(_itemList[i], i, angle, new Color32(255, 255, 255, alpha));
            }
        }

        protected virtual void OnUpdateItem(GameObject item, int index, float angle, Color32 color)
        {
            UtilityDrumrollItemCustomize customize = item.GetComponent<UtilityDrumrollItemCustomize>();
            if (customize != null)
            {
                customize.OnUpdate(angle, color);
            }
        }
    }
}
