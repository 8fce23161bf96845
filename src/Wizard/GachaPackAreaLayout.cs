/*
 * Fills the shop's card-pack detail area for one PackConfig: poster and title textures,
 * description labels and the set of purchase buttons. ShowPackLayout is the entry point. It resets
 * every optional widget to a hidden baseline, loads textures and rebinds the rate, poster and
 * description click handlers, then branches to one of the prerelease, legend, special,
 * rotation-starter or standard layouts. The owner must inject the timer manager, card detail
 * dialog and click callbacks through the setters first, because the layouts call into them. Every
 * enabled purchase button forwards the pack and its chosen child gacha entry to
 * _onClickPurchaseButton. Banner asset paths build up in _packBannerResources until
 * ClearPackBannerResources releases them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Cute;

namespace Wizard
{
    public class GachaPackAreaLayout : MonoBehaviour
    {
        [SerializeField]
        private UITexture _packTitleTexture;
        [SerializeField]
        private UIButton _rateButton;
        [SerializeField]
        private UITexture _packPosterTexture;
        /// <summary>
        /// Shown instead of _packPosterTexture when the pack uses a long poster;
        /// HidePackLayoutObject switches the two so only one poster is visible.
        /// </summary>
        [SerializeField]
        private UITexture _packPosterLegendPack;
        [SerializeField]
        private UILabel _labelPackDescription;
        [SerializeField]
        private UILabel _labelSpecialPackDescription;
        /// <summary>
        /// The six purchase button layouts below are all reset in HidePackLayoutObject, and each
        /// layout variant turns some of them back on.
        /// </summary>
        [SerializeField]
        private GachaLayoutPurchaseButton _layoutPurchaseTicketButton;
        [SerializeField]
        private GachaLayoutPurchaseButton _layoutPurchaseRupyButton;
        [SerializeField]
        private GachaLayoutPurchaseButton _layoutPurchaseCrystalButton;
        [SerializeField]
        private GachaLayoutPurchaseButton _layoutPurchaseDailyButton;
        [SerializeField]
        private GachaLayoutPurchaseButton _layoutPurchaseFree10PacksButton;
        [SerializeField]
        private GachaLayoutPurchaseButton _layoutPurchaseStepupButton;
        /// <summary>
        /// Glow effect and centering helper for the free-pack button; both are refreshed whenever a
        /// free-pack button is set up, so the button stays centred after its labels change.
        /// </summary>
        [SerializeField]
        private GachaLayoutEffect _free10PackEffect;
        [SerializeField]
        private CenteringUIWidget _free10PackCentering;
        /// <summary>
        /// Receives the pack icon texture for every pack except special card packs, which keep
        /// whatever texture it already held.
        /// </summary>
        [SerializeField]
        private UITexture _headLineTicketTexture;
        /// <summary>
        /// Root for count-limited prerelease packs; _objUnrestrictedPrereleaseLayoutRoot is its
        /// counterpart for prereleases without a count limit, and ShowPrereleaseLayout activates
        /// exactly one of them.
        /// </summary>
        [SerializeField]
        private GameObject _objPrereleaseLayoutRoot;
        /// <summary>
        /// Active only while the shown prerelease pack has no purchase count limit.
        /// </summary>
        [SerializeField]
        private GameObject _noLimitPrereleaseRoot;
        [SerializeField]
        private UIButton _btnPrereleasePurchaseRewards;
        [SerializeField]
        private UILabel _labelPrereleaseRemainTime;
        [SerializeField]
        private UILabel _labelPrereleasePurchaseCount;
        /// <summary>
        /// Deactivated by SetPrereleaseInfoText for count-limited prereleases.
        /// </summary>
        [SerializeField]
        private GameObject _prereleaseRemainTimeRoot;
        [SerializeField]
        private GachaPackPointLayout _packPointLayout;
        [SerializeField]
        private UIButton _btnSpecialPackReward;
        /// <summary>
        /// Prefab instantiated into a fresh close dialog each time the banner dialog is created.
        /// </summary>
        [SerializeField]
        private BannerDialog _prefabDialogPackBanner;
        [SerializeField]
        private GameObject _objUnrestrictedPrereleaseLayoutRoot;
        [SerializeField]
        private UIButton _btnUnrestrictedPrereleasePurchaseRewards;
        [SerializeField]
        private UILabel _labelUnrestrictedPrereleaseRemainTime;
        [SerializeField]
        private UILabel _labelUnrestrictedPrereleasePurchaseCount;
        /// <summary>
        /// Bonus poster shown only for special-layout or prerelease packs that use the short
        /// poster; HidePackLayoutObject hides it again for every other pack.
        /// </summary>
        [SerializeField]
        UITexture _bonusPosterTexture;
        /// <summary>
        /// Prerelease point display: the gauge takes the current/limit ratio and the label shows
        /// both numbers.
        /// </summary>
        [SerializeField]
        GameObject _preReleasePointRoot;
        [SerializeField]
        UIGauge _preReleasePointGauge;
        [SerializeField]
        UILabel _preReleasePointLabel;
        /// <summary>
        /// Appeal image root and texture, shown only on the standard path when the pack asks for
        /// it.
        /// </summary>
        [SerializeField]
        private GameObject _appealImage;
        [SerializeField]
        private UITexture _appealTexture;

        /// <summary>
        /// Rotation passed to MyPageMenu.SetGuideEffect when the tutorial guide points at the
        /// ticket purchase button.
        /// </summary>
        private const int TICKET_BUTTON_TUTORIAL_GUIDE_ROTATION = -45;

        /// <summary>
        /// Placeholder token in pack descriptions; ReplaceDetailString and SetPrereleaseInfoText
        /// replace it with the formatted remaining time.
        /// </summary>
        private const string REPLACE_REMAIN = "{remaining_purchase_time}";

        /// <summary>
        /// Used by ReplaceDetailString to choose whether the remaining time is shown in minutes,
        /// hours or days.
        /// </summary>
        private const int SECONDS_PER_DAY = 24 * 60 * 60;
        private const int SECONDS_PER_HOUR = 60 * 60;
        private const int SECONDS_PER_MINUTE = 60;
        /// <summary>
        /// Panel depth given to the pack banner dialog.
        /// </summary>
        private const int DEPTH_BANNER_DIALOG = 610;

		// 購入報酬ダイアログの表示レイヤー
		private const string LAYER_DIALOG_PURCHASE_REWARD = "MyPage";
		// 購入報酬ダイアログの重なり順
		private const int DEPTH_DIALOG_PURCHASE_REWARD = 140;
        /// <summary>
        /// Sorting order paired with DEPTH_DIALOG_PURCHASE_REWARD when the reward dialog is
        /// layered.
        /// </summary>
        private const int SORTODER_DIALOG_PURCHASE_REWARD = 2;

        /// <summary>
        /// Local position of the ticket button in the standard layout; the legend layout uses
        /// LEGEND_PACK_TICKET_POSITION, 220.2 units lower (40.6 to -179.6) with the same x.
        /// </summary>
        readonly Vector3 DEFAULT_PACK_TICKET_POSITION = new Vector3(7f, 40.6f, 0f);
        readonly Vector3 LEGEND_PACK_TICKET_POSITION = new Vector3(7f, -179.6f, 0f);

        /// <summary>
        /// Once this holds a dialog, CreatePackBannerDialog returns early, so repeated poster taps
        /// cannot stack banner dialogs.
        /// </summary>
        private DialogBase _dialogPackBanner;
        private CardDetailUI _cardDetail;

        /// <summary>
        /// Every banner asset path requested through GetPackBannerResources. It stops a path from
        /// being queued twice and is the group that ClearPackBannerResources releases.
        /// </summary>
        private List<string> _packBannerResources = new List<string>();

        /// <summary>
        /// Must be set through SetTimer before any pack needing a remaining-time description is
        /// shown, because UpdateDetailString adds timers to it without a null check.
        /// </summary>
        private TimerMgr _timerManager;
        // 他パックへ移行したらそのパックのタイマーに差し替え
        private RepeatTimer _currentTimer;

        // 購入ボタンを押したとき (パックのトップに戻るアクションを含む)
        private Action<PackConfig, PackChildGachaInfo> _onClickPurchaseButton;
        // ポイント交換ボタンを押したとき
        private Action<PackConfig> _onClickExchangePackPoint;

        /// <summary>
        /// The four setters below store collaborators and callbacks only; the layout methods
        /// dereference them later without checking for null.
        /// </summary>
        public void SetTimer(TimerMgr timer)
        {
            _timerManager = timer;
        }

        public void SetCardDetailDialog(CardDetailUI cardDetail)
        {
            _cardDetail = cardDetail;
        }

        public void SetOnClickPurchaseButton(Action<PackConfig, PackChildGachaInfo> onClickPurchase)
        {
            _onClickPurchaseButton = onClickPurchase;
        }

        public void SetOnClickExchangePackPoint(Action<PackConfig> onClickExchange)
        {
            _onClickExchangePackPoint = onClickExchange;
        }

        /// <summary>
        /// Greys out or restores the rate button through UIManager; the argument is passed straight
        /// through.
        /// </summary>
        public void SetToGrayRateButton(bool isGary)
        {
            UIManager.SetObjectToGrey(_rateButton.gameObject, isGary);
        }

        //  チュートリアル中, ガチャチケット購入ボタンを指し示す
        public void SetTutorialTicketPurchasebutton()
        {
            // Anchors the tutorial guide effect on the ticket button's purchase transform with no
            // offset and a fixed rotation.
            MyPageMenu.Instance.SetGuideEffect(_layoutPurchaseTicketButton.PurchaseButtonTransform, Vector3.zero,
                TICKET_BUTTON_TUTORIAL_GUIDE_ROTATION);
        }

        /// <summary>
        /// Refreshes only the owned-count label; enabling or greying the rupy button is decided
        /// once per layout in ShowStandardLayout.
        /// </summary>
        public void UpdateRupyCount(int rupyCount)
        {
            _layoutPurchaseRupyButton.SetHaveItemLabel(rupyCount);
        }

        public void UpdateCrystalCount(int crystalCount)
        {
            _layoutPurchaseCrystalButton.SetHaveItemLabel(crystalCount);
        }

        /// <summary>
        /// Order matters here: HidePackLayoutObject must run before SetPackLayoutTexture, because
        /// the texture step may re-enable the bonus poster that the reset hides. The flag checks
        /// below are tried in order, so a pack flagged both prerelease and legend gets the
        /// prerelease layout.
        /// </summary>
        public void ShowPackLayout(PackConfig packConfig, List<string> resourceList)
        {
            HidePackLayoutObject(packConfig.IsUseLongPoster);
            SetPackLayoutTexture(packConfig);
            SetEventPackInfo(packConfig);

            if (packConfig.IsPrerelease)
            {
                ShowPrereleaseLayout(packConfig);
                return;
            }
            if (packConfig.IsLegendCardPack)
            {
                ShowLegendLayout(packConfig, resourceList);
                return;
            }
            if (packConfig.IsSpecialCardPack)
            {
                ShowSpecialLayout(packConfig);
                return;
            }
            if (packConfig.IsRotationStarterCardPack)
            {
                ShowRotationStarterLayout(packConfig, resourceList);
                return;
            }

            ShowStandardLayout(packConfig, resourceList);
            // Only the standard path checks IsNeedRemainTime here; the special layout starts its
            // own remaining-time refresh inside ShowSpecialLayout.
            if (packConfig.IsNeedRemainTime)
            {
                UpdateDetailString(packConfig);
            }
            // The appeal texture name is built from the pack id, for example PackId 10023 gives
            // "card_pack_10023_poster_sub", and is resolved as a ShopCardPack asset.
            if (packConfig.IsShowAppealImage)
            {
                _appealImage.SetActive(true);
                Cute.ResourcesManager manager = Toolbox.ResourcesManager;
                string appealTextureName = string.Format("card_pack_{0}_poster_sub", packConfig.PackId);
                string appealTexturePath = manager.GetAssetTypePath(appealTextureName, Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, true);
                _appealTexture.mainTexture = manager.LoadObject(appealTexturePath) as Texture;
            }
        }

        /// <summary>
        /// Returns every optional widget to a hidden baseline so nothing from the previously shown
        /// pack leaks through. Purchased labels go back to "Shop_0100" because the prerelease
        /// layout swaps them to "Shop_0206", and the remain-count root is made visible again
        /// because the free legend and rotation-starter layouts hide it.
        /// </summary>
        private void HidePackLayoutObject(bool isLongPoster)
        {
            _labelPackDescription.gameObject.SetActive(false);
            _labelSpecialPackDescription.gameObject.SetActive(false);
            _packPosterTexture.gameObject.SetActive(!isLongPoster);
            _packPosterLegendPack.gameObject.SetActive(isLongPoster);
            _layoutPurchaseRupyButton.SetActiveLayout(false);
            _layoutPurchaseTicketButton.SetActiveLayout(false);
            _layoutPurchaseDailyButton.SetActivePurchaseButton(false);
            _layoutPurchaseDailyButton.SetRibbonActive(false);
            _layoutPurchaseCrystalButton.SetActiveLayout(false);
            _layoutPurchaseCrystalButton.SetRibbonActive(false);
            _layoutPurchaseFree10PacksButton.SetActiveLayout(false);
            _layoutPurchaseFree10PacksButton.SetIconActive(false, string.Empty);
            _layoutPurchaseFree10PacksButton.SetRemainCountRootVisible(true);
            _layoutPurchaseFree10PacksButton.SetFreePackApealTextVisible(false);
            _layoutPurchaseStepupButton.SetActivePurchaseButton(false);
            _bonusPosterTexture.gameObject.SetActive(false);
            _layoutPurchaseCrystalButton.SetPurchasedVisible(false);
            _layoutPurchaseRupyButton.SetPurchasedVisible(false);
            _layoutPurchaseTicketButton.SetPurchasedVisible(false);
            _layoutPurchaseCrystalButton.SetPurchasedLabel("Shop_0100");
            _layoutPurchaseRupyButton.SetPurchasedLabel("Shop_0100");
            _layoutPurchaseTicketButton.SetPurchasedLabel("Shop_0100");
            _objPrereleaseLayoutRoot.SetActive(false);
            _objUnrestrictedPrereleaseLayoutRoot.SetActive(false);
            _preReleasePointRoot.SetActive(false);
            _packPointLayout.SetActivePackPointLayout(false);
            _btnSpecialPackReward.gameObject.SetActive(false);
            _appealImage.SetActive(false);
        }

        /// <summary>
        /// Rebinds all pack-dependent click handlers to the new packConfig. onClick.Clear runs
        /// before Add so the rate button fires only for the current pack; assigning
        /// UIEventListener.onClick replaces the earlier handler. Removing _currentTimer stops the
        /// previous pack's once-a-minute description refresh.
        /// </summary>
        private void SetEventPackInfo(PackConfig packConfig)
        {
            _rateButton.onClick.Clear();
            _rateButton.onClick.Add(new EventDelegate(delegate
            {
                OnBtnShowGachaRate(packConfig);
            }));

            UIEventListener.Get(_labelSpecialPackDescription.gameObject).onClick = (GameObject g) =>
            {
                OpenPackBannerDialog(packConfig);
            };
            if (_currentTimer != null)
            {
                _timerManager.Remove(_currentTimer);
            }

            UIEventListener.Get(_packPosterLegendPack.gameObject).onClick = (GameObject g) =>
            {
                OpenPackBannerDialog(packConfig);
            };

            UIEventListener.Get(_packPosterTexture.gameObject).onClick = (GameObject g) =>
            {
                OpenPackBannerDialog(packConfig);
            };
        }

        /// <summary>
        /// Special-layout and prerelease packs load either the long poster or the short poster plus
        /// the bonus poster; every other pack loads only the short poster. The title logo is always
        /// loaded.
        /// </summary>
        private void SetPackLayoutTexture(PackConfig packConfig)
        {
            Cute.ResourcesManager manager = Toolbox.ResourcesManager;

            if (packConfig.IsSpecialLayout || packConfig.IsPrerelease)
            {
                if (packConfig.IsUseLongPoster)
                {
                    _packPosterLegendPack.mainTexture = manager.LoadObject(packConfig.GetPackPosterTexturePath()) as Texture;
                }
                else
                {
                    _packPosterTexture.mainTexture = manager.LoadObject(packConfig.GetPackPosterTexturePath()) as Texture;
                    _bonusPosterTexture.mainTexture = manager.LoadObject(packConfig.GetPackBounsPosterTexturePath()) as Texture;
                    _bonusPosterTexture.gameObject.SetActive(true);
                }
            }
            else
            {
                _packPosterTexture.mainTexture = manager.LoadObject(packConfig.GetPackPosterTexturePath()) as Texture;
            }
            _packTitleTexture.mainTexture = manager.LoadObject(packConfig.GetPackTitleLogoTexturePath()) as Texture;

            // スペシャルパックはアイコン非表示
            if (!packConfig.IsSpecialCardPack)
            {
                _headLineTicketTexture.mainTexture = manager.LoadObject(packConfig.GetPackIconTexturePath()) as Texture;
            }
        }

        /// <summary>
        /// Loads only banner assets not requested before. While they load, a centre loading
        /// indicator is shown, and the dialog is created in the completion callback. When nothing
        /// new needs loading, the dialog is created at once without the indicator.
        /// </summary>
        private void OpenPackBannerDialog(PackConfig packConfig)
        {
            List<string> loadPackBannerResources = GetPackBannerResources(packConfig);

            if (loadPackBannerResources.Count > 0)
            {
                UIManager.GetInstance().createInSceneCenterLoading(false);
                Toolbox.ResourcesManager.StartCoroutine_LoadAssetGroupAsync(
                    loadPackBannerResources,
                    () =>
                    {
                        CreatePackBannerDialog(packConfig);
                        UIManager.GetInstance().closeInSceneCenterLoading();
                    }
                    );
            }
            else
            {
                CreatePackBannerDialog(packConfig);
            }

        }

        /// <summary>
        /// Converts each banner file name into a ShopCardPack asset path and keeps only paths not
        /// yet in _packBannerResources. The new paths are recorded before loading starts. For
        /// example, with banners A and B where A was requested earlier, it returns [B] and the
        /// field then holds A and B.
        /// </summary>
        private List<string> GetPackBannerResources(PackConfig packConfig)
        {
            var manager = Toolbox.ResourcesManager;
            var tempBannerDataList = packConfig.ListPackBanner;
            var packBannerResources = new List<string>();

            for (int i = 0; i < tempBannerDataList.Count; i++)
            {
                string path = manager.GetAssetTypePath(tempBannerDataList[i].BannerFileName, Cute.ResourcesManager.AssetLoadPathType.ShopCardPack, false);

                if (!_packBannerResources.Contains(path))
                {
                    packBannerResources.Add(path);
                }
            }

            _packBannerResources.AddRange(packBannerResources);

            return packBannerResources;
        }

        /// <summary>
        /// Builds the banner dialog only when the pack has banners, the tutorial is not at the
        /// PACK_BANNER_OPEN step, no banner dialog is already held and the pack is not a special
        /// card pack; any failed check returns silently.
        /// </summary>
        private void CreatePackBannerDialog(PackConfig packConfig)
        {
            var tempBannerDataList = packConfig.ListPackBanner;

            if (tempBannerDataList.Count <= 0)
            {
                return;
            }

            if (Data.Load.data._userTutorial.TutorialStep ==
                (int)TutorialStep.PACK_BANNER_OPEN)
            {
                return;
            }

            if (_dialogPackBanner != null)
                return;

            if (packConfig.IsSpecialCardPack)
                return;

            // Titles and textures are filled in the same banner order, so index i of labelList
            // matches index i of bannerTexture in BannerDialog.Init.
            List<string> labelList = new List<string>();

            foreach (PackBannerData temp in tempBannerDataList)
            {
                labelList.Add(temp.BannerTitle);
            }

            _dialogPackBanner = UIManager.GetInstance().CreateDialogClose(false, false);
            _dialogPackBanner.SetSize(DialogBase.Size.M);
            _dialogPackBanner.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            _dialogPackBanner.SetPanelDepth(DEPTH_BANNER_DIALOG);

            // The prefab instance is attached to the generic dialog as its content, and the dialog
            // reference is passed into Init.
            BannerDialog dialogPackBanner = GameObject.Instantiate<BannerDialog>(_prefabDialogPackBanner);

            _dialogPackBanner.SetObj(dialogPackBanner.gameObject);

            List<Texture> bannerTexture = new List<Texture>();

            for (int i = 0; i < tempBannerDataList.Count; i++)
            {
                bannerTexture.Add(
                    Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(tempBannerDataList[i].BannerFileName, Cute.ResourcesManager.AssetLoadPathType.ShopCardPack)) as Texture
                    );
            }

            dialogPackBanner.Init(bannerTexture, labelList, _dialogPackBanner);
        }

        /// <summary>
        /// Releases every banner asset group requested so far and empties the list, so later banner
        /// opens request their paths again.
        /// </summary>
        public void ClearPackBannerResources()
        {
            Toolbox.ResourcesManager.RemoveAssetGroup(_packBannerResources);
            _packBannerResources.Clear();
        }

        /// <summary>
        /// Plays the button sound, runs the time-slip rotation check request, and then opens the
        /// rate web view with the pack id and integer category. The callback ignores resultCode, so
        /// the web view opens whatever the result.
        /// </summary>
        private void OnBtnShowGachaRate(PackConfig packConfig)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            CheckTimeSlipRotationPeriodTask task = new CheckTimeSlipRotationPeriodTask();
            StartCoroutine(Toolbox.NetworkManager.Connect(task, resultCode =>
            {

                UIManager.GetInstance().WebViewHelper.OpenGachaRateWebView(packConfig.PackId, (int)packConfig.Category);
            }));
        }

        /// <summary>
        /// Hides the flavor text, voice and evolution buttons of the shared card detail while the
        /// reward dialog is open; the OnClose handler turns all three back on.
        /// </summary>
        private void ShowPurchaseRewardDialog(List<PurchaseRewardInfo> purchaseRewardList)
        {
            _cardDetail.IsShowFlavorTextButton = false;
            _cardDetail.IsShowVoiceButton = false;
            _cardDetail.IsShowEvolutionButton = false;
            DialogBase dialog = PurchaseRewardDialog.Create(purchaseRewardList, _cardDetail, true);
            dialog.OnClose += () =>
            {
                _cardDetail.IsShowFlavorTextButton = true;
                _cardDetail.IsShowVoiceButton = true;
                _cardDetail.IsShowEvolutionButton = true;
            };
            dialog.SetLayer(LAYER_DIALOG_PURCHASE_REWARD);
            dialog.SetDepthAndSortingOrder(DEPTH_DIALOG_PURCHASE_REWARD, SORTODER_DIALOG_PURCHASE_REWARD);
        }

        /// <summary>
        /// Walks every child gacha entry and sets up the matching button. Once a FREE_PACKS or
        /// FREE_PACK_WITH_SKIN entry is seen, isSetFreeButton makes later DAILY and CRYSTAL_MULTI
        /// entries skip with continue. The free branch also hides the crystal layout and daily
        /// button, so an earlier crystal entry is overridden too. Ticket and rupy entries are
        /// unaffected.
        /// </summary>
        private void ShowStandardLayout(PackConfig packConfig, List<string> resourceList)
        {
            SetStanderdInfoText(packConfig.Description);

            bool isSetFreeButton = false;

            for (int i = 0; i < packConfig.ChildGachaInfoList.Count; i++)
            {
                PackChildGachaInfo gachaInfo = packConfig.ChildGachaInfoList[i];

                switch (gachaInfo.PackType)
                {
                    // A daily single entry shows the daily button in place of the crystal purchase
                    // button; otherwise the crystal purchase button stays and the daily button is
                    // hidden.
                    case GachaUI.CardPackType.DAILY:
                        if (isSetFreeButton)
                            continue;

                        _layoutPurchaseCrystalButton.SetActiveLayout(true);

                        if (gachaInfo.IsDailySingle)
                        {
                            _layoutPurchaseDailyButton.SetBuyCostLabel(gachaInfo.Cost);
                            _layoutPurchaseDailyButton.SetActivePurchaseButton(true);
                            _layoutPurchaseDailyButton.SetToGrayPurchaseButton(false);
                            _layoutPurchaseDailyButton.SetOnClickPurchaseButton(delegate ()
                            {
                                _onClickPurchaseButton(packConfig, gachaInfo);
                            });
                            _layoutPurchaseCrystalButton.SetActivePurchaseButton(false);

                            // The ribbon appears only when the entry's gacha point override is
                            // greater than the pack's base increase; without GachaPointData no
                            // ribbon is shown.
                            if (packConfig.GachaPointData != null &&
                                gachaInfo.OverrideIncreaseGachaPoint > packConfig.GachaPointData.IncreaseGachaPoint)
                            {
                                _layoutPurchaseDailyButton.SetRibbonActive(true);
                            }
                        }
                        else
                        {
                            _layoutPurchaseDailyButton.SetActivePurchaseButton(false);
                            _layoutPurchaseCrystalButton.SetActivePurchaseButton(true);

                            if (packConfig.GachaPointData != null &&
                                     gachaInfo.OverrideIncreaseGachaPoint > packConfig.GachaPointData.IncreaseGachaPoint)
                            {
                                _layoutPurchaseCrystalButton.SetRibbonActive(true);
                            }
                        }

                        break;
                    // Sets only cost, colour and click on the crystal button; whether its purchase
                    // button is visible depends on SetActivePurchaseButton calls made elsewhere,
                    // such as the DAILY branch.
                    case GachaUI.CardPackType.CRYSTAL_MULTI:
                        {
                            if (isSetFreeButton)
                                continue;

                            _layoutPurchaseCrystalButton.SetActiveLayout(true);

                            _layoutPurchaseCrystalButton.SetBuyCostLabel(gachaInfo.Cost, "Shop_0058");
                            _layoutPurchaseCrystalButton.SetToGrayPurchaseButton(false);
                            _layoutPurchaseCrystalButton.SetOnClickPurchaseButton(delegate ()
                            {
                                _onClickPurchaseButton(packConfig, gachaInfo);
                            });
                        }
                        break;
                    case GachaUI.CardPackType.TICKET_MULTI:
                        {
                            _layoutPurchaseTicketButton.SetActiveLayout(true);
                            _layoutPurchaseTicketButton.SetActivePurchaseButton(true);
                            _layoutPurchaseTicketButton.LayoutLocalPosition = DEFAULT_PACK_TICKET_POSITION;
                            _layoutPurchaseTicketButton.SetHaveItemLabel(gachaInfo.CostGoodsCount);
                            _layoutPurchaseTicketButton.SetBuyCostLabel(gachaInfo.Cost, "Shop_0057");

                            // The click handler is bound only when owned tickets cover the cost.
                            // For example, owning 3 with a cost of 10 greys the button and binds
                            // no handler.
                            if (gachaInfo.CostGoodsCount >= gachaInfo.Cost)
                            {
                                _layoutPurchaseTicketButton.SetToGrayPurchaseButton(false);
                                _layoutPurchaseTicketButton.SetOnClickPurchaseButton(delegate ()
                                {
                                    _onClickPurchaseButton(packConfig, gachaInfo);
                                });
                            }
                            else
                            {
                                _layoutPurchaseTicketButton.SetToGrayPurchaseButton(true);
                            }
                        }
                        break;
                    case GachaUI.CardPackType.RUPY_MULTI:
                        {
                            _layoutPurchaseRupyButton.SetActiveLayout(true);
                            _layoutPurchaseRupyButton.SetActivePurchaseButton(true);
                            _layoutPurchaseRupyButton.SetBuyCostLabel(gachaInfo.Cost, "Shop_0059");

                            // Affordability is checked against the global rupy count at layout
                            // time; UpdateRupyCount later changes only the label, not the grey
                            // state.
                            if (PlayerStaticData.UserRupyCount >= gachaInfo.Cost)
                            {
                                _layoutPurchaseRupyButton.SetToGrayPurchaseButton(false);
                                _layoutPurchaseRupyButton.SetOnClickPurchaseButton(delegate ()
                                {
                                    _onClickPurchaseButton(packConfig, gachaInfo);
                                });
                            }
                            else
                            {
                                _layoutPurchaseRupyButton.SetToGrayPurchaseButton(true);
                            }
                        }
                        break;
                    case GachaUI.CardPackType.FREE_PACKS:
                        // fall through
                    case GachaUI.CardPackType.FREE_PACK_WITH_SKIN:
                        {
                            isSetFreeButton = true;

                            _layoutPurchaseCrystalButton.SetActiveLayout(false);
                            _layoutPurchaseDailyButton.SetActivePurchaseButton(false);
                            _layoutPurchaseFree10PacksButton.SetActiveLayout(true);
                            _layoutPurchaseFree10PacksButton.SetActivePurchaseButton(true);
                            _layoutPurchaseFree10PacksButton.SetToGrayPurchaseButton(false);
                            _layoutPurchaseFree10PacksButton.SetOnClickPurchaseButton(delegate ()
                            {
                                _onClickPurchaseButton(packConfig, gachaInfo);
                            });
                            // Integer division gives the number of whole draws available, for
                            // example AvailableCount 25 with PackCountBuyPer 10 shows 2.
                            _layoutPurchaseFree10PacksButton.SetHaveItemLabel(gachaInfo.AvailableCount / gachaInfo.PackCountBuyPer);
                            // The label key depends on whether one pack is opened per draw.
                            _layoutPurchaseFree10PacksButton.SetBuyCostLabel(gachaInfo.PackCountBuyPer, gachaInfo.PackCountBuyPer == 1 ? "Shop_0222" : "Shop_0233");
                            // フリーパックレイアウトの表示にSetBuyCostLabelを使用しているため、残り枚数を隠す処理はSetBuyCostLabelの後に行わなければならない
                            bool isFreePackLeaderSkin = ((packConfig.Category == PackCategory.FreePackLeaderSkin) || (packConfig.Category == PackCategory.LeaderSkinPack) || (packConfig.Category == PackCategory.LegendAndLeaderSkinSinglePack));
                            // The three leader-skin categories hide the remaining count and show
                            // the leader-skin element instead; only two of them also get a
                            // category-specific text.
                            _layoutPurchaseFree10PacksButton.SetRemainLabelVisible(!isFreePackLeaderSkin);
                            _layoutPurchaseFree10PacksButton.SetFreePackLeaderSkinVisible(isFreePackLeaderSkin);
                            if (packConfig.Category == PackCategory.LeaderSkinPack)
                            {
                                string leaderSkinText = Data.SystemText.Get("Shop_0251");
                                _layoutPurchaseFree10PacksButton.SetFreePackLeaderSkinText(leaderSkinText);
                            }
                            else if (packConfig.Category == PackCategory.LegendAndLeaderSkinSinglePack)
                            {
                                string leaderSkinText = Data.SystemText.Get("Shop_0252");
                                _layoutPurchaseFree10PacksButton.SetFreePackLeaderSkinText(leaderSkinText);
                            }
                            // Anniversary icon, pink ribbon and winter sprite are each driven by a
                            // flag on the entry.
                            _layoutPurchaseFree10PacksButton.SetIconActive(gachaInfo.IsShowAnniversaryIcon, gachaInfo.AnniversaryIconSpriteName);

                            _layoutPurchaseFree10PacksButton.SetPinkRibbon(gachaInfo.IsShowPinkRibbon);

                            _layoutPurchaseFree10PacksButton.SetWinterSprite((gachaInfo.IsShowWinterUI));

                            //  表示を中央寄せ
                            _free10PackCentering.Reposition();

                            // The glow effect receives the caller's resource list; the prerelease
                            // path passes null here through ShowStandardLayout.
                            _free10PackEffect.Setup("cmn_frame_glow_1", 0, resourceList);
                        }
                        break;
                }
            }

            // The pack point layout is configured after the loop, and its exchange callback
            // forwards the pack to _onClickExchangePackPoint.
            if (packConfig.IsUsePackPointLayout)
            {
                _packPointLayout.SetPackPointLayout(packConfig, () =>
                {
                    _onClickExchangePackPoint(packConfig);
                });
            }
        }

        /// <summary>
        /// Shows the plain description label with the pack description as given, with no
        /// placeholder replacement.
        /// </summary>
        private void SetStanderdInfoText(string packDescription)
        {
            _labelPackDescription.gameObject.SetActive(true);
            _labelPackDescription.text = packDescription;
        }

        /// <summary>
        /// Shows the prerelease point gauge, picks the count-limited or unrestricted root, and then
        /// builds the purchase button, reward button and text for that branch.
        /// </summary>
        private void ShowPrereleaseLayout(PackConfig packConfig)
        {
            PrereleasePurchaseInfo prereleasePurchaseInfo = packConfig.PrereleasePurchaseInfo;

            //　プレリリースのポイント表示
            _preReleasePointRoot.SetActive(true);
            // Fill ratio is current over limit as floats, for example 30 of 100 gives 0.3 and the
            // label "30/100".
            _preReleasePointGauge.Value = 
             (float)prereleasePurchaseInfo.PreReleasePointCurent / (float)prereleasePurchaseInfo.PreReleasePointLimit;
            _preReleasePointLabel.text =
                prereleasePurchaseInfo.PreReleasePointCurent.ToString() + "/" + prereleasePurchaseInfo.PreReleasePointLimit.ToString();

            _noLimitPrereleaseRoot.SetActive(!prereleasePurchaseInfo.IsCountLimitedPrerelease);

            if (prereleasePurchaseInfo.IsCountLimitedPrerelease)
            {
                _objPrereleaseLayoutRoot.SetActive(true);
            }
            else
            {
                _objUnrestrictedPrereleaseLayoutRoot.SetActive(true);

                // The pack point layout is offered only on unrestricted prereleases.
                if (packConfig.IsUsePackPointLayout)
                {
                    _packPointLayout.SetPackPointLayout(packConfig, () =>
                    {
                        _onClickExchangePackPoint(packConfig);
                    });
                }
            }

            // Prerelease packs are driven by their first child entry only.
            SetPrereleasePurchaseButton(packConfig, prereleasePurchaseInfo, packConfig.ChildGachaInfoList[0]);
            SetPrereleasePurchaseRewards(prereleasePurchaseInfo);
            SetPrereleaseInfoText(prereleasePurchaseInfo, packConfig.Description);
        }

        /// <summary>
        /// Sets the crystal cost first, then runs the full standard layout over all child entries,
        /// then overrides it with prerelease rules: purchased labels become "Shop_0206", rupy and
        /// ticket switch to purchased mode when their remaining count is zero, and the crystal
        /// button is enabled only while purchases remain.
        /// </summary>
        private void SetPrereleasePurchaseButton(PackConfig packConfig, PrereleasePurchaseInfo purchaseInfo, PackChildGachaInfo gachaInfo)
        {
            _layoutPurchaseCrystalButton.SetActiveLayout(true);

            _layoutPurchaseCrystalButton.SetBuyCostLabel(gachaInfo.Cost, "Shop_0058");


            ShowStandardLayout(packConfig, null);

            _layoutPurchaseCrystalButton.SetPurchasedLabel("Shop_0206");
            _layoutPurchaseRupyButton.SetPurchasedLabel("Shop_0206");
            _layoutPurchaseTicketButton.SetPurchasedLabel("Shop_0206");

            // Only exactly zero puts rupy and ticket into purchased mode; any other value clears
            // it.
            if (purchaseInfo.TicketRupyCountRemain == 0)
            {
                _layoutPurchaseRupyButton.SetPurchasedMode(true);
                _layoutPurchaseTicketButton.SetPurchasedMode(true);
            }
            else
            {
                _layoutPurchaseRupyButton.SetPurchasedMode(false);
                _layoutPurchaseTicketButton.SetPurchasedMode(false);
            }

            // 購入上限がないか、まだ購入可能な場合
            if (!purchaseInfo.IsCountLimitedPrerelease ||
                purchaseInfo.GetAbleBuyPackNum() > 0)
            {
                _layoutPurchaseCrystalButton.SetPurchasedMode(false);
                _layoutPurchaseCrystalButton.SetToGrayPurchaseButton(false);
                _layoutPurchaseCrystalButton.SetOnClickPurchaseButton(delegate ()
                {
                    _onClickPurchaseButton(packConfig, gachaInfo);
                });

            }
            else
            {
                _layoutPurchaseCrystalButton.SetPurchasedMode(true);
            }
        }

        /// <summary>
        /// Picks the reward button for the current prerelease branch and hides it when there are no
        /// rewards. Otherwise it rebinds its click so it opens the reward dialog for this pack's
        /// list.
        /// </summary>
        private void SetPrereleasePurchaseRewards(PrereleasePurchaseInfo purchaseInfo)
        {

            UIButton rewardButton = purchaseInfo.IsCountLimitedPrerelease ?
                _btnPrereleasePurchaseRewards : _btnUnrestrictedPrereleasePurchaseRewards;

            if (purchaseInfo.RewardsList.Count == 0)
            {
                rewardButton.gameObject.SetActive(false);
                return;
            }

            rewardButton.gameObject.SetActive(true);
            rewardButton.onClick.Clear();

            rewardButton.onClick.Add(new EventDelegate(delegate
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

                ShowPurchaseRewardDialog(purchaseInfo.RewardsList);
            }));

        }

        /// <summary>
        /// The same remaining-time text is put into the description placeholder and into the
        /// branch's remain-time label. Count-limited prereleases show current and limit counts;
        /// unrestricted ones show only the current count.
        /// </summary>
        private void SetPrereleaseInfoText(PrereleasePurchaseInfo purchaseInfo, string packDescription)
        {
            UILabel remainTime = purchaseInfo.IsCountLimitedPrerelease ?
                 _labelPrereleaseRemainTime : _labelUnrestrictedPrereleaseRemainTime;
            UILabel purchaseCount = purchaseInfo.IsCountLimitedPrerelease ?
                _labelPrereleasePurchaseCount : _labelUnrestrictedPrereleasePurchaseCount;

            var timeText = purchaseInfo.RemainTime.GetShowText("Shop_0179", "Shop_0178", "Shop_0177");

            _labelPackDescription.gameObject.SetActive(true);
            _labelPackDescription.text = packDescription.Replace(REPLACE_REMAIN, timeText);
            remainTime.text = purchaseInfo.RemainTime.GetShowText("Shop_0179", "Shop_0178", "Shop_0177");

            if (purchaseInfo.IsCountLimitedPrerelease)
            {
                purchaseCount.text = Data.SystemText.Get("Shop_0181",
                    new string[] { purchaseInfo.CurrentCount.ToString(), purchaseInfo.LimitCount.ToString() });

                _prereleaseRemainTimeRoot.SetActive(false);

            }
            else
            {
                purchaseCount.text = Data.SystemText.Get("Shop_0046", new string[] { purchaseInfo.CurrentCount.ToString() });
            }
        }

        /// <summary>
        /// Starts the once-a-minute description refresh, then enables purchase only while OpenCount
        /// is below OpenCountLimit, using the first child entry.
        /// </summary>
        private void ShowSpecialLayout(PackConfig packConfig)
        {
            UpdateDetailString(packConfig);

            SetSpecialPurchaseButton(packConfig, packConfig.ChildGachaInfoList[0], packConfig.OpenCountLimit > packConfig.OpenCount);


            SetSpecialPurchaseRewards(packConfig);
        }

        /// <summary>
        /// Returns the description unchanged when no remaining time is needed. Otherwise minutes
        /// round up and hours and days round down: 125 s shows 3 minutes, 0 s shows 0, 7200 s shows
        /// 2 hours and 90000 s shows 1 day. The result then goes through string.Format with the
        /// remaining purchase count, so any other brace in the description would make string.Format
        /// throw.
        /// </summary>
        private static string ReplaceDetailString(PackConfig packConfig)
        {
            string detailString = packConfig.Description;

            if (!packConfig.IsNeedRemainTime)
            {
                return detailString;
            }

            int remainTime = packConfig.RemainTime.Second;
            string unit;

            if (remainTime < SECONDS_PER_HOUR)
            {
                int displayMinute = remainTime > 0 ? ((remainTime / SECONDS_PER_MINUTE) + 1) : 0;

                unit = Data.SystemText.Get("Shop_0147", new string[] { displayMinute.ToString() });
            }
            else if (remainTime < SECONDS_PER_DAY)
            {
                int displayHour = remainTime / SECONDS_PER_HOUR;

                unit = Data.SystemText.Get("Shop_0146", new string[] { displayHour.ToString() });
            }
            else
            {
                int displayDay = remainTime / SECONDS_PER_DAY;

                unit = Data.SystemText.Get("Shop_0145", new string[] { displayDay.ToString() });
            }

            detailString = detailString.Replace(REPLACE_REMAIN, unit);

            // Each purchase uses 10 opens, for example a limit of 50 with 20 opened leaves 3;
            // step-up packs use their own remaining count instead.
            int purchaseable = (packConfig.OpenCountLimit - packConfig.OpenCount) / 10;
            if (GachaUI.IsTsStepupPackId(packConfig.PackId))
            {
                // ステップアップパックは残り回数がOpenCount/10ではない
                // Shop_0187: 残り購入可能回数{0}回
                purchaseable = packConfig.RemainStepupOpenCount;
            }
            return string.Format(detailString, purchaseable);
        }

        /// <summary>
        /// Replaces the current timer with one that fires at the next whole minute of the pack's
        /// clock and calls this method again, so the text keeps refreshing. For example,
        /// NowUnixTime ending in 42 seconds gives an 18 second delay. Because the old timer is
        /// removed first, only one refresh timer is ever registered.
        /// </summary>
        private void UpdateDetailString(PackConfig packConfig)
        {
            if (_currentTimer != null)
            {
                _timerManager.Remove(_currentTimer);
            }
            RepeatTimer timer = new RepeatTimer(
                // 毎分00秒に実行
                (float)(60.0 - (packConfig.RemainTime.NowUnixTime % 60.0)),
                delegate ()
                {
                    UpdateDetailString(packConfig);
                });

            _timerManager.Add(timer);
            _currentTimer = timer;

            //　スペシャルパックっぽくみせるために、explainTextふたつぶん用意しているよう
            //　ラベルを切り替えているので挙動は特別パックと同じです。
            if (packConfig.Category == PackCategory.LeaderSkinPack)
            {
                _labelPackDescription.gameObject.SetActive(true);
                _labelSpecialPackDescription.gameObject.SetActive(false);
                _labelPackDescription.text = ReplaceDetailString(packConfig);
                return;
            } 
            
            _labelSpecialPackDescription.gameObject.SetActive(true);
            _labelPackDescription.gameObject.SetActive(false);
            _labelSpecialPackDescription.text = ReplaceDetailString(packConfig);
        }

        /// <summary>
        /// While purchasable, step-up packs show the step-up button with the current step number
        /// and other packs show the crystal button. When not purchasable, the purchased marker is
        /// shown and both purchase buttons are hidden.
        /// </summary>
        private void SetSpecialPurchaseButton(PackConfig packConfig,
            PackChildGachaInfo gachaInfo, bool isPurchasable)
        {
            _layoutPurchaseCrystalButton.SetActiveLayout(true);

            if (isPurchasable)
            {
                if (GachaUI.IsTsStepupPackId(packConfig.PackId))
                {
                    _layoutPurchaseCrystalButton.SetActivePurchaseButton(false);
                    _layoutPurchaseStepupButton.SetActivePurchaseButton(true);
                    _layoutPurchaseStepupButton.SetToGrayPurchaseButton(false);
                    _layoutPurchaseStepupButton.SetOnClickPurchaseButton(delegate ()
                    {
                        _onClickPurchaseButton(packConfig, gachaInfo);
                    });

                    //Shop_0186: {0}回目の購入
                    int currentOpenCount = packConfig.TotalStepupOpenCount - packConfig.RemainStepupOpenCount + 1;
                    _layoutPurchaseStepupButton.SetInButtonText(Data.SystemText.Get("Shop_0186", new string[] { currentOpenCount.ToString() }));
                }
                else
                {
                    _layoutPurchaseCrystalButton.SetActivePurchaseButton(true);
                    _layoutPurchaseCrystalButton.SetToGrayPurchaseButton(false);
                    _layoutPurchaseCrystalButton.SetOnClickPurchaseButton(delegate ()
                    {
                        _onClickPurchaseButton(packConfig, gachaInfo);
                    });
                    _layoutPurchaseStepupButton.SetActivePurchaseButton(false);
                }
            }
            else
            {
                _layoutPurchaseCrystalButton.SetPurchasedVisible(true);
                _layoutPurchaseCrystalButton.SetActivePurchaseButton(false);
                _layoutPurchaseStepupButton.SetActivePurchaseButton(false);
            }

            // The cost label is set in both states and shows ten times the entry cost, for example
            // 300 shows 3000.
            int cost = gachaInfo.Cost * 10;

            _layoutPurchaseCrystalButton.SetBuyCostLabel(cost, "Shop_0112");
        }

        /// <summary>
        /// Shows the reward button only when the pack has special-pack rewards and the list is
        /// non-empty; the button was hidden in HidePackLayoutObject.
        /// </summary>
        private void SetSpecialPurchaseRewards(PackConfig packConfig)
        {
            if (!packConfig.IsExistSpecialPackPurchaseRewards)
                return;

            if (packConfig.SpecialPackRewardsList.Count == 0)
                return;

            _btnSpecialPackReward.gameObject.SetActive(true);

            _btnSpecialPackReward.onClick.Clear();

            _btnSpecialPackReward.onClick.Add(new EventDelegate(delegate
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

                ShowPurchaseRewardDialog(packConfig.SpecialPackRewardsList);
            }));

        }

        /// <summary>
        /// Uses the free entry returned by CanFreeBuyInfo when there is one; otherwise it falls
        /// back to the ticket button for the first child entry.
        /// </summary>
        private void ShowLegendLayout(PackConfig packConfig, List<string> resourceList)
        {
            SetLegendInfoText(packConfig.Description);

            PackChildGachaInfo freePackInfo = packConfig.CanFreeBuyInfo();
            if (freePackInfo != null)
            {
                SetFreeLegendTicketButton(packConfig, freePackInfo, resourceList);
            }
            else
            {
                SetLegendPurchaseButton(packConfig, packConfig.ChildGachaInfoList[0]);
            }
        }

        /// <summary>
        /// Moves the ticket button to the legend position and clears purchased mode; it is enabled
        /// and bound only when owned tickets cover the cost.
        /// </summary>
        private void SetLegendPurchaseButton(PackConfig packConfig, PackChildGachaInfo gachaInfo)
        {
            _layoutPurchaseFree10PacksButton.SetActiveLayout(false);
            _layoutPurchaseTicketButton.SetActiveLayout(true);
            _layoutPurchaseTicketButton.SetPurchasedMode(false);
            _layoutPurchaseTicketButton.LayoutLocalPosition = LEGEND_PACK_TICKET_POSITION;
            _layoutPurchaseTicketButton.SetHaveItemLabel(gachaInfo.CostGoodsCount);
            _layoutPurchaseTicketButton.SetBuyCostLabel(gachaInfo.Cost, "Shop_0057");

            if (gachaInfo.CostGoodsCount >= gachaInfo.Cost)
            {
                _layoutPurchaseTicketButton.SetToGrayPurchaseButton(false);
                _layoutPurchaseTicketButton.SetOnClickPurchaseButton(delegate ()
                {
                    _onClickPurchaseButton(packConfig, gachaInfo);
                });
            }
            else
            {
                _layoutPurchaseTicketButton.SetToGrayPurchaseButton(true);
            }
        }

        /// <summary>
        /// Hides the ticket button and shows the free-pack button with its remain-count root hidden
        /// and the leader-skin element off. The labels use the same draw count and key choice as
        /// the standard free-pack branch.
        /// </summary>
        private void SetFreeLegendTicketButton(PackConfig packConfig, PackChildGachaInfo gachaInfo, List<string> resourceList)
        {
            _layoutPurchaseTicketButton.SetActiveLayout(false);

            _layoutPurchaseFree10PacksButton.SetActiveLayout(true);
            _layoutPurchaseFree10PacksButton.SetRemainCountRootVisible(false);
            _layoutPurchaseFree10PacksButton.SetPinkRibbon(gachaInfo.IsShowPinkRibbon);
            _layoutPurchaseFree10PacksButton.SetActivePurchaseButton(true);
            _layoutPurchaseFree10PacksButton.SetToGrayPurchaseButton(false);
            _layoutPurchaseFree10PacksButton.SetOnClickPurchaseButton(delegate ()
            {
                _onClickPurchaseButton(packConfig, gachaInfo);
            });
            _layoutPurchaseFree10PacksButton.SetFreePackLeaderSkinVisible(false);
            _layoutPurchaseFree10PacksButton.SetRemainLabelVisible(true);
            _layoutPurchaseFree10PacksButton.SetHaveItemLabel(gachaInfo.AvailableCount / gachaInfo.PackCountBuyPer);
            _layoutPurchaseFree10PacksButton.SetBuyCostLabel(gachaInfo.PackCountBuyPer, gachaInfo.PackCountBuyPer == 1 ? "Shop_0222" : "Shop_0233");
            _layoutPurchaseFree10PacksButton.SetIconActive(gachaInfo.IsShowAnniversaryIcon, gachaInfo.AnniversaryIconSpriteName);

            //  表示を中央寄せ
            _free10PackCentering.Reposition();

            _free10PackEffect.Setup("cmn_frame_glow_1", 0, resourceList);
        }
        /// <summary>
        /// Legend packs put the raw description into the special description label.
        /// </summary>
        private void SetLegendInfoText(string packDescription)
        {
            _labelSpecialPackDescription.gameObject.SetActive(true);
            _labelSpecialPackDescription.text = packDescription;
        }

        /// <summary>
        /// Shows the crystal button for the first child entry when no free entry exists, otherwise
        /// the free-pack button; the pink ribbon always comes from the first child entry.
        /// </summary>
        private void ShowRotationStarterLayout(PackConfig packConfig, List<string> resourceList)
        {
            PackChildGachaInfo freePackInfo = packConfig.CanFreeBuyInfo();

            _layoutPurchaseFree10PacksButton.SetActiveLayout(false);
            _layoutPurchaseFree10PacksButton.SetPinkRibbon(packConfig.ChildGachaInfoList[0].IsShowPinkRibbon);

            if (freePackInfo == null)
            {
                SetRotationStarterButton(packConfig, packConfig.ChildGachaInfoList[0], packConfig.OpenCountLimit > packConfig.OpenCount);
            }
            else
            {
                SetFreeRotationStarter(packConfig, freePackInfo, resourceList);
            }

            SetRotationStarterInfoText(packConfig);
        }
        /// <summary>
        /// Formats the description with the remaining purchase count, using 10 opens per purchase
        /// as in ReplaceDetailString, but without step-up handling or a remaining-time token.
        /// </summary>
        private void SetRotationStarterInfoText(PackConfig packConfig)
        {
            _labelSpecialPackDescription.gameObject.SetActive(true);
            int purchaseable = (packConfig.OpenCountLimit - packConfig.OpenCount) / 10;
            _labelSpecialPackDescription.text = string.Format(packConfig.Description, purchaseable);

        }
        /// <summary>
        /// Free rotation starter shows the free-pack button with appeal text in place of the remain
        /// count; the text carries the pack count per draw.
        /// </summary>
        private void SetFreeRotationStarter(PackConfig packConfig, PackChildGachaInfo gachaInfo, List<string> resourceList)
        {
            _layoutPurchaseCrystalButton.SetActiveLayout(false);

            _layoutPurchaseFree10PacksButton.SetActiveLayout(true);
            _layoutPurchaseFree10PacksButton.SetRemainCountRootVisible(false);
            _layoutPurchaseFree10PacksButton.SetActivePurchaseButton(true);
            _layoutPurchaseFree10PacksButton.SetToGrayPurchaseButton(false);
            _layoutPurchaseFree10PacksButton.SetOnClickPurchaseButton(delegate ()
            {
                _onClickPurchaseButton(packConfig, gachaInfo);
            });
            _layoutPurchaseFree10PacksButton.SetFreePackLeaderSkinVisible(false);
            _layoutPurchaseFree10PacksButton.SetFreePackApealTextVisible(true);
            _layoutPurchaseFree10PacksButton.SetFreePackApealText(Data.SystemText.Get("Shop_0255", new string[] { gachaInfo.PackCountBuyPer.ToString() }));
            _layoutPurchaseFree10PacksButton.SetBuyCostLabel(gachaInfo.PackCountBuyPer, gachaInfo.PackCountBuyPer == 1 ? "Shop_0222" : "Shop_0233");


            _free10PackEffect.Setup("cmn_frame_glow_1", 0, resourceList);
        }
        /// <summary>
        /// The cost label, ten times the entry cost, is written only when purchasable; otherwise
        /// the purchased marker is shown and the purchase button is hidden.
        /// </summary>
        private void SetRotationStarterButton(PackConfig packConfig, PackChildGachaInfo gachaInfo,
           bool isPurchasable)
        {
            _layoutPurchaseCrystalButton.SetActiveLayout(true);

            if (isPurchasable)
            {
                _layoutPurchaseCrystalButton.SetActivePurchaseButton(true);
                _layoutPurchaseCrystalButton.SetToGrayPurchaseButton(false);
                _layoutPurchaseCrystalButton.SetOnClickPurchaseButton(delegate ()
                {
                    _onClickPurchaseButton(packConfig, gachaInfo);
                });

                int cost = gachaInfo.Cost * 10;

                _layoutPurchaseCrystalButton.SetBuyCostLabel(cost, "Shop_0112");
            }
            else
            {
                _layoutPurchaseCrystalButton.SetPurchasedVisible(true);
                _layoutPurchaseCrystalButton.SetActivePurchaseButton(false);
            }


        }
    }
}
