/*
 * Shows one lottery campaign page. A static number set by ChangeSceneLotteryPage tells onOpen
 * which campaign to request from the server. Init then turns the reply into the period label, the
 * layout, the treasure-box grid, and the optional double-chance, big-chance and mission boxes.
 * LoadResources loads the needed assets as one group before any box is built, and records each
 * path in _loadedResourceList so onClose can release them together. Tapping an unopened box sends
 * a receive request chosen by box type; the prize images load, RunOpenBoxEffect plays the opening,
 * ShowReceivedDialog lists the prizes, and closing that dialog fades the opening out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Cute;

namespace Wizard.Lottery
{
	public class LotteryPage : UIBase
	{
		#region 定数

		/// <summary>
		/// These ids are compared against _lotteryNo. The 6th, 7th and 8th anniversary ids and
		/// END_OF_YEAR_CAMPAIGN_ID switch the period label to the three-date text in Init. Only the
		/// 6th anniversary id also changes the mission box positions, category texts and label
		/// width.
		/// </summary>
		private const int SIXTH_ANNIVERSARY_ID = 11;    //6周年記念キャンペーンID
		private const int SEVENTH_ANNIVERSARY_ID = 13;	//7周年記念キャンペーンID
		private const int END_OF_YEAR_CAMPAIGN_ID = 14;	//年末キャンペーンID
		private const int EIGHT_ANNIVERSARY_ID = 15;    //8周年記念キャンペーンID

		/// <summary>
		/// Both names are queued under the Lottery path type in LoadResources, so the textures are
		/// loaded together with the rest of the page's assets.
		/// </summary>
		public const string TEXTURE_NAME_RECEIVED_LOTTERY_BOX = "thumbnail_lottery";
		public const string TEXTURE_NAME_BLANK = "thumbnail_blank";
		private const string TEXTURE_NAME_W_CHANCE_TITLE = "lottery_w_chance";
		private const string TEXTURE_NAME_BIG_CHANCE_TITLE = "campaign_title_03";

		/// <summary>
		/// LoadResources uses TODAY_EFFECT_SMALL only when the layout entry for the box count has
		/// UseDefaultTodayEffect false. For example, a big-chance page with 10 boxes gets the small
		/// effect, a normal page with 10, 12 or 14 boxes gets the default, and a count with no
		/// entry keeps the default.
		/// </summary>
		private const string TODAY_EFFECT_DEFAULT = "cmn_login_icon_3"; 
		private const string TODAY_EFFECT_SMALL = "cmn_campaign_icon_1";  

		/// <summary>
		/// TEXTURE_LOTTERY_TICKET2 is queued in LoadResources and also loaded by full path in
		/// RunOpenBoxEffect as the box image for every opening that is not a big-chance box.
		/// </summary>
		public const string TEXTURE_LOTTERY_TICKET = "box_lottery_01_close";
		public const string TEXTURE_LOTTERY_TICKET2 = "box_lottery_02_close";

		/// <summary>
		/// This one string serves as the cue sheet name and the .acb file stem in AddSeCueSheet,
		/// and as both sheet and cue in RunOpenBoxEffect; the sheet must be added before the sound
		/// plays.
		/// </summary>
		public const string SE_BOX_OPEN_LOTTERY_TICKET_01 = "se_sys_box_open_lottery_ticket_01";
		
		#endregion 定数

		#region インスペクタ

		[SerializeField]
		private UITexture _textureTopImage;
		[SerializeField]
		private UILabel _labelCampaignPeriod;
		[SerializeField]
		private UITexture _backGround;
		//宝箱
		[SerializeField]
		private GameObject _originalTreasureBox;
		/// <summary>
		/// Template used instead of _originalTreasureBox when the layout entry has
		/// UseDefaultTreasureBox false, which is the normal 12-box layout.
		/// </summary>
		[SerializeField]
		private GameObject _originalTreasureBox2;	//奇数設定
		/// <summary>
		/// Init sets maxPerLine from GRID_PER_LINE, and sets the cell size and position from the
		/// layout entry when one exists.
		/// </summary>
		[SerializeField]
		private UIGrid _gridTreasureBox;
		[SerializeField]
		private LotterySpecialRewardDialog _prefabSpecialRewardDialog; //スポット報酬演出
		/// <summary>
		/// These two boxes are scene objects rather than clones; Init hides each one when the reply
		/// lacks its data.
		/// </summary>
		[SerializeField]
		private LotteryTreasureBox _doubleChanceTreasureBox;
		[SerializeField]
		private LotteryTreasureBox _bigChanceTreasureBox;
		[SerializeField]
		private UITexture _textureWChanceTitle;
		[SerializeField]
		private UISprite _treasureBoxBackGround;
		[SerializeField]
		private GameObject _missionListRoot;
		[SerializeField]
		private GameObject _missionListParent;
		/// <summary>
		/// Cloned once per mission reward by InitializeMissionList and then hidden.
		/// </summary>
		[SerializeField]
		private GameObject _missionListTreasureBoxOriginal;
		[SerializeField]
		private UIButton _missionFactorButton; //当選倍率
		[SerializeField]
		private UISprite _missionBoxBackGround; //実績報酬宝箱の背景
		[SerializeField]
		private GameObject _missionDialogPrefab; //実績報酬ダイアログプレハブ
		/// <summary>
		/// When the mission factor button is hidden, Init moves this button to local y = 0.
		/// </summary>
		[SerializeField]
		private GameObject _rewardSiteButton; //還元率
		[SerializeField]
		private GameObject _categoryLabel; // カテゴリラベル
		[SerializeField]
		private GameObject _itemListRoot; //宝箱リスト

        /// <summary>
        /// Active only while a prize is being received; while it is active,
        /// SetProtectColliderEnable also turns the back key off.
        /// </summary>
        [SerializeField]
        private GameObject _clickProtectCollider;

        #endregion インスペクタ

#pragma warning restore 0649

		/// <summary>
		/// _boxOpenEffectObj and _treasureEffectObj are made anew for each opening in
		/// RunOpenBoxEffect, and the treasure effect is parented under the panel. _effectCurrentBox
		/// is made once, in LoadResources, and is moved under the current-day box.
		/// </summary>
		private GameObject _boxOpenEffectObj;
		private GameObject _treasureEffectObj;
		private GameObject _effectCurrentBox;

		/// <summary>
		/// Set at the start of RunOpenBoxEffect and cleared only at the end of RunHideBoxEffect, so
		/// it stays true through both the animation and the reward dialog. While it is true, every
		/// box tap is ignored.
		/// </summary>
		private bool _isPlayBoxOpenEffect = false;	//開封演出再生中かどうか

		/// <summary>
		/// The number must be stored before the scene change, because onOpen reads _lotteryNo to
		/// build its request.
		/// </summary>
		public static void ChangeSceneLotteryPage(int no)
		{
			_lotteryNo = no;
			UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.LotteryPage);
		}

		//6周年キャンペーン判定
		private static bool Is6thAnniversary()
		{
			return (_lotteryNo == SIXTH_ANNIVERSARY_ID);
		}

		//7周年キャンペーン判定
		private static bool Is7thAnniversary()
		{
			return (_lotteryNo == SEVENTH_ANNIVERSARY_ID);
		}

		//8周年キャンペーン判定
		private static bool Is8thAnniversary()
		{
			return (_lotteryNo == EIGHT_ANNIVERSARY_ID);
		}

		/// <summary>
		/// 起動時イベント.
		/// </summary>
		public override void onFirstStart()
		{
			this.IsShowFooterMenu = true;
			base.onFirstStart();
		}

		/// <summary>
		/// 抽選サイトボタンタップイベント
		/// </summary>
		public void OnClickInfoSiteBtn()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);    // SE
			// _infoSiteUrl stays empty until Init copies InfoUrl from the server reply.
			UIManager.ShowDialogUrl(Data.SystemText.Get("Mission_0049"), _infoSiteUrl, null);
        }

		/// <summary>
		/// Static, so the value outlives page instances; the anniversary checks and the
		/// double-chance and big-chance receive tasks all read it.
		/// </summary>
		static int _lotteryNo;

		/// <summary>
		/// 開いた直後に行う処理
		/// </summary>
		protected override void onOpen()
		{
			base.onOpen();
            // Reset on each open so that no protect state carries over from an earlier visit.
            _clickProtectCollider.SetActive(false);

			// ヘッドライン更新
			string title = Data.SystemText.Get("Mission_0048");
			// The top bar points back to MyPage, and its object is placed on the MyPage layer.
			UIManager.GetInstance().CreateTopBar(this.gameObject, title, UIManager.ViewScene.MyPage, true).gameObject.layer = LayerMask.NameToLayer("MyPage");
			this.InitFooter();
			
			// All page content is built inside the Connect callback from task.Result; the callback
			// does not look at the returned code.
			LotteryInfoTask task = new LotteryInfoTask();
			task.SetParameter(_lotteryNo);
			StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
				{
					this.Init(task.Result);
				}));
		}

		/// <summary>
		/// 閉じた直後に行う処理 
		/// </summary>
		protected override void onClose()
		{
			base.onClose();

			// Releases every asset path recorded during this visit and restores the footer label
			// colors.
			UnloadResources();
			UIManager.GetInstance()._Footer.CancelOverwriteLabelColors();
		}
		
		private void Init(LotteryInfoTask.LotteryInfoData lotteryData)
		{
			//大当たり演出
			_isBigChance = (lotteryData.BigChanceMission != null
				&& lotteryData.BigChanceReward != null);

			// _isBigChance, assigned just above, needs both the big-chance mission and reward. It
			// picks the layout table, the mission texts and the box positions, and LoadResources
			// reads it too. The open time is kept for the big-chance box label.
			_bigChanceOpenTime = lotteryData.BigChanceOpenTime;

			var period = ConvertTime.ToLocal(lotteryData.StartTime, lotteryData.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			var closeTime = ConvertTime.ToLocal(lotteryData.CloseTime, ConvertTime.FORMAT.TIME_DATE_LONG);
			//記念キャンペーンの期間
			if(Is6thAnniversary() ||
			   Is7thAnniversary() ||
			   Is8thAnniversary() ||
			   _lotteryNo == END_OF_YEAR_CAMPAIGN_ID) {
				//終了日//配布開始//締切
				var endTime = ConvertTime.ToLocal(lotteryData.EndTime, ConvertTime.FORMAT.TIME_DATE_LONG);
				// The anniversary and year-end text receives three dates in this order: end time,
				// open time, close time.
				var startTime = ConvertTime.ToLocal(lotteryData.OpenTime, ConvertTime.FORMAT.TIME_DATE_LONG);
				var presentCloseTime = ConvertTime.ToLocal(lotteryData.CloseTime, ConvertTime.FORMAT.TIME_DATE_LONG);
				_labelCampaignPeriod.text = Data.SystemText.Get("Mission_0097", new string[] { endTime, startTime, presentCloseTime });
			}
			else {
				// Every other campaign receives two values: the start–end period and the close
				// time.
				_labelCampaignPeriod.text = Data.SystemText.Get("Mission_0057", new string[] { period, closeTime });
			}

			//当選倍率ダイアログ
			if(lotteryData.MissionRewardList != null
			   && lotteryData.MissionRewardList.Count > 0) {
				// The handler captures lotteryData, so the dialog shows the data of this Init
				// call.
				_missionFactorButton.onClick.Add(new EventDelegate(() =>
					{
						OnClickMissionFactorButton(lotteryData);
					}));
			}
			else {
				//表示要素が足りないので、非表示
				_missionFactorButton.gameObject.SetActive(false);
				// Recentres the rewards-site button vertically once the factor button beside it is
				// gone.
				var pos = _rewardSiteButton.transform.localPosition;
				pos.y = 0.0f;
				_rewardSiteButton.transform.localPosition = pos;
			}

			_infoSiteUrl = lotteryData.InfoUrl;
			// The indexer requires the box count to be a key of GRID_PER_LINE (0, 8, 10, 12 or
			// 14); any other count throws KeyNotFoundException. For example, 10 boxes give 5 per
			// line, which makes two rows.
			_gridTreasureBox.maxPerLine = GRID_PER_LINE[lotteryData.LotteryRewardList.Count];

			//デフォルトの設定
			var useDefaultTreasureBox = true;
			// Big-chance pages use their own table. Because TryGetValue is used, a count with no
			// entry (such as 8, or 12 on a big-chance page) keeps the scene's widths and
			// positions, and useDefaultTreasureBox stays true.
			var layoutSetting = LAYOUT_SETTING;
			if(_isBigChance) {
				layoutSetting = LAYOUT_SETTING_BIG_CHANCE;
			}

			//レイアウト設定を読み込む
			LayoutData layoutData;
			// For example, a normal page with 12 boxes gets a background 912 wide at (-184, -50)
			// and 147×121 cells; the category label is hidden and the second box template is used.
			if(layoutSetting.TryGetValue(lotteryData.LotteryRewardList.Count, out layoutData) == true) {
				_treasureBoxBackGround.width = layoutData.BackGroundWidth;
				_treasureBoxBackGround.transform.localPosition = layoutData.BackGroundPosition;

				_gridTreasureBox.transform.localPosition = layoutData.GridPosition;
				_gridTreasureBox.cellWidth = layoutData.GridInterval.x;
				_gridTreasureBox.cellHeight = layoutData.GridInterval.y;

				_categoryLabel.SetActive(layoutData.EnableCategoryLabel);
				useDefaultTreasureBox = layoutData.UseDefaultTreasureBox;

				 // The Vector2 "interval" is used as the mission background's width and height,
				 // cut to int. The Vector2 position becomes a localPosition with z = 0.
				 _missionBoxBackGround.width = (int)layoutData.MissionBoxBackgroundInterval.x;
				 _missionBoxBackGround.height = (int)layoutData.MissionBoxBackgroundInterval.y;
				 _missionBoxBackGround.transform.localPosition = layoutData.MisshonBoxBackgroundPosition;
			}

			//他に必要なものがあればこのメソッド内で読み込みます。
			StartCoroutine(LoadResources(lotteryData, () =>
				{
					// The grid has to be built here, because PlayCurrentRewardEffect uses
					// _effectCurrentBox, which LoadResources creates just before it calls back.
					this.CreateTreasureBoxGrid(lotteryData.LotteryRewardList, useDefaultTreasureBox);

					//当選報酬
					if(lotteryData.DoubleChanceReward != null) {
						this.CreateDoubleChanceTreasureBox(lotteryData.DoubleChanceReward);

						//タイトルの読み込み
						var titlePath = Toolbox.ResourcesManager.GetAssetTypePath(TEXTURE_NAME_W_CHANCE_TITLE,
							ResourcesManager.AssetLoadPathType.Lottery, true);
						// The title texture was queued in LoadResources only when
						// DoubleChanceReward is present, and this is the same condition.
						_textureWChanceTitle.mainTexture = Toolbox.ResourcesManager.LoadObject(titlePath) as Texture;
					}
					else {
						//非表示にしておく
						_doubleChanceTreasureBox.gameObject.SetActive(false);
					}
					
					//大当たり報酬
					if(_isBigChance) {
						this.CreateBigChanceTreasureBox(
							lotteryData.BigChanceMission
							, lotteryData.BigChanceReward);
					}
					else {
						this._bigChanceTreasureBox.gameObject.SetActive(false);
					}

					string texturePath = Toolbox.ResourcesManager.GetAssetTypePath(lotteryData.BannerFileName, ResourcesManager.AssetLoadPathType.Lottery, true);
					_textureTopImage.mainTexture = Toolbox.ResourcesManager.LoadObject(texturePath) as Texture;

					//BackGround
					var backGroundPath = Toolbox.ResourcesManager.GetAssetTypePath(lotteryData.BackGroundFileName,
							ResourcesManager.AssetLoadPathType.Background, true);
					_backGround.mainTexture = Toolbox.ResourcesManager.LoadObject(backGroundPath) as Texture;

					//実績報酬リスト
					InitializeMissionList(lotteryData);
					UIManager.GetInstance().OnReadyViewScene();
				}));

			//効果音ロード
			AddSeCueSheet();
			//還元率ボタン
			var btn = _rewardSiteButton.GetComponent<UIButton>();
			// Clearing first leaves exactly one handler on the button, even if Init runs again on
			// the same button.
			btn.onClick.Clear();
			btn.onClick.Add(new EventDelegate(() =>
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);    // SE
					OpenDetail(lotteryData);
				}));
		}

		/// <summary>
		/// 実績報酬リストの宝箱を初期化.
		/// </summary>
		private void InitializeMissionList(LotteryInfoTask.LotteryInfoData lotteryData)
		{
			// With no mission rewards, the whole list root is hidden and no clones are made.
			if(lotteryData.MissionRewardList == null || lotteryData.MissionRewardList.Count == 0) {
				_missionListRoot.SetActive(false);
				return;
			}

			for(int i = 0; i < lotteryData.MissionRewardList.Count; i++) {
				var rewardData = lotteryData.MissionRewardList[i];
				// The index i reads parallel text and position arrays: 3 entries when big chance
				// is on, 10 for the 6th anniversary, and 4 otherwise. The reward count must not
				// exceed that size. The big-chance check is made first, so it wins over the 6th
				// anniversary.
				var category = _isBigChance ? Data.SystemText.Get(MISSION_BIGCHANCE_TREASURE_BOX_CATEGORY_TEXT[i]) :
					Is6thAnniversary() ? Data.SystemText.Get(MISSION_6TH_ANNIVERSARY_TEXT[i])
						: Data.SystemText.Get(MISSION_TREASURE_BOX_CATEGORY_TEXT[i]);
				var parent = _missionListParent.gameObject;
				// Each clone is created while the template is still active; the template is hidden
				// only after the loop.
				var boxObject = NGUITools.AddChild(parent, _missionListTreasureBoxOriginal);
				boxObject.transform.localPosition = _isBigChance ? MISSION_TREASURE_BOX_POSITION_WITH_BIG_CHANCE[i] :
					Is6thAnniversary() ? MISSION_TREASURE_BOX_POSITION_6TH_ANNIVERSARY[i]
					: MISSION_TREASURE_BOX_POSITION[i];

				var box = boxObject.GetComponent<LotteryMissionTreasureBox>();
				// The click handler receives the clone's component, and the box is handled as
				// BoxType.MISSION.
				box.Initialize(rewardData, category, () =>
					{
						this.OnClickTreasureBox(box, BoxType.MISSION);
					});
				//6周年記念キャンペーンはラベルの横幅を変更する。
				if(Is6thAnniversary()) {
					box.SetCategoryLabelLineWitdh(95);
				}
			}

			//テンプレートのオブジェクトは消しておく
			_missionListTreasureBoxOriginal.SetActive(false);
		}

		/// <summary>
		/// リソースロード.
		/// </summary>
		private IEnumerator LoadResources(
			LotteryInfoTask.LotteryInfoData lotteryInfoData,
			Action callBack
			)
		{
			// Collects asset paths and loads them as one group. Only the first entry of each
			// NormalGotRewardList gives an item image. Item images are skipped if already queued
			// or already recorded in _loadedResourceList, while the fixed page textures are added
			// without that check.
			ResourcesManager resMgr = Toolbox.ResourcesManager;
			List<string> assetList = new List<string>();

			//各報酬のアイテム画像
			for(int i = 0; i < lotteryInfoData.LotteryRewardList.Count; i++) {
				if(lotteryInfoData.LotteryRewardList[i].NormalGotRewardList.Count > 0) {
					var normalGotRewardData = lotteryInfoData.LotteryRewardList[i].NormalGotRewardList[0];

					string path = resMgr.GetAssetTypePath(normalGotRewardData.TextureName
						, ResourcesManager.AssetLoadPathType.Item);
					if(!assetList.Contains(path) && !_loadedResourceList.Contains(path)) {
						assetList.Add(path);
					}
				}
			}

			//当選報酬
			if(lotteryInfoData.DoubleChanceReward != null) {
				// For double chance the reward list is under RewardData; for big chance it sits
				// directly on BigChanceReward.
				var rewardList = lotteryInfoData.DoubleChanceReward.RewardData.NormalGotRewardList;
				if(rewardList.Count > 0) {
					var path = resMgr.GetAssetTypePath(
						rewardList[0].TextureName,
						ResourcesManager.AssetLoadPathType.Item);
					if(!assetList.Contains(path) && !_loadedResourceList.Contains(path)) {
						assetList.Add(path);
					}
				}

				//宝箱の上にある文字画像
				assetList.Add(resMgr.GetAssetTypePath(
					TEXTURE_NAME_W_CHANCE_TITLE,
					ResourcesManager.AssetLoadPathType.Lottery));
			}
			//大当たり報酬
			if(lotteryInfoData.BigChanceReward != null) {
				var rewardList = lotteryInfoData.BigChanceReward.NormalGotRewardList;
				if(rewardList.Count > 0) {
					var path = resMgr.GetAssetTypePath(
						rewardList[0].TextureName,
						ResourcesManager.AssetLoadPathType.Item);
					if(!assetList.Contains(path) && !_loadedResourceList.Contains(path)) {
						assetList.Add(path);
					}
				}
				//宝箱の上にある文字画像
				assetList.Add(resMgr.GetAssetTypePath(
					TEXTURE_NAME_BIG_CHANCE_TITLE,
					ResourcesManager.AssetLoadPathType.Arena));
			}

			//実績報酬のアイコン.
			if(lotteryInfoData.LotteryMissionList != null) {
				// Mission icons are added without the duplicate check used for reward images.
				foreach(var missionData in lotteryInfoData.LotteryMissionList) {
					var name = UserGoods.GetUserGoodsImageName(missionData.UserGoodsType, missionData.ItemId);
					string path = resMgr.GetAssetTypePath(name, ResourcesManager.AssetLoadPathType.Item);
					assetList.Add(path);
				}
			}

			//実績報酬
			if(lotteryInfoData.MissionRewardList != null) {
				for(int i = 0; i < lotteryInfoData.MissionRewardList.Count; i++) {
					if(lotteryInfoData.MissionRewardList[i].NormalGotRewardList.Count > 0) {
						var normalGotRewardData = lotteryInfoData.MissionRewardList[i].NormalGotRewardList[0];

						string path = resMgr.GetAssetTypePath(normalGotRewardData.TextureName
							, ResourcesManager.AssetLoadPathType.Item);
						if(!assetList.Contains(path) && !_loadedResourceList.Contains(path)) {
							assetList.Add(path);
						}
					}
				}
			}

			//上部に出ているイメージ
			assetList.Add(resMgr.GetAssetTypePath(
				lotteryInfoData.BannerFileName,
				ResourcesManager.AssetLoadPathType.Lottery));

			//当選済み宝箱のサムネイル
			assetList.Add(resMgr.GetAssetTypePath(
				TEXTURE_NAME_RECEIVED_LOTTERY_BOX,
				ResourcesManager.AssetLoadPathType.Lottery));
			//報酬が無い場所用
			assetList.Add(resMgr.GetAssetTypePath(
				TEXTURE_NAME_BLANK,
				ResourcesManager.AssetLoadPathType.Lottery));

			//背景
			assetList.Add(resMgr.GetAssetTypePath(
				lotteryInfoData.BackGroundFileName,
				ResourcesManager.AssetLoadPathType.Background));

			//宝箱の画像//開封前
			assetList.Add(resMgr.GetAssetTypePath(
				TEXTURE_LOTTERY_TICKET, ResourcesManager.AssetLoadPathType.Lottery));
			//大当たり開封前画像
			assetList.Add(resMgr.GetAssetTypePath(
				TEXTURE_LOTTERY_TICKET2, ResourcesManager.AssetLoadPathType.Lottery));
			
			// 当日の箱のアニメーション
			var effectPath = TODAY_EFFECT_DEFAULT;// デフォルトはログインボーナスと同じにしておく
			//レイアウトの設定からエフェクトデータを読み込む
			var layoutSetting = LAYOUT_SETTING;
			if(_isBigChance) {
				layoutSetting = LAYOUT_SETTING_BIG_CHANCE;
			}
			// This picks the same layout entry as Init, so the effect choice matches the grid
			// layout.
			if(layoutSetting.TryGetValue(lotteryInfoData.LotteryRewardList.Count, out var layoutData)) {
				if(!layoutData.UseDefaultTodayEffect) {
					effectPath = TODAY_EFFECT_SMALL;
				}
			}

			assetList.Add(resMgr.GetAssetTypePath(effectPath, ResourcesManager.AssetLoadPathType.Effect2D));

			//まとめてロード
			if(assetList.Count > 0) {
				// Paths are recorded only after the group finishes loading, so UnloadResources
				// releases only what was requested.
				yield return StartCoroutine(resMgr.LoadAssetGroupAsync(assetList));
				_loadedResourceList.AddRange(assetList);
			}

			//画像ロード終了後か、それに準じた非同期でエフェクトロード
			_effectCurrentBox = UnityEngine.Object.Instantiate(resMgr.LoadObject(resMgr.GetAssetTypePath(effectPath, ResourcesManager.AssetLoadPathType.Effect2D, true))) as GameObject;
			// iPhoneパーティクルシェーダ対応.
			_loadedResourceList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_effectCurrentBox, () => {
				_effectCurrentBox.gameObject.SetActive(false);
				callBack.Call();
			}, false));
		}

		/// <summary>
		/// ロードしたリソースのアンロード.
		/// </summary>
		private void UnloadResources()
		{
			// Clearing the list after removal means a second call releases nothing again.
			if(_loadedResourceList != null) {
				Toolbox.ResourcesManager.RemoveAssetGroup(_loadedResourceList);
				_loadedResourceList.Clear();
			}
		}

		/// <summary>
		/// 宝箱一覧生成.
		/// </summary>
		private void CreateTreasureBoxGrid(List<LotteryRewardData> rewardDataList, bool useDefaultTeasureBox)
		{
			//共通プレハブを使うか、ボックスが1つだけはみ出てしまう公演用のプレハブを使うか
			var orgTreasureBox = useDefaultTeasureBox ? _originalTreasureBox : _originalTreasureBox2;
			// Every reward becomes a clone of the chosen template, parented to the grid.
			for(int i = 0; i < rewardDataList.Count; i++) {
				var rewardData = rewardDataList[i];
				var treasureBox =
					NGUITools.AddChild(_gridTreasureBox.gameObject, orgTreasureBox).GetComponent<LotteryTreasureBox>();

				// 宝箱の下にあるテキスト//○回目としてくれ
				var label = Data.SystemText.Get("Mission_0056", new string[] { (i + 1).ToString() });

				treasureBox.SetData(rewardData, label, () =>
					{
						this.OnClickTreasureBox(treasureBox, BoxType.NORMAL);
					});

				//当日ボックスならばエフェクト再生
				if(rewardData.IsCurrent == true) {
					this.PlayCurrentRewardEffect(treasureBox.gameObject);
				}
			}

			// An empty list hides the whole item list root; the grid is still repositioned.
			if(rewardDataList.Count <= 0)
				_itemListRoot.SetActive(false);

			//テンプレートは消しておく。
			_originalTreasureBox.gameObject.SetActive(false);
			_originalTreasureBox2.gameObject.SetActive(false);
			_gridTreasureBox.repositionNow = true;
		}

		/// <summary>
		/// 当選ボタン生成
		/// </summary>
		private void CreateDoubleChanceTreasureBox(DoubleChanceData doubleChanceData)
		{
			//宝箱下のテキスト//右のように進化//RequireNum
			var label = Data.SystemText.Get("Mission_0058", new string[] { doubleChanceData.RequireNum.ToString() });

			_doubleChanceTreasureBox.SetData(doubleChanceData.RewardData, label, () =>
				{
					this.OnClickTreasureBox(_doubleChanceTreasureBox, BoxType.DOUBLE_CHANCE);
				});
		}

		//大当たり宝箱の生成.
		private void CreateBigChanceTreasureBox(
			LotteryMissionData bigChanceMissionData,
			LotteryRewardData bigChanceReward)
		{
			// The label stays empty for any state other than Unapplied, Applied or WaitResult.
			var label = "";
			if(bigChanceReward.state == LotteryRewardData.eLotteryRewardState.Unapplied) {
				label = Data.SystemText.Get("Mission_0088",
					new string[] { bigChanceMissionData.MissionCurrent.ToString(), bigChanceMissionData.MissionMax.ToString() });
			}
			else if(bigChanceReward.state == LotteryRewardData.eLotteryRewardState.Applied
				|| bigChanceReward.state == LotteryRewardData.eLotteryRewardState.WaitResult) {
				// Uses the open time that Init stored, turned into local time.
				var openBigChanceTime = ConvertTime.ToLocal(_bigChanceOpenTime, ConvertTime.FORMAT.TIME_DATE_LONG);
				label = Data.SystemText.Get("Mission_0090", new string[] { openBigChanceTime });
			}

			_bigChanceTreasureBox.SetData(bigChanceReward, label, () =>
				{
					this.OnClickTreasureBox(_bigChanceTreasureBox, BoxType.BIG_CHANCE);
				});
		}

		/// <summary>
		/// 当日の箱の光りエフェクト再生.
		/// </summary>
		private void PlayCurrentRewardEffect(GameObject boxObj)
		{
			// The effect is placed at the box's local origin and made visible.
			_effectCurrentBox.transform.parent = boxObj.transform;
			_effectCurrentBox.transform.localPosition = Vector3.zero;
			_effectCurrentBox.gameObject.SetActive(true);
		}

		/// <summary>
		/// 宝箱ボタン押下
		/// </summary>
		/// <param name="treasureBox">宝箱情報</param>
		/// <param name="boxType">宝箱の種類</param>
		private void OnClickTreasureBox(LotteryTreasureBox treasureBox, BoxType boxType)
		{
			//演出再生中ならば何もしない
			if(_isPlayBoxOpenEffect) {
				// Taps are ignored from the start of an opening until its fade-out ends.
				return;
			}

			// Only a NotReceived box starts a request. A Received special box shows its dialog
			// again. Any other state does nothing.
			var lotteryRewardData = treasureBox.LotteryRewardData;

			//未開報酬ならば開封実行
			if(lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.NotReceived) {
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_LOTTERY_BOX_TOUCH);    // SE// ボックスをタッチした時.
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);    // SE

				// NORMAL and MISSION use the same task and send only MissionId; the double-chance
				// and big-chance tasks also send _lotteryNo.
				switch(boxType) {
					case BoxType.NORMAL:
					case BoxType.MISSION:
						var task = new LotteryReceiveTask();
						task.SetParameter(lotteryRewardData.MissionId);
						// The tapped box and the server's reward data go to
						// OnSuccessLotteryReceive, which animates the opening and refreshes the
						// box.
						StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
							{
								this.OnSuccessLotteryReceive(treasureBox, task.Result);
							}));
						break;

					case BoxType.DOUBLE_CHANCE:
						var doubleChanceTask = new LotteryReceiveDoubleChanceTask();
						doubleChanceTask.SetParameter(_lotteryNo, lotteryRewardData.MissionId);
						StartCoroutine(Toolbox.NetworkManager.Connect(doubleChanceTask, (code) =>
							{
								this.OnSuccessLotteryReceive(treasureBox, doubleChanceTask.Result);
							}));
						break;

					case BoxType.BIG_CHANCE:
						var task2 = new LotteryReceiveBigChanceTask();
						task2.SetParameter(_lotteryNo, lotteryRewardData.MissionId);
						StartCoroutine(Toolbox.NetworkManager.Connect(task2, (code) =>
							{
								this.OnSuccessLotteryReceive(treasureBox, task2.Result);
							}));
						break;
				}
			}
			//受け取り済み報酬ならば記念品の説明ダイアログを表示する
			else if(lotteryRewardData.state == LotteryRewardData.eLotteryRewardState.Received
					&& lotteryRewardData.IsSpecial) {
				this.ShowReceivedDialog(lotteryRewardData);
			}
		}

		/// <summary>
		/// 宝箱開封成功処理.
		/// </summary>
		private void OnSuccessLotteryReceive(LotteryTreasureBox treasureBox, LotteryRewardData receiveRewardData)
		{
			// Taps and the back key are blocked from here until ShowReceivedDialog.
			this.SetProtectColliderEnable(true);
			
			// アイテム画像をロードしておく
			var assetList = new List<string>();
			var itemDataList = receiveRewardData.NormalGotRewardList;
			for(var i = 0; i < itemDataList.Count; i++) {
				var path = Toolbox.ResourcesManager.GetAssetTypePath(itemDataList[i].TextureName, ResourcesManager.AssetLoadPathType.Item);
				// An image already loaded for the page is skipped, so only new prize images are
				// fetched.
				if(!assetList.Contains(path) && !_loadedResourceList.Contains(path)) {
					assetList.Add(path);
				}
			}
			// Whether the box is big-chance is decided by the runtime type of its component, not
			// by BoxType.
			var isBigChanceTreasureBox = (treasureBox as LotteryBigChanceTreasureBox) != null;

			StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(assetList, () =>
				{
					// After the load, the paths are recorded, then the animation plays. Its end
					// action updates owned goods, refreshes the box with the new data, and only
					// then opens the dialog.
					_loadedResourceList.AddRange(assetList);
					//開封演出再生
					StartCoroutine(this.RunOpenBoxEffect(receiveRewardData.DialogMessage, isBigChanceTreasureBox, () =>
						{
							receiveRewardData.UpdateHaveUserGoodsByNormalRwardList();
							treasureBox.UpdateData(receiveRewardData);
							this.ShowReceivedDialog(receiveRewardData);	//報酬表示演出再生
						}));     
				}, true));
		}

		/// <summary>
		/// クリック保護m_colliderの有無設定.
		/// </summary>
		/// <param name="enableProtect">保護を有効にするかどうか</param>
		private void SetProtectColliderEnable(bool enableProtect)
		{
			// The collider and the back key always change together: protect on means back key off.
			_clickProtectCollider.SetActive(enableProtect);
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = !enableProtect;
		}


		/// <summary>
		/// 受け取り済みダイアログ表示.
		/// </summary>
		private void ShowReceivedDialog(LotteryRewardData lotteryRewardData)
		{
			// The protect collider is lifted here, since the dialog itself now takes input.
			this.SetProtectColliderEnable(false);

			//記念品かどうか
			if(lotteryRewardData.IsSpecial && IS_ONE_MILLION_CAMPAIGN) {
				//演出用ダイアログ
				var dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetTitleLabel(lotteryRewardData.DialogMessage);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				// Closing the dialog starts the fade-out. When there was no animation (a Received
				// box tapped again), HideBoxEffect sees the flag is false and does nothing.
				dialog.OnClose = this.HideBoxEffect;

				// IS_ONE_MILLION_CAMPAIGN is a readonly false, so this branch runs only if that
				// value is true.
				var dialogObject = UnityEngine.Object.Instantiate(_prefabSpecialRewardDialog.gameObject);
				dialog.SetObj(dialogObject);
				dialogObject.GetComponent<LotterySpecialRewardDialog>().Init(lotteryRewardData);
			}
			else {
				var dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetTitleLabel(lotteryRewardData.DialogMessage);
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				// The reward dialog is placed on the Loading layer.
				dialog.SetLayer("Loading");
				dialog.OnClose = this.HideBoxEffect;

				var dialogObject = UnityEngine.Object.Instantiate(UIManager.GetInstance().GetRewardDialogPrefab().gameObject);
				dialog.SetObj(dialogObject);
				var rewardDialog = dialogObject.GetComponent<RewardBase>();

				for(var i = 0; i < lotteryRewardData.NormalGotRewardList.Count; i++) {
					var rewardData = lotteryRewardData.NormalGotRewardList[i];
					// One reward row is added per item.
					var guiObjs = rewardDialog.AddReward(rewardData.RewardType, rewardData.RewardId, rewardData.RewardGotNum);

					//抽選特別報酬の場合、演出用テキストを入れる.
					if(lotteryRewardData.LotteryId > 0 && lotteryRewardData.Description.IsNotNullOrEmpty()) {
						guiObjs.labels[0].text = lotteryRewardData.Description;
					}
				}
				rewardDialog.EndCreate();

				//タイトルは中身から取得
				if(!String.IsNullOrEmpty(lotteryRewardData.PrizeMessage)) {
					// PrizeMessage becomes the dialog's inner title when it is set; otherwise the
					// title is hidden.
					rewardDialog.SetTitleLabel(true, lotteryRewardData.PrizeMessage);
				}
				else {
					rewardDialog.SetTitleLabel(false, "");
				}
			}
		}

		/// <summary>
		/// 開封演出再生
		/// </summary>
		/// <param name="message">宝箱に表示するメッセージ</param>
		/// <param name="isBigChanceTreasureBox">大当たり報酬かどうか</param>
		/// <param name="endAction">再生終了時に実行したい処理</param>
		/// <returns></returns>
		private IEnumerator RunOpenBoxEffect(string message, bool isBigChanceTreasureBox, Action endAction)
		{
			// The flag, the touch block and the back key are all set before anything loads, so
			// nothing can be tapped during the loading wait.
			_isPlayBoxOpenEffect = true;
			UIManager.GetInstance().OpenNotTouch();
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = false;

			// The prefab is expected to provide sprites[0] (background), sprites[1] (window),
			// sprites[2] (box), textures[0] (ticket) and labels[0] (message).
			var panelPrefab = Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel") as GameObject;
			_boxOpenEffectObj = NGUITools.AddChild(this.gameObject, panelPrefab);

			var table = _boxOpenEffectObj.GetComponent<NguiObjs>();

			var bg = table.sprites[0];
			var window = table.sprites[1];

			//宝箱や手紙の画像等
			var boxSprite = table.sprites[2];
			UIWidget box = boxSprite;
			// Big-chance boxes use the box sprite. Other boxes hide the sprite and show the ticket
			// texture instead. Either way, box points to the visible widget, so the tweens below
			// move the right object.
			if(isBigChanceTreasureBox) {
				boxSprite.spriteName = "box_2pick_06_close";
				UIManager.GetInstance().AttachAtlas(boxSprite.gameObject);
			}
			else {
				boxSprite.gameObject.SetActive(false);

				//ふつう版に切り替える
				var ticket = table.textures[0];
				ticket.gameObject.SetActive(true);
				var path = Toolbox.ResourcesManager.GetAssetTypePath(TEXTURE_LOTTERY_TICKET2, ResourcesManager.AssetLoadPathType.Lottery, true);
				ticket.mainTexture = Toolbox.ResourcesManager.LoadObject(path) as Texture;

				box = ticket;
			}

			//告知文言(baseDepth調整)
			var label = table.labels[0];
			label.text = message;

			//アルファ設定(baseDepth調整)
			var panel = _boxOpenEffectObj.GetComponent<UIPanel>();
			// The panel is kept invisible while the effect loads and is raised to 1 only after
			// each widget's alpha is zeroed.
			panel.alpha = 0.0f;

			//エフェクトをロードしておく
			var loadEffectName = isBigChanceTreasureBox ? "cmn_arena_treasure_7" : "cmn_arena_treasure_6";
			var loadList = new List<string>();

			loadList.Add(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D));
			yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(loadList));
			_loadedResourceList.AddRange(loadList);

			//パーティクル用
			_treasureEffectObj = UnityEngine.Object.Instantiate(Toolbox.ResourcesManager.LoadObject(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName, ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject);
			_treasureEffectObj.transform.parent = _boxOpenEffectObj.transform;

			// iPhoneパーティクルシェーダ対応.
			_loadedResourceList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(_treasureEffectObj, null, false));

			//なぜか前面に行かないので
			_boxOpenEffectObj.SetLayer(LayerMask.NameToLayer("MyPage"));

			bg.alpha = 0;
			box.alpha = 0;
			label.alpha = 0;
			panel.alpha = 1;

			//演出
			TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);
			TweenAlpha.Begin(label.gameObject, 0.5f, 1.0f);
			TweenAlpha.Begin(box.gameObject, 0.5f, 1.0f);

			label.transform.localPosition = new Vector3(100.0f, 0.0f, 0.0f);
			window.transform.localScale = new Vector3(1.0f, 0.01f, 1.0f);
			box.transform.localPosition = new Vector3(180.0f, 0.0f, 0.0f);

			iTween.MoveTo(label.gameObject, iTween.Hash("x", 20.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
			iTween.ScaleTo(window.gameObject, iTween.Hash("y", 1.0f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
			iTween.MoveTo(box.gameObject, iTween.Hash("y", 20.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
			yield return new WaitForSeconds(0.8f);

			//箱のふたが開く演出
			TweenAlpha.Begin(label.gameObject, 0.5f, 0.0f);
			iTween.MoveTo(box.gameObject, iTween.Hash("x", 0.0f, "time", 0.7f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

			//宝箱が開く音
			GameMgr.GetIns().GetSoundMgr().PlaySeByStr(SE_BOX_OPEN_LOTTERY_TICKET_01, SE_BOX_OPEN_LOTTERY_TICKET_01, 0.0f);
			yield return new WaitForSeconds(1.0f);

			//エフェクト再生
			_treasureEffectObj.transform.localPosition = box.transform.localPosition;
			// The effect appears where the box stopped, at scale 320 × 1.75 = 560, and the box is
			// hidden. The waits total 0.8 + 1.0 + 1.2 = 3.0 s before endAction.
			_treasureEffectObj.transform.localScale = Vector3.one * 320.0f * 1.75f;
			_treasureEffectObj.SetActive(true);
			box.gameObject.SetActive(false);
			yield return new WaitForSeconds(1.2f);

			// 終了処理を呼び出す
			endAction.Call();
			UIManager.GetInstance().offNotTouch();
			GameMgr.GetIns().GetInputMgr().isBackKeyEnable = true;
		}

		/// <summary>
		/// 開封演出を閉じる.
		/// </summary>
		private void HideBoxEffect()
		{
			//演出がなければ何もしない
			if(_isPlayBoxOpenEffect) {
				StartCoroutine(this.RunHideBoxEffect());
			}
		}

		/// <summary>
		/// 開封演出をフェードアウトして破棄する.
		/// </summary>
		private IEnumerator RunHideBoxEffect()
		{
			// Fades the background and window over 0.3 s, hides the particles at once, then
			// destroys the panel. Clearing the flag last makes boxes tappable again.
			var table = _boxOpenEffectObj.GetComponent<NguiObjs>();

			var bg = table.sprites[0];
			var window = table.sprites[1];

			TweenAlpha.Begin(bg.gameObject, 0.3f, 0);
			TweenAlpha.Begin(window.gameObject, 0.3f, 0);

			_treasureEffectObj.SetActive(false);

			yield return new WaitForSeconds(0.3f);

			_boxOpenEffectObj.SetActive(false);
			UnityEngine.Object.Destroy(_boxOpenEffectObj);

			_isPlayBoxOpenEffect = false;
		}

		private void OnClickMissionFactorButton(LotteryInfoTask.LotteryInfoData lotteryData)
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);    // SE// ボタンの決定音
			// The dialog receives the whole server reply that Init captured.
			LotteryMissionDialog.Create(_missionDialogPrefab, lotteryData);
		}

		#region 内部定義

		/// <summary>
		/// Default layout: a 2×2 grid of mission boxes, 178 apart in x and 119 apart in y.
		/// </summary>
		private readonly Vector3[] MISSION_TREASURE_BOX_POSITION = new Vector3[] {
			new Vector3(-88.0f, 46.0f, 0.0f),
			new Vector3(90.0f, 46.0f, 0.0f),
			new Vector3(-88.0f, -73.0f, 0.0f),
			new Vector3(90.0f, -73.0f, 0.0f)
		};

		//大当たり付きは配置が違う
		private readonly Vector3[] MISSION_TREASURE_BOX_POSITION_WITH_BIG_CHANCE = new Vector3[] {
			new Vector3(-160.0f, -14.0f, 0.0f),
			new Vector3(0.0f, -14.0f, 0.0f),
			new Vector3(160.0f, -14.0f, 0.0f),
		};

		//6周年記念キャンペーンは配置が違う
		private readonly Vector3[] MISSION_TREASURE_BOX_POSITION_6TH_ANNIVERSARY = new Vector3[] {
			new Vector3(-276.0f,  54.0f, 0.0f),
			new Vector3(-138.0f,  54.0f, 0.0f),
			new Vector3(  0.0f,  54.0f, 0.0f),
			new Vector3( 138.0f,  54.0f, 0.0f),
			new Vector3( 276.0f,  54.0f, 0.0f),
			new Vector3(-276.0f, -72.0f, 0.0f),
			new Vector3(-138.0f, -72.0f, 0.0f),
			new Vector3(  0.0f, -72.0f, 0.0f),
			new Vector3( 138.0f, -72.0f, 0.0f),
			new Vector3( 276.0f, -72.0f, 0.0f)
		};

		/// <summary>
		/// Text keys matched by index with MISSION_TREASURE_BOX_POSITION; the other text arrays are
		/// matched with their own position arrays in the same way.
		/// </summary>
		private readonly string[] MISSION_TREASURE_BOX_CATEGORY_TEXT = new string[] {
			"Story_0052",
			"Mission_0079",
			"MyPage_0009",
			"MyPage_0011",
		};

		//大当たり付き
		private readonly string[] MISSION_BIGCHANCE_TREASURE_BOX_CATEGORY_TEXT = new string[]{
			"Mission_0093",
			"Mission_0094",
			"Mission_0095",
		};

		//6周年記念キャンペーン
		private readonly string[] MISSION_6TH_ANNIVERSARY_TEXT = new string[]{
			"Mission_0099",
			"Mission_0100",
			"Mission_0101",
			"Mission_0102",
			"Mission_0103",
			"Mission_0104",
			"Mission_0105",
			"Mission_0106",
			"Mission_0107",
			"Mission_0108"
		};

		/// <summary>
		/// レイアウト調整用データ.
		/// </summary>
		public struct LayoutData
		{
			/// <summary>
			/// Read only through Init and LoadResources, from the table entry for the box count.
			/// </summary>
			public Vector3 BackGroundPosition { get; private set; }
			public int BackGroundWidth { get; private set; }    //GridのY幅が背景よりはみ出してしまう場合があるので調整
			public Vector3 GridPosition { get; private set; }   //宝箱の並びの場所
			public Vector2 GridInterval { get; private set; }  //宝箱の間隔
			public bool EnableCategoryLabel { get; private set; }    //実績報酬ラベルの表示部類
			public Vector2 MissionBoxBackgroundInterval { get; private set; }    //実績報酬ラベルの背景の間隔
			public Vector2 MisshonBoxBackgroundPosition { get; private set; }   //実績報酬ラベルの背景の場所
			public bool UseDefaultTreasureBox { get; private set; } //通常の宝箱プレハブを使うか、個別の物を使うか
			public bool UseDefaultTodayEffect { get; private set; } //通常の本日配布サムネイルを使うか、個別の物を使うか

			/// <summary>
			/// The argument order differs from the property order: the two mission-background
			/// vectors come before the three bools. The this() call zero-fills the struct so its
			/// auto-properties can be assigned in the body.
			/// </summary>
			public LayoutData(Vector3 backgroundPosition, int backGroundWidth, Vector3 gridPosition
				, Vector2 gridInterval, Vector2 missionBoxBackgroundInterval, Vector2 misshonBoxBackgroundPosition
				, bool enableCategoryLabel, bool useDefaultTreasureBox, bool useDefaultTodayEffect) : this()
			{
				this.BackGroundPosition = backgroundPosition;
				this.BackGroundWidth = backGroundWidth;
				this.GridPosition = gridPosition;
				this.GridInterval = gridInterval;
				this.EnableCategoryLabel = enableCategoryLabel;
				this.UseDefaultTreasureBox = useDefaultTreasureBox;
				this.UseDefaultTodayEffect = useDefaultTodayEffect;
				MissionBoxBackgroundInterval = missionBoxBackgroundInterval;
				MisshonBoxBackgroundPosition = misshonBoxBackgroundPosition;
			}
		}

		/// <summary>
		/// Keyed by the number of lottery reward boxes. Key 0 (no boxes) shows the category label
		/// and uses the small today effect. Key 14 widens the background to 1059 and tightens the
		/// cells to 145×118.
		/// </summary>
		private Dictionary<int, LayoutData> LAYOUT_SETTING = new Dictionary<int, LayoutData>() {
			{
				//10個時
				10,
				new LayoutData(
				new Vector3(-184.0f, -50.0f, 0.0f),
				912,
				new Vector3(0.0f, 0.0f, 0.0f),
				new Vector2(147, 121),
				new Vector2(349, 254),
				new Vector2(138, -50),
				false, 
				true,
				true)
			},
			{
				//12個時
				12,
				new LayoutData(
				new Vector3(-184.0f, -50.0f, 0.0f),
				912,
				new Vector3(0.0f, 0.0f, 0.0f),
				new Vector2(147, 121),
				new Vector2(349, 254),
				new Vector2(138, -50),
				false,
				false,
				true)
			},
			{
				//14個時
				14,
				new LayoutData(
				new Vector3(-177.0f, -50.0f, 0.0f),
				1059,
				new Vector3(5.0f, -5.0f, 0.0f),
				new Vector2(145, 118),
				new Vector2(349, 254),
				new Vector2(138, -50),
				false,
				true,
				true)
			},
			{
				//記念までの基本数
				0,
				new LayoutData(
				new Vector3(0.0f, 0.0f, 0.0f),
				623,
				new Vector3(0.0f, 0.0f, 0.0f),
				new Vector2(0, 0),
				new Vector2(912, 285),
				new Vector2(-180, -55),
				true,
				true,
				false)
			}
		};
		
		/// <summary>
		/// Only the 10-box count has a big-chance entry; other counts fall back to the scene
		/// defaults.
		/// </summary>
		private Dictionary<int, LayoutData> LAYOUT_SETTING_BIG_CHANCE = new Dictionary<int, LayoutData>() {
			{
				//大当たりが付いていたら
				10,
				new LayoutData(
				new Vector3(-431.0f, -50.0f, 0.0f),
				610,
				new Vector3(0.0f, -14.0f, 0.0f),
				new Vector2(110, 118),
				new Vector2(488, 133),
				new Vector2(130, 10),
				true,
				true,
				false)
			}
		};

		/// <summary>
		/// 一列あたりの宝箱数情報.
		/// </summary>
		private Dictionary<int, int> GRID_PER_LINE = new Dictionary<int, int>() {
			{ 8, 4 },
			{ 10, 5 },
			{ 12, 6 },
			{ 14, 7 },
			{ 0, 0}
		};

		/// <summary>
		/// Selects the receive task in OnClickTreasureBox; MISSION takes the same path as NORMAL.
		/// </summary>
		private enum BoxType
		{
			NORMAL = 0,
			DOUBLE_CHANCE,
			MISSION,
			BIG_CHANCE
		}

		#endregion

		//-----------------------------
		//大当たり用
		
		private List<string> _loadedResourceList = new List<string>();

		private bool _isBigChance;
		private DateTime _bigChanceOpenTime;

		/// <summary>
		/// Decides which dialog ShowReceivedDialog builds for special rewards; being readonly
		/// false, the generic reward dialog is used.
		/// </summary>
		private readonly bool IS_ONE_MILLION_CAMPAIGN = false;

		private void AddSeCueSheet()
		{
			// Registers the cue sheet under the SE name, with the file named after it plus .acb,
			// under "s/".
			Toolbox.AudioManager.AddCueSheet(SE_BOX_OPEN_LOTTERY_TICKET_01, $"{SE_BOX_OPEN_LOTTERY_TICKET_01}.acb", "s/");
		}

		//footer
		private void InitFooter()
		{
			// Marks footer entry 0 as the current one.
			UIManager.GetInstance()._Footer.UpdateCurrentIndex(0);
		}

		/// <summary>
		/// Loads a UIAtlas from the QuestAtlas path and attaches a UISpriteAtlasOverwriter to this
		/// page, targeting the page and the footer.
		/// </summary>
		private void InitSpriteAtlasOverwriter()
		{
			//6周年記念画像のATLASを設定する.
			var atlas = Toolbox.ResourcesManager.LoadObject<GameObject>(Toolbox.ResourcesManager.GetAssetTypePath("dummy", ResourcesManager.AssetLoadPathType.QuestAtlas, true)).GetComponent<UIAtlas>();
			var targets = new[] {
				new UISpriteAtlasOverwriter.TargetObject(this.gameObject, true),
				new UISpriteAtlasOverwriter.TargetObject(UIManager.GetInstance()._Footer.gameObject, true)
			};
			NGUITools.AddMissingComponent<UISpriteAtlasOverwriter>(this.gameObject).Init(atlas, targets);
		}

		/// <summary>
		/// Same atlas load as above, but the overwriter is attached to the given dialog and targets
		/// only that dialog.
		/// </summary>
		private void AddAtlasOverrider(DialogBase dialog)
		{
			//6周年記念画像のATLASを設定する.
			var atlas = Toolbox.ResourcesManager.LoadObject<GameObject>(Toolbox.ResourcesManager.GetAssetTypePath("dummy", ResourcesManager.AssetLoadPathType.QuestAtlas, true)).GetComponent<UIAtlas>();
			var targets = new[] {
				new UISpriteAtlasOverwriter.TargetObject(dialog.gameObject, true)
			};
			NGUITools.AddMissingComponent<UISpriteAtlasOverwriter>(dialog.gameObject).Init(atlas, targets);
		}

		private string _infoSiteUrl = string.Empty;

		/// <summary>
		/// Chooses in this order: an announce web view when AnnounceId is set, else a URL dialog
		/// when InfoUrl is set, else a plain notice dialog. The announce and notice dialogs are
		/// passed to SetExceptionDialog.
		/// </summary>
		private void OpenDetail(LotteryInfoTask.LotteryInfoData lotteryData)
		{
			if(!string.IsNullOrEmpty(lotteryData.AnnounceId)) {
				//運営管理から拾ってくる場合
				UIManager.GetInstance().WebViewHelper.OpenAnnounceWebView(lotteryData.AnnounceId,
					(dialog) =>
					{
						this.SetExceptionDialog(dialog);
					});
			}
			else if(!string.IsNullOrEmpty(lotteryData.InfoUrl)) {
				// サイトを開く（webview）
				UIManager.ShowDialogUrl(Data.SystemText.Get("Mission_0049"), lotteryData.InfoUrl, null);
			}
			else {
				//ページがない場合もダイアログくらいは出す
				var systemText = Data.SystemText;
				var dialog = UIManager.GetInstance().CreateDialogClose(false);
				dialog.SetSize(DialogBase.Size.M);
				dialog.SetTitleLabel(systemText.Get("Bingo_0007"));
				dialog.SetText(systemText.Get("Quest_0034"));
				dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				this.SetExceptionDialog(dialog);
			}
		}

		private void SetExceptionDialog(DialogBase dialog)
		{
			// Registers the dialog as an exception only when this page already has an overwriter;
			// otherwise the call does nothing.
			var objects = new List<UISpriteAtlasOverwriter.TargetObject> {
				new UISpriteAtlasOverwriter.TargetObject(dialog.gameObject, true)
			};
			var atlasOverrider = gameObject.GetComponent<UISpriteAtlasOverwriter>();
			if(atlasOverrider != null) {
				atlasOverrider.AddExceptionObjects(objects);
			}
		}

		/// <summary>
		/// ダイアログのリボンが手前に行っちゃう問題を修正。
		/// </summary>
		public void LateUpdate()
		{
			// Runs every frame after Update, for as long as the page is active.
			Wizard.Bingo.BingoPage.FixDialogRibbon();
		}
	}
}
