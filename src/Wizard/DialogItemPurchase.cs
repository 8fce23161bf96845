/*
 * Builds and shows a shop dialog that lists item purchases, and runs the buy flow for each item.
 * DialogItemPurchase instantiates ItemPurchase and opens the dialog window only after ItemPurchase
 * reports that its view is ready. ItemPurchase requests the purchase list and preloads each item's
 * texture, plus a card pack icon for items priced in card pack tickets. It then builds a recycling
 * scroll view of plates. A buy press opens a confirm popup and sends the buy request. On success
 * the list is requested again, and the plates are rebuilt only when the list changed. Loaded asset
 * paths are kept in one list, so they are not loaded twice and are released on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;
using UnityEngine;
using Wizard.Scripts.Network.Data;
using Wizard.Scripts.Network.Data.TaskData.ItemPurchase;

namespace Wizard
{
    public class DialogItemPurchase : MonoBehaviour
    {
        #region インスペクタ

        [SerializeField]
        ItemPurchase itemPurchaseOriginal;

        #endregion

        /// <summary>
        /// The dialog is created inside the callback. It therefore opens only after the item list
        /// has been fetched and the plates built, or after the empty-list label has been shown.
        /// </summary>
        public void CreateItemPurcahseDialog()
        {
            var itemDialog = Instantiate(itemPurchaseOriginal);
            itemDialog.Init(
                () => {
                    DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);
                    dialog.SetSize( DialogBase.Size.XL );
                    dialog.SetObj( itemDialog.gameObject );
                    dialog.SetTitleLabel( Data.SystemText.Get( "Shop_0128" ) );
                    dialog.SetButtonLayout( DialogBase.ButtonLayout.CloseBtn );});
        }
    }

    /// <summary>
    /// Holds the item list, the plates that show it and the asset paths it has loaded. Init must be
    /// called after instantiation to start the list request.
    /// </summary>
    public class ItemPurchase : MonoBehaviour
    {
        #region インスペクタ

        [SerializeField] UILabel _redEtherLabel;
        [SerializeField] UILabel _premierOrbOrbPieceLabel;
        [SerializeField] UIScrollView _scrollView;
        [SerializeField] UIWrapContent _wrapContent;
        [SerializeField] UIScrollBarWrapContent _scrollBarWrapContent;
        [SerializeField] WrapContentsScrollBarSize _wrapContentScrollBarSize;
        [SerializeField] GameObject _itemPlateOriginal;
        [SerializeField] PurchaseConfirm _prefabConfirmDialog;
        [SerializeField] UILabel _labelNoItem;

        #endregion

        /// <summary>
        /// The most plates created for a multi-item list. With 8 items only 5 plates exist, and the
        /// wrap content recycles them as the list scrolls.
        /// </summary>
        const int PRODUCT_SCROLL_OBJECT_NUM = 5;
        /// <summary>
        /// Panel depth given to the success popup after a purchase.
        /// </summary>
        const int DEPTH_PURCHASE_SUCCESS_DIALOG = 100;
        List<ItemPurchasePlate> _plateList = new List<ItemPurchasePlate>();
        /// <summary>
        /// Asset paths already loaded by LoadImages. They are used to skip reloading, and
        /// UnloadImages releases them.
        /// </summary>
        List<string> _loadedResourceList = new List<string>();
        List<ItemPurchaseData> _itemDataList;
        /// <summary>
        /// Item chosen in the confirm popup. It is kept so the success handler can show its name
        /// after the buy request returns.
        /// </summary>
        ItemPurchaseData _purchaseItemData;

        /// <summary>
        /// Deactivating the plate original makes every plate cloned from it start inactive until
        /// CreateScrollView activates it. The currency labels are set now from local data and again
        /// after each purchase.
        /// </summary>
        public void Init(Action onInitFinCallBack)
        {
            _labelNoItem.gameObject.SetActive(false);
            _itemPlateOriginal.gameObject.SetActive(false);
            _scrollBarWrapContent.m_WrapContents = _wrapContent;
            StartConnectItemPurchaseInfo( (code) => {
                // The list is read from shared data inside the info request's callback, and only
                // then is the view built.
                _itemDataList = Data.ItemPurchaseInfo.itemPurchaseList;
                CreateItemView(onInitFinCallBack);
            });
            UserItemCountUpdate();
        }

        /// <summary>
        /// An empty list shows the no-item label and hides the scroll view and scroll bar. The
        /// callback is still called in that case, so the dialog opens. Otherwise images load first
        /// and the scroll view is built after them.
        /// </summary>
        void CreateItemView(Action onFinCallBack = null)
        {
            if(_itemDataList.Count <= 0)
            {
                _labelNoItem.gameObject.SetActive(true);
                _scrollView.gameObject.SetActive(false);
                _scrollBarWrapContent.gameObject.SetActive(false);
                onFinCallBack.Call();
                return;
            }
            _labelNoItem.gameObject.SetActive(false);
            _scrollView.gameObject.SetActive(true);
            _scrollBarWrapContent.gameObject.SetActive(true);
            StartCoroutine( LoadImages( () =>
            {
                StartCoroutine( CreateScrollView( onFinCallBack ) );
            } ) );
        }

        void StartConnectItemPurchaseInfo(Action<NetworkTask.ResultCode> callbackOnSuccess)
        {
            ItemPurchaseInfoTask itemPurchase = new ItemPurchaseInfoTask();

            StartCoroutine(Toolbox.NetworkManager.Connect(itemPurchase, callbackOnSuccess));
        }

        /// <summary>
        /// Collects the asset path of every item texture. For card pack ticket prices it also adds
        /// the ticket icon named from the goods id. Paths already queued or already loaded are
        /// skipped, so two items sharing a texture yield one path. Only a non-empty set is loaded,
        /// and it is then recorded as loaded.
        /// </summary>
        IEnumerator LoadImages( Action callBack = null )
        {
            ResourcesManager resourcesManager = Toolbox.ResourcesManager;

            List<string> assetList = new List<string>();

            //商品画像の登録
            for ( int i = 0; i < _itemDataList.Count; i++ )
            {
                ItemPurchaseData itemData = _itemDataList[i];

                string assetPath = resourcesManager.GetAssetTypePath( itemData.textureName, ResourcesManager.AssetLoadPathType.Item, false );
                if ( !assetList.Contains( assetPath ) && !_loadedResourceList.Contains( assetPath ) )
                {
                    assetList.Add( assetPath );
                }

                // カードパックチケットだった場合のアイコンを登録
                if(IsCardPackTicket( itemData.require_item_type, itemData.RequireUserGoodsId ))
                {
                    string requiredTicketAssetPath = resourcesManager.GetAssetTypePath( string.Format( "card_pack_{0}_icon", itemData.RequireUserGoodsId ), ResourcesManager.AssetLoadPathType.ShopCardPack, false );
                    if ( !assetList.Contains( requiredTicketAssetPath ) && !_loadedResourceList.Contains( requiredTicketAssetPath ) )
                    {
                        assetList.Add( requiredTicketAssetPath );
                    }
                }
            }


            if ( assetList.Count > 0 )
            {
                yield return StartCoroutine( resourcesManager.LoadAssetGroupAsync( assetList ) );
                _loadedResourceList.AddRange( assetList );
            }

            callBack.Call();
        }

        /// <summary>
        /// Setting the list to null makes a second call do nothing.
        /// </summary>
        void UnloadImages()
        {
            //次のメニュー遷移のため、タブを閉じる際はロードした画像を消しておく
            if ( _loadedResourceList != null )
            {
                Toolbox.ResourcesManager.RemoveAssetGroup( _loadedResourceList );
                _loadedResourceList = null;
            }
        }

        IEnumerator CreateScrollView( Action onFinishCallback = null )
        {
            //まだInitializeされていないので一旦消しておく
            _wrapContent.gameObject.SetActive(false);
            // Plates from an earlier build are destroyed so that a rebuild after a purchase does
            // not stack duplicates.
            if(_plateList.Count > 0)
            {
                for ( int i = 0; i < _plateList.Count; i++ )
                {
                    Destroy( _plateList[i].gameObject );
                }
                _plateList.Clear();
            }

            // A single item gets one plate placed directly under the scroll view, with the wrap
            // content disabled. The plate is filled at index 0 here because nothing recycles it.
            if ( _itemDataList.Count == 1 )
            {
                _wrapContent.enabled = false;
                var plate = NGUITools.AddChild( this._scrollView.gameObject, _itemPlateOriginal ).GetComponent<ItemPurchasePlate>();

                plate._buyBtnCallBack = OnPushBuyButton;
                plate.SetData( 0 );
                _plateList.Add( plate );
            }
            else
            {
                _wrapContent.enabled = true;
                for ( int i = 0; i < _itemDataList.Count; i++ )
                {
                    //フィットするスクロールビューのオブジェクト分だけ作る
                    if ( i >= PRODUCT_SCROLL_OBJECT_NUM )
                    {
                        break;
                    }


                    var plate = NGUITools.AddChild( this._wrapContent.gameObject, _itemPlateOriginal ).GetComponent<ItemPurchasePlate>();
                    plate._buyBtnCallBack = OnPushBuyButton;
                    _plateList.Add( plate );
                }
            }
            // Waits one frame before activating the new plates and configuring the wrap content.
            yield return null;

            for ( int i = 0; i < _plateList.Count; i++ )
            {
                _plateList[i].gameObject.SetActive( true );
            }

            // Wrap content
            _wrapContent.minIndex = -( _itemDataList.Count - 1 );
            _wrapContent.maxIndex = 0;
            _wrapContent.onInitializeItem = OnInitializeItem;
            _wrapContent.gameObject.SetActive(true);
            ResetScrollView();

            onFinishCallback.Call();
        }
        /// <summary>
        /// Order matters here. The scroll bar size is updated first, then the children are sorted
        /// and the position is reset. WrapContent runs last; it places the children and fills them
        /// through OnInitializeItem.
        /// </summary>
        void ResetScrollView()
        {
            // Wrap content
            _wrapContentScrollBarSize.ContentUpdate();
            _wrapContent.SortBasedOnScrollMovement();
            _scrollView.ResetPosition();
            _wrapContent.WrapContent();

        }
        /// <summary>
        /// Negates the real index back to a list index. An index outside the list hides the plate
        /// instead of filling it.
        /// </summary>
        void OnInitializeItem( GameObject go, int wrapIndex, int realIndex )
        {
            int index = -realIndex;
            if ( index >= _itemDataList.Count || index < 0 )
            {
                go.SetActive( false );
                return;
            }

            go.SetActive( true );

            go.GetComponent<ItemPurchasePlate>().SetData( index );
        }

        private void OnDestroy()
        {
            UnloadImages();
        }

        /// <summary>
        /// A null item does nothing. The buy request is sent only from the popup's confirm
        /// delegate, which also stores the item for the success handler.
        /// </summary>
        void OnPushBuyButton(ItemPurchaseData itemData)
        {
            if(itemData == null)
            {
                return;
            }

            var dialog = ShopCommonUtility.CreateBasePopupPurchaseConfirm(new EventDelegate(() =>
            {
                _purchaseItemData = itemData;
                ItemPurchaseBuyTask itemPurchase = new ItemPurchaseBuyTask();
                itemPurchase.SetParameter(itemData.purchase_id, itemData.rest);

                StartCoroutine(Toolbox.NetworkManager.Connect(itemPurchase, OnSuccessItemPurchaseBuy));
            }));

            // Confirm.
            var ratePlate = Instantiate(_prefabConfirmDialog);
            dialog.SetObj(ratePlate.gameObject);
            dialog.SetTitleLabel(Data.SystemText.Get("Shop_0135"));
            string message = Data.SystemText.Get("Shop_0101", new string[] { itemData.purchase_name });
            // 所持数取得
            int haveNum = PlayerStaticData.GetHaveUserGoods( itemData.require_item_type, itemData.RequireUserGoodsId );
            // Only card pack ticket prices get an icon texture, loaded by its card pack icon path.
            // Other prices pass null.
            if(IsCardPackTicket( itemData.require_item_type, itemData.RequireUserGoodsId ))
            {
                Texture ticketIcon = Toolbox.ResourcesManager.LoadObject( Toolbox.ResourcesManager.GetAssetTypePath( string.Format( "card_pack_{0}_icon", itemData.RequireUserGoodsId ), ResourcesManager.AssetLoadPathType.ShopCardPack ) ) as Texture;
                ratePlate.SetConfirmDialog( itemData.require_item_num, message, haveNum, itemData.require_item_type, itemData.RequireUserGoodsId, null, ticketIcon);
            }
            else
            {
                ratePlate.SetConfirmDialog( itemData.require_item_num, message, haveNum, itemData.require_item_type, itemData.RequireUserGoodsId, null, null );
            }
        }

        /// <summary>
        /// True only for goods of type Item whose id, cast to int, resolves to the card pack ticket
        /// item type.
        /// </summary>
        bool IsCardPackTicket(UserGoods.Type itemType, long userGoodsId)
        {
            if (itemType != UserGoods.Type.Item)
            {
                return false;
            }

            if( Item.GetItemType(itemType, (int)userGoodsId) == Item.Type.CardPackTicket )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Shows the success popup named from the stored item, then requests the purchase list
        /// again.
        /// </summary>
        void OnSuccessItemPurchaseBuy(NetworkTask.ResultCode e)
        {
            //トップメニューのクリスタル表示とルピー表示を更新
            MyPageMenu.Instance.UpdateCrystalCount();
            MyPageMenu.Instance.UpdateRupyCount();

            ShopCommonUtility.CreatePurchaseSuccess(_purchaseItemData.purchase_name).SetPanelDepth(DEPTH_PURCHASE_SUCCESS_DIALOG);


            // Shallow copy taken before the refresh request, so the earlier entries remain
            // available for comparison in its callback.
            List<ItemPurchaseData> oldItemDataList = new List<ItemPurchaseData>(_itemDataList);


            StartConnectItemPurchaseInfo((code) =>
            {

                //商品一覧取得
                bool needReCreateProductView = false;
                // A rebuild happens when the count differs or any position holds a different
                // purchase_id. For example, old ids [3,5] against new [5,3] trigger a rebuild.
                // Matching ids only refresh each existing plate in place.
                if(oldItemDataList.Count != _itemDataList.Count){
                    needReCreateProductView = true;
                }else{
                    //もしも商品数が0でない場合、IDと表示順位で比較して、商品に変化があれば再描画させるようにする
                    for(int i = 0; i < _itemDataList.Count; i++){
                        if(oldItemDataList[i].purchase_id != _itemDataList[i].purchase_id){
                            needReCreateProductView = true;
                            break;
                        }
                    }
                }
                if(needReCreateProductView){
                    CreateItemView();
                }else{
                    for ( int i = 0; i < _plateList.Count; i++ )
                    {
                        _plateList[i].UpdatePlate();
                    }
                }
                UserItemCountUpdate();
            });
        }

        void UserItemCountUpdate()
        {
            // The second label shows the count of item 1001.
            _redEtherLabel.text = PlayerStaticData.UserRedEtherCount.ToString();
            _premierOrbOrbPieceLabel.text = PlayerStaticData.GetItemNum(1001).ToString();
        }
    }
}
