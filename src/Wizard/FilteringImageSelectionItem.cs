using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// One cell of a FilteringImageSelection: the item's picture, name, "new" and favourite marks
    /// and the selection frame.
    /// </summary>
    public class FilteringImageSelectionItem : MonoBehaviour
    {
        [SerializeField] protected UITexture _texture;
        [SerializeField] protected UILabel _nameLabel;
        [SerializeField] protected GameObject _newMark;
        [SerializeField] protected GameObject _favoriteMark;
        [SerializeField] protected GameObject _selectedFrame;
        [SerializeField] protected GameObject _notSelectableCover;

        public FilteringImageSelection.ItemData Data { get; private set; }

        public void SetItemData(FilteringImageSelection.ItemData data)
        {
            Data = data;
            if (_nameLabel != null)
            {
                _nameLabel.text = data._name ?? string.Empty;
            }
            SetActive(_newMark, data.IsNew);
            SetActive(_favoriteMark, data.IsFavorite);
            SetActive(_notSelectableCover, !data._isSelectable);
            SetTexture(data);
        }

        /// <summary>
        /// Draws the item's picture: the item's own drawing if it has one, else the first texture
        /// of its paths.
        /// </summary>
        public virtual void SetTexture(FilteringImageSelection.ItemData data)
        {
            if (_texture == null)
            {
                return;
            }
            if (data._initializeTexture != null)
            {
                data._initializeTexture(_texture, data);
                return;
            }
            if (data._loadTexPathList.Count > 0)
            {
                _texture.mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(data._loadTexPathList[0], true, false) as Texture;
            }
        }

        public void SetSelected(bool isSelected)
        {
            SetActive(_selectedFrame, isSelected);
        }

        private static void SetActive(GameObject obj, bool active)
        {
            if (obj != null)
            {
                obj.SetActive(active);
            }
        }
    }
}
