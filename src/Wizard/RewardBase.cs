/*
 * Builds the cells of a reward dialog. The AddReward overloads turn three reward shapes into a
 * goods type, id and count. Each cell is cloned from a template, or is a bare object when there is
 * none. Its name label, count label and icon are filled only where the cell has them. Every cell
 * is recorded in _rewardObjectInfoList. One of the EndCreate methods must run after the last
 * AddReward: it hides the labels in icon-only mode, lays the grid out and closes the in-scene
 * loading. AllInEndCreate and SetOnlyIconEndCreate both end by calling EndCreate, so a caller uses
 * just one of the three. A card cell opens the card details when clicked, but only if
 * SetCardDetailUI has set a view.
 */
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
    /// <summary>
    /// The contents of a reward dialog: one cell (icon, name and count) per goods, laid out in a
    /// grid once EndCreate is called. Card cells open the card details when a card detail view is
    /// given.
    /// </summary>
    public class RewardBase : MonoBehaviour
    {
        /// <summary>
        /// Indexes into a cell's labels and textures arrays: label 0 is the name, label 1 the
        /// count, texture 0 the icon.
        /// </summary>
        private const int LABEL_NAME = 0;
        private const int LABEL_NUM = 1;
        private const int TEXTURE_ICON = 0;

        [SerializeField] private UIGrid _grid;
        [SerializeField] private NguiObjs _rewardItemOriginal;
        [SerializeField] private UILabel _rewardLabel;
        [SerializeField] private UILabel _titleLabel;
        [SerializeField] private GameObject _myPageLayerCamera;

        /// <summary>
        /// One entry per added cell, in the order added; the EndCreate methods walk it to hide
        /// labels or scale cells.
        /// </summary>
        public List<RewardObjectInfo> _rewardObjectInfoList = new List<RewardObjectInfo>();

        private CardDetailUI _cardDetailUI;
        /// <summary>
        /// Set only by SetOnlyIconEndCreate; it stays set, so any later EndCreate also hides the
        /// labels.
        /// </summary>
        private bool _isOnlyIcon;

        public NguiObjs AddReward(ReceivedReward reward)
        {
            return AddReward((UserGoods.Type)reward.reward_type, reward.rewardUserGoodsId, reward.reward_count);
        }

        public NguiObjs AddReward(Reward reward)
        {
            return AddReward(reward.UserGoodsData.GoodsType, reward.UserGoodsData.Id, reward.num);
        }

        public NguiObjs AddReward(ShopCommonRewardInfo reward)
        {
            return AddReward((UserGoods.Type)reward.Type, reward.UserGoodsId, reward.Num);
        }

        /// <summary>Adds one cell for the goods and gives its objects for the caller's touches.</summary>
        public NguiObjs AddReward(UserGoods.Type type, long goodsId, int num)
        {
            // Without a grid, cells are parented to this object and are not laid out.
            GameObject parent = _grid != null ? _grid.gameObject : gameObject;
            NguiObjs objs;
            if (_rewardItemOriginal != null)
            {
                objs = NGUITools.AddChild(parent, _rewardItemOriginal.gameObject).GetComponent<NguiObjs>();
                // The clone keeps the template's active state, so it is switched on here.
                objs.gameObject.SetActive(true);
            }
            else
            {
                // A bare cell is named from the count before adding: the third cell becomes
                // "Reward2". Its new NguiObjs holds no filled labels or textures, so the guarded
                // fills below skip it.
                GameObject cell = NGUITools.AddChild(parent);
                cell.name = "Reward" + _rewardObjectInfoList.Count;
                objs = cell.AddComponent<NguiObjs>();
            }
            string name = UserGoods.getUserGoodsName(type, goodsId);
            if (objs.labels != null && objs.labels.Length > LABEL_NAME && objs.labels[LABEL_NAME] != null)
            {
                objs.labels[LABEL_NAME].text = name;
            }
            if (objs.labels != null && objs.labels.Length > LABEL_NUM && objs.labels[LABEL_NUM] != null)
            {
                // Written as a multiplication sign and the count, so 3 shows as "×3".
                objs.labels[LABEL_NUM].text = "×" + num;
            }
            if (objs.textures != null && objs.textures.Length > TEXTURE_ICON && objs.textures[TEXTURE_ICON] != null)
            {
                string path = UserGoods.GetUserGoodsImageName(type, goodsId);
                // The cast gives null when the loaded object is not a texture, which leaves the
                // icon empty.
                objs.textures[TEXTURE_ICON].mainTexture = Cute.Toolbox.ResourcesManager.LoadObject(path, true, false) as Texture;
            }
            if (type == UserGoods.Type.Card)
            {
                // AddMissingComponent reuses a CharIdx the template already carries. The goods id
                // is narrowed to int for the card id.
                NGUITools.AddMissingComponent<CharIdx>(objs.gameObject).SetCardId((int)goodsId);
                // Replaces any click handler on the cell; OpenCardDetail does nothing until
                // SetCardDetailUI has set a view.
                UIEventListener.Get(objs.gameObject).onClick = OpenCardDetail;
            }
            _rewardObjectInfoList.Add(new RewardObjectInfo(type, objs));
            return objs;
        }

        /// <summary>
        /// Lays the cells out; call it after the last AddReward. The content is in: the in-scene
        /// loading that the dialog's caller opened before building it closes.
        /// </summary>
        public void EndCreate()
        {
            if (_isOnlyIcon)
            {
                foreach (RewardObjectInfo info in _rewardObjectInfoList)
                {
                    SetLabelsActive(info.ObjectData, false);
                }
            }
            if (_grid != null)
            {
                _grid.Reposition();
            }
            // Runs even when no cell was added, so the loading is still closed.
            UIManager.GetInstance().closeInSceneCenterLoading();
        }

        /// <summary>Lays all cells on one line, scaled, with the cell width changed by the adjust.</summary>
        public void AllInEndCreate(float scale, float cellWidthAdjust = 0f)
        {
            if (_grid != null)
            {
                // The width change adds to the current cell width, so each call adds its adjust
                // again. A maxPerLine of 0 lets the grid put every cell on one line.
                _grid.cellWidth += cellWidthAdjust;
                _grid.maxPerLine = 0;
            }
            foreach (RewardObjectInfo info in _rewardObjectInfoList)
            {
                // Only x and y are scaled; z stays 1.
                info.ObjectData.transform.localScale = new Vector3(scale, scale, 1f);
            }
            EndCreate();
        }

        /// <summary>Cells show their icons only (no names or counts).</summary>
        public void SetOnlyIconEndCreate(bool isOnlyIcon)
        {
            _isOnlyIcon = isOnlyIcon;
            EndCreate();
        }

        public void ChangeRewardTextureSize(NguiObjs rewardObjs, int width, int height)
        {
            // Quietly skips cells that have no icon texture, such as bare cells.
            if (rewardObjs == null || rewardObjs.textures == null || rewardObjs.textures.Length <= TEXTURE_ICON)
            {
                return;
            }
            UITexture texture = rewardObjs.textures[TEXTURE_ICON];
            if (texture != null)
            {
                texture.width = width;
                texture.height = height;
            }
        }

        public void SetCardDetailUI(CardDetailUI cardDetailUI)
        {
            _cardDetailUI = cardDetailUI;
        }

        public void SetActiveRewardLabel(bool isActive)
        {
            if (_rewardLabel != null)
            {
                _rewardLabel.gameObject.SetActive(isActive);
            }
        }

        public void SetTitleLabel(bool isActive, string text)
        {
            if (_titleLabel == null)
            {
                return;
            }
            _titleLabel.gameObject.SetActive(isActive);
            // A null text is shown as empty, and the label is still switched on or off.
            _titleLabel.text = text ?? string.Empty;
        }

        public void SetActiveMyPageLayerCamera(bool isActive)
        {
            if (_myPageLayerCamera != null)
            {
                _myPageLayerCamera.SetActive(isActive);
            }
        }

        private void OpenCardDetail(GameObject cardCell)
        {
            if (_cardDetailUI != null)
            {
                // The clicked cell carries the CharIdx set in AddReward, which holds the card's
                // id.
                _cardDetailUI.OnPushCardDetailOn(cardCell);
            }
        }

        private static void SetLabelsActive(NguiObjs objs, bool isActive)
        {
            if (objs.labels == null)
            {
                return;
            }
            foreach (UILabel label in objs.labels)
            {
                if (label != null)
                {
                    label.gameObject.SetActive(isActive);
                }
            }
        }
    }
}
