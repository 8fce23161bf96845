/*
 * @file 	ログインボーナス用アイテム
 * @date	2014/12/24(水)
 * @memo	プレハブ名 : Prefab/LoginBonusItem.prefab
 */
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
    /// <summary>
    /// A single reward cell: it shows the reward's texture and count, tints both and shows an
    /// "obtained" label when marked obtained, and shows a "next" label when marked next.
    /// </summary>
    public class Item : MonoBehaviour
    {
        [SerializeField]
        private UITexture _texture;

        [SerializeField]
        private UILabel _label_count;

        [SerializeField]
        private UILabel _label_obtained;

        [SerializeField]
        private UILabel _label_next;

        /// <summary>
        /// Colors used while obtained. SetObtain(false) restores the prefab colors captured in
        /// Awake.
        /// </summary>
        [SerializeField]
        private Color _color_textureOnObtained;

        [SerializeField]
        private Color _color_countOnObtained;

        public Reward Reward { get; private set; }

        public UITexture Texture { get { return _texture; } }

        private bool _isObtained;
        private bool _isNext;

        /// <summary>
        /// The prefab's own colors, saved in Awake so the obtained tint can be undone.
        /// </summary>
        private Color _color_texture;
        private Color _color_count;

        void Awake()
        {
            SystemText SystemText = Data.SystemText;

            _label_obtained.gameObject.SetActive(false);
            _label_obtained.text = SystemText.Get("LoginBonus_0001");   //"獲得済"

            _label_next.gameObject.SetActive(false);
            _label_next.text = SystemText.Get("LoginBonus_0004");   //"次回"

            _color_texture = _texture.color;
            _color_count = _label_count.color;
        }

        /// <summary>
        /// Awake must run first, because SetObtain relies on the colors it saves. The count label
        /// shows reward.num.
        /// </summary>
        public void Initialize(Reward reward, Texture texture, bool isObtained)
        {
            this.Reward = reward;
            _texture.mainTexture = texture;
            _label_count.text = reward.num.ToString();

            SetObtain(isObtained);
            SetNext(false);
        }

        public void SetObtain(bool isObtained)
        {
            // The early return applies the look only on a change. The flags start false, which
            // matches the prefab's unobtained look and its labels hidden in Awake, so
            // Initialize(…, false) on a fresh item changes nothing.
            if (_isObtained == isObtained)
                return;

            _isObtained = isObtained;
            _label_obtained.gameObject.SetActive(_isObtained);
            _texture.color = (_isObtained ? _color_textureOnObtained : _color_texture);
            _label_count.color = (_isObtained ? _color_countOnObtained : _color_count);
        }

        public void SetNext(bool isNext)
        {
            // As with SetObtain, the label is toggled only when the state changes.
            if (_isNext == isNext)
                return;

            _isNext = isNext;
            _label_next.gameObject.SetActive(isNext);
        }
    }
}
