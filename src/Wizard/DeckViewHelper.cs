/*
 * Shows a deck in a card-list view that has an attached card-detail panel. Initialize must run
 * first: it builds both UIs from prefabs and routes the view's close action to CloseDeckView.
 * ShowDeckView shows a loading indicator and loads the deck's card assets as a group in a
 * coroutine. It then fills the list and activates the view one frame later. Closing the view
 * releases that asset group. The share-button setting is kept in a field and applied again on each
 * show.
 */
namespace Wizard
{
    using Cute;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class DeckViewHelper : MonoBehaviour
    {
        [SerializeField]
        private GameObject _cardDetailPrefab;
        [SerializeField]
        private GameObject _deckViewPrefab;
        /// <summary>
        /// Holds the asset names loaded for the shown deck. It stays non-null while the group is
        /// held, and CloseDeckView releases it and clears it.
        /// </summary>
        private List<string> _loadCardAssetList;
        private UICardList _uiCardList;
        private int _detailLayer;
        /// <summary>
        /// This flag is applied again after SetDeck in ShowDeckView, so the choice survives showing
        /// a new deck.
        /// </summary>
        private bool _isEnableShareButton = true;
        private CardDetailUI _cardDetail;

        private IEnumerator LoadDeckCard(DeckData deck, Action onFinish)
        {
            IList<int> cardIdList = deck.GetCardIdList();
            this._uiCardList.RemoveData();
            this._loadCardAssetList = this._uiCardList.GetLoadFileList(cardIdList as List<int>);
            // Yielding on the nested coroutine waits until the whole asset group has finished
            // loading, and only then calls onFinish.
            yield return StartCoroutine(Cute.Toolbox.ResourcesManager.LoadAssetGroupAsync(this._loadCardAssetList, null, true));
            onFinish();
        }

        public void SetDetailCameraEnable(bool enable)
        {
            this._uiCardList.SetCameraEnable(enable);
        }

        public void SetEnableDeckShareButton(bool enable)
        {
            this._uiCardList.SetShareButtonUse(enable);
            this._isEnableShareButton = enable;
        }

        /// <summary>
        /// All three detail buttons share one switch. Initialize turns them off.
        /// </summary>
        public void SetEnableFlavorVoiceEvolution(bool enable)
        {
            this._cardDetail.IsShowFlavorTextButton = enable;
            this._cardDetail.IsShowVoiceButton = enable;
            this._cardDetail.IsShowEvolutionButton = enable;
        }

        public void ShowDeckView(DeckData deck)
        {
            UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
            base.StartCoroutine(this.LoadDeckCard(deck, delegate {
                UIManager.GetInstance().closeInSceneCenterLoading(true, false);
                this._uiCardList.SetDeck(deck, null, false);
                this._uiCardList.SetShareButtonUse(this._isEnableShareButton);
                this._uiCardList.SetQRSmallTexture();
                // The list is filled and the share button and QR texture are set first, and the
                // view becomes active only on the next frame.
                base.StartCoroutine(WaitSingleFrame(delegate {
                    this._uiCardList.SetActive(true);
                }));
            }));
        }

        /// <summary>
        /// NameToLayer returns -1 when no layer has the given name.
        /// </summary>
        public void Initialize(string detailLayerName = "Detail")
        {
            this._detailLayer = LayerMask.NameToLayer(detailLayerName);
            this._cardDetail = UnityEngine.Object.Instantiate(this._cardDetailPrefab).GetComponent<CardDetailUI>();
            // Assigning the parent keeps the world position, so the local position and scale are
            // reset to put the panel at this object's origin at unit scale.
            this._cardDetail.transform.parent = base.transform;
            this._cardDetail.transform.localPosition = Vector3.zero;
            this._cardDetail.transform.localScale = Vector3.one;
            this._cardDetail.Initialize(this._detailLayer, CardMaster.CardMasterId.Default, null);
            // This call needs `_cardDetail`, so it must follow the instantiation above.
            this.SetEnableFlavorVoiceEvolution(false);
            this._cardDetail.gameObject.SetActive(false);
            this._uiCardList = UnityEngine.Object.Instantiate(this._deckViewPrefab).GetComponent<UICardList>();
            this._uiCardList.Init(base.gameObject, this._cardDetail, null, delegate {
                this.CloseDeckView();
            }, detailLayerName, true, null, 0x28);
            this._uiCardList.SetActive(false);
        }

        /// <summary>
        /// The null check makes repeated closes release the asset group only once.
        /// </summary>
        private void CloseDeckView()
        {
            if (this._loadCardAssetList != null)
            {
                Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this._loadCardAssetList);
                this._loadCardAssetList = null;
            }
            this._uiCardList.SetActive(false);
        }

        private IEnumerator WaitSingleFrame(Action onFinish)
        {
            // Yielding 0 waits one frame before onFinish runs.
            yield return 0;
            onFinish.Call();
        }

        public UICardList UICardList
        {
            get
            {
                return this._uiCardList;
            }
        }
    }
}
