/*
 * Runs a picker of keyed items grouped in series. Callers fill it with Initialize, AddSeries and
 * AddItem. Open then records the favourite ids and builds one view per item that passes the series
 * and favourites filters, each view cloned from a hidden template. A tap either selects the item
 * and clears its new mark, or goes to a hook when the item can't be selected. Close compares the
 * favourites with those recorded at Open, sends the difference as a FavoriteTask and destroys the
 * views. Subclasses change the request kind, the button text, how favourites are read and
 * recorded, and what a non-selectable tap does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// The picker of emblems, titles and sleeves: items grouped in series, a series filter, a
    /// favourites filter, one selected item, "new" marks, and the favourites saved to the server
    /// when the picker closes.
    /// </summary>
    public class FilteringImageSelection : MonoBehaviour
    {

        /// <summary>One item of the picker.</summary>
        public class ItemData
        {
            /// <summary>
            /// Identifies the item for selection; only keys that parse as a long take part in
            /// favourites.
            /// </summary>
            public readonly string _key;
            public readonly int _seriesId;
            public readonly bool _isSelectable;
            public readonly List<string> _loadTexPathList;
            public readonly string _fetchTexPath;
            public readonly bool _isDisplaySprite;
            public readonly string _name;
            public readonly string[] _texts;
            /// <summary>
            /// Called each time IsNew is read, so the mark follows whatever state it reads. A null
            /// function means the item is never new.
            /// </summary>
            public readonly Func<bool> _isNewFunc;
            public readonly Action _unsetNew;
            public readonly Action<UITexture, ItemData> _initializeTexture;
            public int? CustomTextureItemId { get; private set; }
            /// <summary>
            /// The only settable flag on an item; the favourites filter, GetFavorites and
            /// SendFavoriteChanges all read it.
            /// </summary>
            public bool IsFavorite { get; set; }

            public ItemData(string key, int seriesId, bool isSelectable, List<string> loadTexPathList, string fetchTexPath, bool isDisplaySprite, string name, string[] texts, Func<bool> isNewFunc, Action unsetNew, Action<UITexture, ItemData> initializeTexture, int? customTextureItemId, bool isFavorite)
            {
                _key = key;
                _seriesId = seriesId;
                _isSelectable = isSelectable;
                // A null path list becomes an empty one, so readers need no null check.
                _loadTexPathList = loadTexPathList ?? new List<string>();
                _fetchTexPath = fetchTexPath;
                _isDisplaySprite = isDisplaySprite;
                _name = name;
                _texts = texts;
                _isNewFunc = isNewFunc;
                _unsetNew = unsetNew;
                _initializeTexture = initializeTexture;
                CustomTextureItemId = customTextureItemId;
                IsFavorite = isFavorite;
            }

            public bool IsNew
            {
                get { return _isNewFunc != null && _isNewFunc(); }
            }
        }

        /// <summary>A series (category) of items, for the filter.</summary>
        public class SeriesData
        {
            public int Id;
            public string Name;
        }

        [SerializeField] private UIGrid _itemGrid;
        [SerializeField] private FilteringImageSelectionItem _itemOriginal;
        [SerializeField] private UILabel _selectionButtonLabel;

        private readonly List<ItemData> _items = new List<ItemData>();
        private readonly List<SeriesData> _series = new List<SeriesData>();
        private readonly List<FilteringImageSelectionItem> _itemViews = new List<FilteringImageSelectionItem>();
        /// <summary>
        /// The favourite ids recorded at Open or at the last send; SendFavoriteChanges compares the
        /// current favourites against this set.
        /// </summary>
        private readonly HashSet<long> _favoritesAtOpen = new HashSet<long>();
        /// <summary>
        /// Null when nothing is selected; it is compared by reference with each view's Data.
        /// </summary>
        private ItemData _selectedItem;

        /// <summary>
        /// True during the frame in which Reset waits for the destroyed views to go.
        /// </summary>
        public bool IsDuringReset { get; private set; }

        /// <summary>The series shown, or null for all.</summary>
        public int? FilterSeriesId { get; set; }

        /// <summary>Only favourites are shown.</summary>
        public bool IsFavoriteOnly { get; set; }

        public IList<SeriesData> Series
        {
            get { return _series; }
        }

        // ---- what the kinds of pickers change ----

        protected virtual FavoriteTask.Kind TaskKind
        {
            get { return FavoriteTask.Kind.EMBLEM; }
        }

        protected virtual string SelectionButtonTextId
        {
            get { return "Profile_0047"; }
        }

        /// <summary>Records the favourite changes in the master data.</summary>
        protected virtual void UpdateFavoriteFlag(IEnumerable<long> added, IEnumerable<long> removed)
        {
            // Only items with numeric keys change. An id in added is checked before removed, so
            // key "12" in added becomes a favourite.
            foreach (ItemData item in _items)
            {
                long id;
                if (long.TryParse(item._key, out id))
                {
                    if (added.Contains(id))
                    {
                        item.IsFavorite = true;
                    }
                    else if (removed.Contains(id))
                    {
                        item.IsFavorite = false;
                    }
                }
            }
        }

        protected virtual IEnumerable<long> GetFavorites()
        {
            var favorites = new List<long>();
            foreach (ItemData item in _items)
            {
                long id;
                // Items whose keys don't parse as a long are left out, as in SendFavoriteChanges.
                if (item.IsFavorite && long.TryParse(item._key, out id))
                {
                    favorites.Add(id);
                }
            }
            return favorites;
        }

        /// <summary>What a tap on an item that can't be selected does; nothing by default.</summary>
        protected virtual void OnClickNonSelectableItem(ItemData data)
        {
        }

        // ---- building ----

        public void Initialize(int itemCount, int seriesCount)
        {
            _items.Clear();
            _series.Clear();
            // Capacity grows to the expected counts but never shrinks, so up to itemCount AddItem
            // calls add without reallocating.
            _items.Capacity = Math.Max(_items.Capacity, itemCount);
            _series.Capacity = Math.Max(_series.Capacity, seriesCount);
            // Only the selection is dropped here; the filters and the favourites recorded at Open
            // are kept.
            _selectedItem = null;
            if (_selectionButtonLabel != null)
            {
                _selectionButtonLabel.text = Data.SystemText.Get(SelectionButtonTextId);
            }
        }

        public void AddSeries(int seriesId, string name)
        {
            _series.Add(new SeriesData { Id = seriesId, Name = name });
        }

        public void AddItem(string key, int seriesId, bool isSelectable, string loadTexPath, string fetchTexPath, bool isDisplaySprite, string name, string[] texts, Func<bool> isNewFunc, Action unsetNew, Action<UITexture, ItemData> initializeTexture, int? customTextureItemId, bool isFavorite)
        {
            var paths = new List<string>();
            // A null or empty path gives an empty list rather than a list holding an empty path.
            if (!string.IsNullOrEmpty(loadTexPath))
            {
                paths.Add(loadTexPath);
            }
            AddItem(key, seriesId, isSelectable, paths, fetchTexPath, isDisplaySprite, name, texts, isNewFunc, unsetNew, initializeTexture, customTextureItemId, isFavorite);
        }

        public void AddItem(string key, int seriesId, bool isSelectable, List<string> loadTexPathList, string fetchTexPath, bool isDisplaySprite, string name, string[] texts, Func<bool> isNewFunc, Action unsetNew, Action<UITexture, ItemData> initializeTexture, int? customTextureItemId, bool isFavorite)
        {
            _items.Add(new ItemData(key, seriesId, isSelectable, loadTexPathList, fetchTexPath, isDisplaySprite, name, texts, isNewFunc, unsetNew, initializeTexture, customTextureItemId, isFavorite));
        }

        /// <summary>Clears every item and series, as before Initialize.</summary>
        public IEnumerator Reset()
        {
            // Views are destroyed first and the data is cleared one frame later; callers can yield
            // on this coroutine or poll IsDuringReset. Nothing is sent here, since only Close
            // sends favourite changes.
            IsDuringReset = true;
            ClearViews();
            yield return null;
            _items.Clear();
            _series.Clear();
            _selectedItem = null;
            FilterSeriesId = null;
            IsFavoriteOnly = false;
            IsDuringReset = false;
        }

        // ---- showing ----

        /// <summary>Shows the items that pass the filters and remembers the favourites.</summary>
        public void Open()
        {
            gameObject.SetActive(true);
            // The baseline comes from GetFavorites, which subclasses may override, while
            // SendFavoriteChanges reads the items' IsFavorite flags directly.
            _favoritesAtOpen.Clear();
            foreach (long id in GetFavorites())
            {
                _favoritesAtOpen.Add(id);
            }
            Refresh();
        }

        /// <summary>Hides the picker and sends the favourites changed since Open.</summary>
        public void Close()
        {
            // Sent before the views are destroyed and the object hidden; the request runs on
            // UIManager, so hiding this object does not stop it.
            SendFavoriteChanges();
            ClearViews();
            gameObject.SetActive(false);
        }

        public List<ItemData> GetDisplayItems()
        {
            // Both filters must pass. With FilterSeriesId 3 and IsFavoriteOnly true, only
            // favourites in series 3 are shown; a null series and false show every item.
            return _items.Where(item =>
                (!FilterSeriesId.HasValue || item._seriesId == FilterSeriesId.Value) &&
                (!IsFavoriteOnly || item.IsFavorite)).ToList();
        }

        public void Refresh()
        {
            // Existing views are destroyed first so that a refresh never duplicates them.
            ClearViews();
            if (_itemOriginal == null)
            {
                return;
            }
            // The template is hidden so it is not laid out or tapped as an item; each clone is
            // activated on its own.
            _itemOriginal.gameObject.SetActive(false);
            GameObject parent = _itemGrid != null ? _itemGrid.gameObject : gameObject;
            foreach (ItemData item in GetDisplayItems())
            {
                FilteringImageSelectionItem view = NGUITools.AddChild(parent, _itemOriginal.gameObject).GetComponent<FilteringImageSelectionItem>();
                view.gameObject.SetActive(true);
                view.SetItemData(item);
                view.SetSelected(item == _selectedItem);
                // Each click handler captures the item of its own view.
                ItemData target = item;
                UIEventListener.Get(view.gameObject).onClick = go => OnClickItem(target);
                _itemViews.Add(view);
            }
            if (_itemGrid != null)
            {
                // Repositioning after all the clones are added lays them out in the grid.
                _itemGrid.Reposition();
            }
        }

        // ---- selection ----

        public string GetSelectedItemKey()
        {
            return _selectedItem != null ? _selectedItem._key : null;
        }

        /// <summary>Selects the item of the key; an unknown key clears the selection.</summary>
        public void SelectItemWithKey(string key)
        {
            // No match gives null, which clears every selected mark. Unlike a tap, this does not
            // touch the new mark.
            _selectedItem = _items.FirstOrDefault(item => item._key == key);
            UpdateSelectedMarks();
        }

        public void OnClickItem(ItemData data)
        {
            // A tap on a non-selectable item leaves the current selection unchanged.
            if (!data._isSelectable)
            {
                OnClickNonSelectableItem(data);
                return;
            }
            _selectedItem = data;
            // The item's clear callback is called only when the item reads as new.
            if (data._unsetNew != null && data.IsNew)
            {
                data._unsetNew();
            }
            UpdateSelectedMarks();
        }

        private void UpdateSelectedMarks()
        {
            foreach (FilteringImageSelectionItem view in _itemViews)
            {
                // Only views currently shown are updated; items that are filtered out have no
                // view.
                view.SetSelected(view.Data == _selectedItem);
            }
        }

        private void ClearViews()
        {
            foreach (FilteringImageSelectionItem view in _itemViews)
            {
                // Unity's null check skips views that have already been destroyed elsewhere.
                if (view != null)
                {
                    Destroy(view.gameObject);
                }
            }
            _itemViews.Clear();
        }

        private void SendFavoriteChanges()
        {
            var now = new HashSet<long>();
            foreach (ItemData item in _items)
            {
                long id;
                if (item.IsFavorite && long.TryParse(item._key, out id))
                {
                    now.Add(id);
                }
            }
            // Favourites {1, 2} at Open and {2, 3} now give added {3} and removed {1}; when
            // nothing changed, nothing is sent.
            List<long> added = now.Where(id => !_favoritesAtOpen.Contains(id)).ToList();
            List<long> removed = _favoritesAtOpen.Where(id => !now.Contains(id)).ToList();
            if (added.Count == 0 && removed.Count == 0)
            {
                return;
            }
            // The flags are recorded before the request starts, and no result callback is passed
            // to it.
            UpdateFavoriteFlag(added, removed);
            FavoriteTask task = new FavoriteTask(TaskKind);
            task.SetParameter(added, removed);
            // Started on UIManager because Close deactivates this object straight afterwards,
            // which would stop a coroutine running on it.
            UIManager.GetInstance().StartCoroutine(Cute.Toolbox.NetworkManager.Connect(task, null));
            // The baseline becomes the sent state, so a later Close without further edits sends
            // nothing.
            _favoritesAtOpen.Clear();
            foreach (long id in now)
            {
                _favoritesAtOpen.Add(id);
            }
        }
    }
}
