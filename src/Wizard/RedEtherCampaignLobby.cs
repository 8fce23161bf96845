/*
 * Shows the red ether campaign lobby: totals, daily and battle progress, a mission reward list and
 * a gauge, over a background with an effect attached to a red ether sprite. onFirstStart fetches
 * the lobby data over the network, then LoadResources loads the background, icon and effect and
 * waits for the effect's shaders, and only after that does Initialize build the UI. UpdateBGSize
 * first records where the sprite sits relative to the background. Afterwards, whenever Update sees
 * the front camera's pixel size change, it re-fits the background and moves and scales the sprite
 * and effect to keep those proportions. Every loaded path is collected in _loadFileList and
 * released when the screen closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cute;


namespace Wizard
{
	using static Cute.Toolbox;
    public class RedEtherCampaignLobby : UIBase
    {
        /// <summary>
        /// Asset name only. The full path comes from GetBackGroundTexturePath, which turns it into
        /// a fetch or load path.
        /// </summary>
        private const string BG_TEXTURE_PATH = "bg_liquid";

        // 縦/横比
        private const float ASPECT_RATIO = 720f / 1280f;

        // リバース縦/横比
        private const float ASPECT_RATIO_REVERSE = 1280f / 720f;

        // エフェクトscale
        private const float EFFECT_SCALE = 320f;

        // エフェクトSortOrder
        private const int EFFECT_SORT_ORDER = 10;

        // TopBarのSortOrder
        private const int TOP_BAR_SORT_ORDER = 20;

        // エフェクトのSortingLayer
        private const string EFFECT_SORT_LAYER = "Default";

        // エフェクト場所
        private readonly Vector3 EFFECT_POSITION = new Vector3(308f, 10f, 0f);

        [SerializeField]
        private UITexture _bg = null;

        [SerializeField]
        private ResourceHandler _resourceHandler;

        [SerializeField]
        private GameObject _rewardItemPrefab;

        [SerializeField]
        private UIGrid _grid;

        [SerializeField]
        private UIGauge _gauge;

        [SerializeField]
        private UILabel _dailyEtherLabel;

        [SerializeField]
        private UILabel _totalEtherLabel;

        [SerializeField]
        private UILabel _campaignTimeLabel;

        [SerializeField]
        private UILabel _redEtherMissionLabel;

        [SerializeField]
        private UILabel _battleGetEtherLabel;

        [SerializeField]
        private UIButton _infomationButton;

        [SerializeField]
        private UISprite _redEtherSprite;

        [SerializeField]
        private GameObject _completeDailyEther;

        /// <summary>
        /// Every path loaded for this screen, including the ones returned by SetUIParticleShader,
        /// so onClose can release them all as one group.
        /// </summary>
        private List<string> _loadFileList = new List<string>();

        private RedEtherCampaignLobbyData _lobbyData;

        /// <summary>
        /// Front camera pixel size at the last layout. Update compares it with the current size to
        /// detect a resize. Both start at 0, before the first layout.
        /// </summary>
        private int _saveScreenWidth = 0;

        private int _saveScreenHeight = 0;

        /// <summary>
        /// Makes the first UpdateBGSize call record the sprite's original position, width and
        /// proportions. Later calls reuse those values and never measure again.
        /// </summary>
        private bool _isFirstUpdateBG = true;

        private Vector3 _redEtherOriginalPosition;

        /// <summary>
        /// Sprite's x offset from the background's left edge as a fraction of the background's
        /// width, captured on the first layout.
        /// </summary>
        private float _worldPositionRate;

        /// <summary>
        /// Sprite's world width as a fraction of the background's world width, captured on the
        /// first layout.
        /// </summary>
        private float _worldScaleRate;

        private float _originalRedEtherWidth;

        private GameObject _effect;

        #region リソースパス取得

        /// <summary>
        /// 背景テクスチャのパス取得
        /// </summary>
        /// <param name="isFetch">フェッチ時か</param>
        /// <returns>ファイルパス</returns>
        private string GetBackGroundTexturePath(bool isFetch)
        {
            // isFetch false gives the path used to load the asset group and true the path used to
            // read the loaded object. Both forms of each path are used in this class.
            return ResourcesManager.GetAssetTypePath(BG_TEXTURE_PATH, ResourcesManager.AssetLoadPathType.Background, isFetch);
        }

        /// <summary>
        /// 赤エーテルアイコンのパス取得
        /// </summary>
        /// <param name="isFetch">フェッチ時か</param>
        /// <returns>ファイルパス</returns>
        private string GetRedEtherIconPath(bool isFetch)
        {
            // The icon's asset name comes from the red ether goods type and is not a fixed string.
            return ResourcesManager.GetAssetTypePath(UserGoods.GetUserGoodsImageName(UserGoods.Type.RedEther), ResourcesManager.AssetLoadPathType.Item, isFetch);
        }

        /// <summary>
        /// エフェクトのパス取得
        /// </summary>
        /// <param name="isFetch">フェッチ時か</param>
        /// <returns>ファイルパス</returns>
        private string GetEffectPath(bool isFetch)
        {
            return ResourcesManager.GetAssetTypePath("cmn_redether_lobby_1", ResourcesManager.AssetLoadPathType.Effect2D, isFetch);
        }

        #endregion

        public override void onFirstStart()
        {
            base.onFirstStart();

            RedEtherCampaignLobbyTask task = new RedEtherCampaignLobbyTask();

			// The result code is not checked. The callback reads task.Result and moves on to
			// loading resources.
			StartCoroutine(NetworkManager.Connect(
			task, (resultCode) =>
			{
                _lobbyData = task.Result;

                // Initialize runs only after both the data and the assets are ready, because it
                // reads _lobbyData and loads objects with their fetch paths.
                StartCoroutine(LoadResources(() =>
                {
				    UIManager.GetInstance().OnReadyViewScene();
				    Initialize();
                }));
            }));
		}

        protected override void onClose()
        {
            base.onClose();

            // Releases the whole group, including shader assets from SetUIParticleShader, and
            // clears the list so a second close does not remove the same paths again.
            ResourcesManager.RemoveAssetGroup(_loadFileList);
            _loadFileList.Clear();
        }

        private void Initialize()
        {
            // The top bar and background come before the other parts. InitializeBackGround's
            // UpdateBGSize needs _effect, which LoadResources has already created.
            InitializeTopBar();
            InitializeBackGround();

            InitializeMissionList();

            InitializeGauge();

			// Shown as "got/max", for example 1750 of a 3500 daily cap reads "1750/3500".
			_dailyEtherLabel.text = _lobbyData.DailyGetRedEther.ToString() + "/" + _lobbyData.DailyMaxRedEther.ToString();
            _battleGetEtherLabel.text = _lobbyData.BattleGetRedEther.ToString() + "/" + _lobbyData.BattleMaxRedEther.ToString();
            _totalEtherLabel.text = _lobbyData.TotalRedEther.ToString();
            _campaignTimeLabel.text = Data.SystemText.Get("RedEther_0003", _lobbyData.CampaignStartTime, _lobbyData.CampaignEndTime);
            _redEtherMissionLabel.text = _lobbyData.RedEtherMissionCount.ToString() + "/" + _lobbyData.RedEtherMissionMax.ToString();

            // Compared with >=, so the completion mark also shows when the count goes past the
            // cap, or when the cap is 0.
            _completeDailyEther.SetActive(_lobbyData.DailyGetRedEther >= _lobbyData.DailyMaxRedEther);

            // Added during Initialize, which the callback chain in onFirstStart reaches once, so
            // the handler is registered a single time.
            _infomationButton.onClick.Add(new EventDelegate(() => 
            {
                OnClickInfomationButton();
            }));

            UIManager.GetInstance().CheckFirstTips(FirstTips.TipsType.RedEtherCampaign);
		}

        private void InitializeMissionList()
        {
            // One prefab instance per reward, in RewardList order, so unachieved missions come
            // before achieved ones. The grid is repositioned once, after all children have been
            // added.
            foreach (var reward in _lobbyData.RewardList)
            {
                GameObject obj = NGUITools.AddChild(_grid.gameObject, _rewardItemPrefab);
                obj.SetActive(true);

                var achievement = obj.GetComponent<AchievementWindowBase>();
                achievement.SetRedEtherMission(reward, _resourceHandler);
            }

            _grid.Reposition();
        }

        private void InitializeGauge()
        {
            // A cap of 0 shows a full gauge and avoids dividing by zero. Otherwise the fill is the
            // ratio: 1750/3500 gives 0.5.
            _gauge.Value = _lobbyData.DailyMaxRedEther > 0 ? (float)_lobbyData.DailyGetRedEther / (float)_lobbyData.DailyMaxRedEther : 1f;
        }

        private IEnumerator LoadResources(System.Action callBack)
        {
			List<string> loadList = new List<string>();

            loadList.Add(GetBackGroundTexturePath(false));
            loadList.Add(GetRedEtherIconPath(false));
            loadList.Add(GetEffectPath(false));

            yield return StartCoroutine(ResourcesManager.LoadAssetGroupAsync(loadList));
            // The paths are recorded only after the group load finishes, and onClose releases
            // them.
            _loadFileList.AddRange(loadList);

            // The effect is created here, before Initialize runs, so the first UpdateBGSize finds
            // it and places it.
            InitializeEffect();
            {
                bool isLoading = true;
                // SetUIParticleShader returns more paths to release and reports completion through
                // the callback. The loop below yields one frame at a time until that callback
                // clears isLoading.
                _loadFileList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_effect, () =>
                {
                    isLoading = false;
                }));
                while (isLoading)
                {
                    yield return null;
                }
            }


			callBack.Call();
		}

        private void InitializeEffect()
        {
            _effect = ResourcesManager.LoadObject(GetEffectPath(true)) as GameObject;

            // Replaces the loaded prefab reference with a scene instance, so _effect holds the
            // instance and not the asset.
            _effect = Instantiate(_effect) as GameObject;
            foreach (var renderer in _effect.GetComponentsInChildren<Renderer>())
            {
                renderer.sortingLayerName = EFFECT_SORT_LAYER;
                renderer.sortingOrder = EFFECT_SORT_ORDER;
            }
        }

        private void InitializeTopBar()
		{
            // マイページの「レッドエーテル」ボタンの場所を初期に選択
            UIManager.ChangeViewSceneParam param = new UIManager.ChangeViewSceneParam();
            // Index 0 of the MyPage menu is what the top bar's back navigation opens with.
            param.MyPageMenuIndex = 0;

			var name = Data.SystemText.Get("RedEther_0001");
            var topBar = UIManager.GetInstance().CreateTopBar(gameObject, name, UIManager.ViewScene.MyPage, true, param).gameObject;
            // The top bar's order of 20 is above the effect's order of 10, so the effect never
            // covers the bar.
            topBar.layer = LayerMask.NameToLayer("FrontUI");
            topBar.GetComponent<TopBar>().SetSortingOrder(TOP_BAR_SORT_ORDER);
		}

		private void InitializeBackGround()
		{
			_bg.mainTexture = ResourcesManager.LoadObject(GetBackGroundTexturePath(true)) as Texture;

            UpdateBGSize();
		}

		private void UpdateBGSize()
		{
			var frontCamera = UIManager.GetInstance().FrontCamera;

			// Viewport (0,1) is the top-left corner of the camera and (1,0) the bottom-right.
			// worldYZero and worldYOne below are those two corners, whatever their names suggest.
			var posY = new Vector3(0f, 1f, 0f);
            var posX = new Vector3(1f, 0f, 0f);

            var worldYZero = frontCamera.ViewportToWorldPoint(posY);
            var worldYOne = frontCamera.ViewportToWorldPoint(posX);

            // Converted into this object's local space so that widths and heights compare directly
            // with the widget sizes.
            var localYZero = transform.InverseTransformPoint(worldYZero);
            var localYOne = transform.InverseTransformPoint(worldYOne);

            float screenHeight = frontCamera.pixelHeight;
            float screenWidth = frontCamera.pixelWidth;
            float width;

            // Height over width in pixels. A 2400x1080 screen gives 0.45 and a 1920x1080 screen
            // gives 0.5625.
            var screenRate = screenHeight / screenWidth;
            
            if (_isFirstUpdateBG) 
            {
                _isFirstUpdateBG = false;

                _redEtherOriginalPosition = _redEtherSprite.transform.localPosition;
                _originalRedEtherWidth = _redEtherSprite.width;

                // 今の表示に基づいてレッドエーテルと背景の位置の比率を求める
                var bgConers = _bg.localCorners;
                var redEtherConers = _redEtherSprite.localCorners;

                // Corners 0 and 2 of the widget's local corners are its bottom-left and top-right,
                // so their x values span the widget's full width.
                var leftPositonOfBG = _bg.transform.TransformPoint(bgConers[0]);
                var rightPositonOfBG = _bg.transform.TransformPoint(bgConers[2]);

                var leftPositionOfRedEther = _redEtherSprite.transform.TransformPoint(redEtherConers[0]);
                var rightPositionOfRedEther = _redEtherSprite.transform.TransformPoint(redEtherConers[2]);

                var widthOfRedEther = rightPositionOfRedEther.x - leftPositionOfRedEther.x;
                var shiftPisitionXOfRedEther = _redEtherSprite.transform.position.x - leftPositonOfBG.x;

                var widthOfBG = rightPositonOfBG.x - leftPositonOfBG.x; // 最初の横幅
                // Abs keeps the fraction positive if the sprite's centre lies left of the
                // background's left edge.
                _worldPositionRate = Mathf.Abs(shiftPisitionXOfRedEther / widthOfBG);
                _worldScaleRate = widthOfRedEther / widthOfBG; 
            }

            // The background's x is set to the viewport's left edge in local space, with y and z
            // at 0.
            _bg.transform.localPosition = new Vector3(localYZero.x, 0f, 0f);

			// Screens wider than the ratio (0.45 < 0.5625) take the full visible width. Others,
			// including exactly 0.5625, take the visible height times 1280/720, so a 720-unit
			// height gives 1280.
			if (screenRate < ASPECT_RATIO)
            {
                width = localYOne.x - localYZero.x;
                _bg.width = (int)Math.Ceiling(width);
            }
			else
            {
                width = (localYZero.y - localYOne.y) * ASPECT_RATIO_REVERSE;
                _bg.width = (int)Math.Ceiling(width);
			}

            // Keeps the sprite's width at the fraction of the background recorded on the first
            // layout. Ceiling rounds up, so a computed 301.2 becomes 302.
            _redEtherSprite.width = (int)Math.Ceiling(width * _worldScaleRate);
            // Restoring the recorded position first means the previous layout's x shift does not
            // build up. Only x is then replaced, so y and z stay at their recorded values.
            _redEtherSprite.transform.localPosition = _redEtherOriginalPosition; // 元の場所に戻して位置を計算する

            var conersForBG = _bg.localCorners;
            var leftPositionOfBG = _bg.transform.TransformPoint(conersForBG[0]);
            var rightPositionOfBG = _bg.transform.TransformPoint(conersForBG[2]);

            var redEtherPosition = _redEtherSprite.transform.position;
            // Puts the sprite at the recorded fraction of the new background width. For example, a
            // background from 0 to 10 with a rate of 0.3 puts it at x = 3.
            redEtherPosition.x = leftPositionOfBG.x + (rightPositionOfBG.x - leftPositionOfBG.x) * _worldPositionRate;
            _redEtherSprite.transform.position = redEtherPosition;

            if (_effect != null)
            {
                // Integer width divided by a float width gives a float ratio. 200 growing to 300
                // gives 1.5, so the offset becomes (462, 15, 0) and the scale 480.
                var rate = _redEtherSprite.width / _originalRedEtherWidth; // サイズ調整
                // Re-parented on every layout, so the effect follows the sprite and its local
                // offset is measured from the sprite.
                _effect.transform.parent = _redEtherSprite.transform;
                _effect.transform.localPosition = EFFECT_POSITION * rate; // 背景の拡大率にエフェクトの場所を合わせる

                _effect.transform.localScale = Vector3.one * EFFECT_SCALE * rate; // エフェクトの大きさはここで決める

                _effect.SetActive(true);
            }

            // Saved after the layout so that CheckScreenSizeChange lays out again only on the next
            // real size change.
            _saveScreenWidth = UIManager.GetInstance().FrontCameraPixelWidth;
            _saveScreenHeight = UIManager.GetInstance().FrontCameraPixelHeight;
        }

        private void CheckScreenSizeChange()
        {
            // A change in either dimension is enough, so both rotation and a resize trigger a
            // re-layout.
            if (UIManager.GetInstance().FrontCameraPixelWidth != _saveScreenWidth ||
            UIManager.GetInstance().FrontCameraPixelHeight != _saveScreenHeight)
            {
                UpdateBGSize();
            }
        }

		void Update()
		{
            CheckScreenSizeChange();
        }

        private void OnClickInfomationButton() 
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

            UIManager.GetInstance().StartFirstTips(FirstTips.TipsType.RedEtherCampaign);
        }
	}
}
