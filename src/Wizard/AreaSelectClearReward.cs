/*
 * Shows one stage-clear reward in one of three layouts, chosen by goods type: a card object
 * borrowed from a shared pool, a sprite icon for the two currency types, or a loaded texture for
 * the other goods. Init must run first to hand over the card pool and the root that holds parked
 * cards. ShowReward then hides every layout, fills the one that matches and records the type.
 * GetRewardTransform reads that recorded type to return the element now on screen, and all layouts
 * share one count label that each Show method moves into place.
 */
using Cute;
using UnityEngine;

namespace Wizard
{
    internal class AreaSelectClearReward : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Each layout root is switched on or off as a whole by HideAllLayout; the attach point,
        /// sprite and texture inside them are what GetRewardTransform returns.
        /// </summary>
        [SerializeField] private GameObject _objLayoutCard = null;
        [SerializeField] private GameObject _objAttachCard = null;
        [SerializeField] private UISprite _spriteCardAcquiredMask = null;
        [SerializeField] private GameObject _objLayoutSprite = null;
        [SerializeField] private UISprite _spriteGoods = null;
        [SerializeField] private GameObject _objLayoutTexture = null;
        [SerializeField] private UITexture _textureGoods = null;
        /// <summary>
        /// Shared count label; each Show method moves it to the card or default position before
        /// showing it, and ShowTexture hides it for every type but Item.
        /// </summary>
        [SerializeField] private UILabel _labelNum = null;

        /// <summary>
        /// Set at the end of ShowReward even for types that no layout handles, so
        /// GetRewardTransform returns null for those.
        /// </summary>
        public UserGoods.Type RewardGoodsType { get; private set; }

        #endregion

        #region Constants

        /// <summary>
        /// Size, local position and local rotation applied to the goods texture for one goods type.
        /// </summary>
        private class TextureTransformParam
        {
            public int Width { get; private set; }
            public int Height { get; private set; }
            public Vector3 Position { get; private set; }
            public Quaternion Rotation { get; private set; }

            public TextureTransformParam(int width, int height, Vector3 position, Quaternion rotation)
            {
                this.Width = width;
                this.Height = height;
                this.Position = position;
                this.Rotation = rotation;
            }
        }

        /// <summary>
        /// Holds exactly the five types that ShowReward sends to ShowTexture, so the lookup there
        /// finds an entry for each; a Sleeve, for example, becomes 80 by 108, shifted 12 units
        /// right and up and rotated by -15 degrees about z.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<UserGoods.Type, TextureTransformParam> USERGOODS_TEXTURE_LAYOUT_DICT = new System.Collections.Generic.Dictionary<UserGoods.Type, TextureTransformParam>() {
            { UserGoods.Type.Item, new TextureTransformParam(80, 80, Vector3.zero, Quaternion.identity) },
            { UserGoods.Type.Sleeve, new TextureTransformParam(80, 108, new Vector3(12f, 12f, 0f), Quaternion.Euler(0.0f, 0.0f, -15f)) },
            { UserGoods.Type.Emblem, new TextureTransformParam(80, 80, Vector3.zero, Quaternion.identity) },
            { UserGoods.Type.Degree, new TextureTransformParam(169, 43, new Vector3(44f, -10f, 0f), Quaternion.identity) },
            { UserGoods.Type.Skin, new TextureTransformParam(100, 80, Vector3.zero, Quaternion.identity) },
        };

        private readonly Quaternion CARDOBJECT_ROTATION_QUATERNION = new Quaternion(0f, 0f, 0f, 0f);
        /// <summary>
        /// Tint for acquired rewards: 144 out of 255 on each color channel, fully opaque.
        /// </summary>
        private readonly Color32 ACQUIRED_GRAY_COLOR = new Color32(0x90, 0x90, 0x90, 0xff);
        private readonly Vector3 DEFAULT_NUM_POSITION = new Vector3(48, -25, 0);
        /// <summary>
        /// With a card the count label sits 18 units further right than with a sprite or texture
        /// reward.
        /// </summary>
        private readonly Vector3 CARD_NUM_POSITION = new Vector3(66, -25, 0);

        /// <summary>
        /// Offsets from the card frame's depth, used only for acquired cards: with a frame at depth
        /// 10 the mask gets 9 and the card art gets 8, so the frame draws over the mask and the
        /// mask draws over the art.
        /// </summary>
        private const int MASK_DEPTHOFFSET_FROM_FRAME = -1;
        private const int CARD_DEPTHOFFSET_FROM_FRAME = -2;

        #endregion

        #region Private

        /// <summary>
        /// Card objects supplied by the caller; ShowCard looks them up by id and reparents them
        /// here, and no card object is created in this class.
        /// </summary>
        private System.Collections.Generic.List<UIBase_CardManager.CardObjData> _cardObjList = null;
        /// <summary>
        /// Parent that the previously shown card is moved back under, inactive, before another card
        /// is displayed.
        /// </summary>
        private GameObject _cardObjEvacuationRoot = null;

        /// <summary>
        /// Card now parented under the attach point, or null before the first card is shown.
        /// </summary>
        private GameObject _displayedCardObj = null;

        #endregion

        #region Public Initialize/Enable

        /// <summary>
        /// Initialize.
        /// </summary>
        public void Init(System.Collections.Generic.List<UIBase_CardManager.CardObjData> cardObjList, UnityEngine.GameObject cardObjEvacuationRoot)
        {
            // Only stores the references; ShowCard and GetCardObjData read them, so Init has to
            // run before any card reward is shown.
            this._cardObjList = cardObjList;
            this._cardObjEvacuationRoot = cardObjEvacuationRoot;

            HideAllLayout();
        }

        /// <summary>
        /// Show Rewards.
        /// </summary>
        public void ShowReward(UserGoods.Type goodsType, long goodsId, int goodsCount,  bool isAcquired)
        {
            // Clears whichever layout the previous call left active, so only the branch chosen
            // below stays visible.
            HideAllLayout();

            switch (goodsType)
            {
                case UserGoods.Type.Card:
                    ShowCard((int)goodsId, goodsCount, isAcquired);
                    break;
                case UserGoods.Type.Rupy:
                case UserGoods.Type.RedEther:
                    ShowSprite(goodsType, goodsCount, isAcquired);
                    break;
                case UserGoods.Type.Item:
                case UserGoods.Type.Sleeve:
                case UserGoods.Type.Emblem:
                case UserGoods.Type.Degree:
                case UserGoods.Type.Skin:
                    ShowTexture(goodsType, goodsId, goodsCount, isAcquired);
                    break;
                // Any other type gets no layout, which leaves the slot empty.
                default:
                    break;
            }

            this.RewardGoodsType = goodsType;
        }

        #endregion

        #region Public Getter

        /// <summary>
        /// Returns the element of the layout chosen by the last ShowReward; before any call the
        /// property holds the default value of UserGoods.Type.
        /// </summary>
        public Transform GetRewardTransform()
        {
            switch (this.RewardGoodsType)
            {
                case UserGoods.Type.Card:
                    return this._objAttachCard.transform;
                case UserGoods.Type.Rupy:
                case UserGoods.Type.RedEther:
                    return this._spriteGoods.transform;
                case UserGoods.Type.Item:
                case UserGoods.Type.Sleeve:
                case UserGoods.Type.Emblem:
                case UserGoods.Type.Degree:
                case UserGoods.Type.Skin:
                    return this._textureGoods.transform;
                default:
                    return null;
            }
        }

        #endregion

        #region Display Layout

        /// <summary>
        /// Hide all layouts
        /// </summary>
        private void HideAllLayout()
        {
            this._objLayoutCard.SetActive(false);
            this._objLayoutSprite.SetActive(false);
            this._objLayoutTexture.SetActive(false);
        }

        /// <summary>
        /// Show Card.
        /// </summary>
        /// <param name="cardId">Card id</param>
        private void ShowCard(int cardId, int cardCount, bool isAcquired)
        {
            // return card to evacuation
            if (this._displayedCardObj != null)
            {
                // Parks the card from the previous call, hidden, under the evacuation root so that
                // it no longer sits under this slot.
                this._displayedCardObj.SetActive(false);
                this._displayedCardObj.transform.SetParent(this._cardObjEvacuationRoot.transform);
            }
            this._objLayoutCard.SetActive(true);

            UIBase_CardManager.CardObjData cardObjectData = this.GetCardObjData(cardId);
            // An id that is not in the pool hides the card layout again and shows nothing; the
            // earlier card has already been parked above.
            if (cardObjectData == null)
            {
                this._objLayoutCard.SetActive(false);
                return;
            }

            this._displayedCardObj = cardObjectData.CardObj;


            // SetParent keeps the world placement, so the local position and scale are reset
            // afterwards and the rotation is set, seating the card on the attach point.
            this._displayedCardObj.transform.SetParent(this._objAttachCard.transform);
            this._displayedCardObj.transform.localPosition = Vector3.zero;
            this._displayedCardObj.transform.localScale = Vector3.one;
            this._displayedCardObj.transform.rotation = this.CARDOBJECT_ROTATION_QUATERNION;

            this._displayedCardObj.SetActive(true);
            CardListTemplate cardListTemplate = this._displayedCardObj.GetComponent<CardListTemplate>();
            cardListTemplate._newLabel.gameObject.SetActive(false);

            // The count is passed as the only argument to system text Common_0040.
            this._labelNum.text = Data.SystemText.Get("Common_0040", new string[] { cardCount.ToString() });
            this._labelNum.transform.localPosition = this.CARD_NUM_POSITION;
            this._labelNum.gameObject.SetActive(true);

            // The mask is shown or hidden on every call, and the card is greyed only when the
            // reward is acquired.
            this._spriteCardAcquiredMask.gameObject.SetActive(isAcquired);
            // Grayscale when acquired.
            UIManager.SetObjectToGrey(this._displayedCardObj, isAcquired);


            // Fix Draw order
            if (isAcquired)
            {
                // Depths and the collider are changed only for acquired cards; a card that is not
                // acquired keeps the depths it already had.
                this._spriteCardAcquiredMask.depth = cardListTemplate._frameSprite.depth + MASK_DEPTHOFFSET_FROM_FRAME;
                cardListTemplate._cardTexture.depth = cardListTemplate._frameSprite.depth + CARD_DEPTHOFFSET_FROM_FRAME;

                BoxCollider collider = this._displayedCardObj.GetComponent<BoxCollider>();
                collider.enabled = true;
            }
        }

        /// <summary>
        /// Get carData.
        /// </summary>
        /// <param name="cardId">Card id</param>
        UIBase_CardManager.CardObjData GetCardObjData(int cardId)
        {
            // Linear search of the pool that returns the first non-null entry whose ids equals
            // cardId, or null when nothing matches or the pool is empty.
            for (int i = 0; i < this._cardObjList.Count; i += 1)
            {
                UIBase_CardManager.CardObjData data = this._cardObjList[i];
                if (data != null && data.ids == cardId)
                {
                    return data;
                }
            }
            return null;
        }

        /// <summary>
        /// Show sprite.
        /// </summary>
        void ShowSprite(UserGoods.Type goodsType, int goodsCount, bool isAcquired)
        {
            // The icon name comes from the goods type cast to int; the count label takes the
            // default position and the tint marks acquisition.
            this._objLayoutSprite.SetActive(true);
            this._spriteGoods.spriteName = AreaSelInfo.GetPresentItemSpriteName((int)goodsType);
            this._spriteGoods.gameObject.SetActive(true);
            this._labelNum.text = Data.SystemText.Get("Common_0040", new string[] { goodsCount.ToString() });
            this._labelNum.transform.localPosition = this.DEFAULT_NUM_POSITION;
            this._labelNum.gameObject.SetActive(true);

            this._spriteGoods.color = this.GetAcquiredColor(isAcquired);
        }

        /// <summary>
        /// Show texture.
        /// </summary>
        void ShowTexture(UserGoods.Type goodsType, long goodsId, int goodsCount, bool isAcquired)
        {
            // Loads the texture before the per-type layout is applied; the dictionary lookup
            // cannot fail because only the five mapped types reach this method.
            this._objLayoutTexture.SetActive(true);
            InitializeGoodsTexture(this._textureGoods, goodsType, goodsId);
            TextureTransformParam layoutParam = this.USERGOODS_TEXTURE_LAYOUT_DICT[goodsType];
            this._textureGoods.width = layoutParam.Width;
            this._textureGoods.height = layoutParam.Height;
            this._textureGoods.transform.localPosition = layoutParam.Position;
            this._textureGoods.transform.localRotation = layoutParam.Rotation;

            // Only Item rewards show a count; sleeves, emblems, degrees and skins hide the label.
            if (goodsType == UserGoods.Type.Item)
            {
                this._labelNum.text = Data.SystemText.Get("Common_0040", new string[] { goodsCount.ToString() });
                this._labelNum.transform.localPosition = this.DEFAULT_NUM_POSITION;
                this._labelNum.gameObject.SetActive(true);
            }
            else
            {
                this._labelNum.gameObject.SetActive(false);
            }

            this._textureGoods.color = this.GetAcquiredColor(isAcquired);
        }

        /// <summary>
        /// Initialize item icon.
        /// </summary>
        private void InitializeGoodsTexture(UITexture texture, UserGoods.Type goodsType, long goodsId)
        {
            // If the path is still empty at the end, nothing is loaded here: Degree draws through
            // DegreeHelper instead, and an unhandled type leaves the texture as it was.
            string texturePath = string.Empty;
            switch (goodsType)
            {
                case UserGoods.Type.Sleeve:
                    {
                        long sleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(goodsId);
                        texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(sleeveId.ToString(), ResourcesManager.AssetLoadPathType.SleeveTexture, true);
                        break;
                    }
                case UserGoods.Type.Emblem:
                    {
                        texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(goodsId.ToString(), ResourcesManager.AssetLoadPathType.Emblem_M, true);
                        break;
                    }
                case UserGoods.Type.Degree:
                    {
                        DegreeHelper.InitializeDegree(texture, goodsId, DegreeHelper.DegreeType.SMALL);
                        break;
                    }
                case UserGoods.Type.Skin:
                    {
                        texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(goodsId.ToString(), ResourcesManager.AssetLoadPathType.ClassCharaSkinThumbnail,true);
                        break;
                    }
                case UserGoods.Type.Item:
                    {
                        // Matches on the master item's UserGoodsId; with no match the method
                        // returns early and the texture keeps what it showed before.
                        Item item = Data.Master.ItemList.Find((Item data) => data.UserGoodsId == goodsId);
                        if (item == null) return;

                        texturePath = Cute.Toolbox.ResourcesManager.GetAssetTypePath(item.thumbnail, ResourcesManager.AssetLoadPathType.Item, true);
                        break;
                    }
                default:
                    break;
            }

            if (!string.IsNullOrEmpty(texturePath))
            {
                var textureObject = Cute.Toolbox.ResourcesManager.LoadObject<Texture>(texturePath, true);
                texture.mainTexture = textureObject;
                // Any material left by a premium sleeve is cleared here and set again below only
                // when the new reward is itself a premium sleeve.
                this._textureGoods.material = null;
                this._textureGoods.gameObject.SetActive(true);
                // for SleeveAnimeTex
                if (goodsType == UserGoods.Type.Sleeve)
                {
                    long sleeveId = Cute.Toolbox.ResourcesManager.GetExistingSleeveId(goodsId);
                    var masterSleeve = Data.Master.SleeveMgr.Get(sleeveId);

                    //プレミアムスリーブの場合はアニメスリーブ用のシェーダーでテクスチャスロットを必要数取得する
                    if (masterSleeve.IsPremiumSleeve)
                    {
                        // Runs after the plain texture has been assigned above, keyed by the
                        // master sleeve_id.
                        UIManager.GetInstance().getUIBase_CardManager().SetSleeveTexture(this._textureGoods, masterSleeve.sleeve_id);
                    }
                }
            }
        }

        /// <summary>
        /// Grey tint for acquired rewards and white otherwise, shared by the sprite and texture
        /// layouts.
        /// </summary>
        private Color32 GetAcquiredColor(bool isAcquired)
        {
            if (isAcquired)
            {
                return ACQUIRED_GRAY_COLOR;
            }

            return Color.white;
        }

        #endregion
    }
}
