/*
 * Shows the special win-reward box panel on the my page and runs its opening sequence. Create
 * instantiates the prefab, and Initialize fills the labels, gauge and box state from the shared
 * special treasure info, loading the arena atlas asynchronously before the box sprite is set.
 * Clicking the box sends the receive request. When that returns, RunOpenBoxEffect plays the
 * animation with input blocked, and its end action marks the box as got, opens the reward list
 * dialog and tears the effect down through RunHideBoxEffect. Closing the reward dialog calls
 * RedrawDialog, which rereads the same info and notifies the my page menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard
{
    public class MyPageSpecialWinRewardDialog : MonoBehaviour
    {
        /// <summary>
        /// Sprite name given to the gauge background once the common my page atlas has been
        /// assigned in the load callback.
        /// </summary>
        private const string GRADE_GAUGE_NAME = "gauge_bg_scale_15";
        /// <summary>
        /// Grade number inserted into the box sprite and effect names; with 5 the box sprites
        /// become box_2pick_05_open or box_2pick_05_close and the effect becomes
        /// cmn_arena_treasure_6.
        /// </summary>
        private const int TREASURE_BOX_SPRITE_GRADE = 5;

        [SerializeField]
        private UISprite _boxSprite;
        [SerializeField]
        private UIGauge _gradeGauge;
        [SerializeField]
        private UISprite _gaugeBackground;
        [SerializeField]
        private UILabel _treasureBoxLabel;
        [SerializeField]
        private UILabel _titleLabel;
        [SerializeField]
        private UILabel _completeLabel;
        [SerializeField]
        private GameObject _clickObject;
        [SerializeField]
        private BoxCollider _clickObjectCollider;
        [SerializeField]
        private UILabel _remineNumLabel;

        /// <summary>
        /// Gauge fill for each received box count, indexed directly by ReceivedBoxNumbers: the 16
        /// entries cover counts 0 to 15 and rise from 0 to 1, so with 2 boxes received the gauge
        /// shows 0.126.
        /// </summary>
        private float[] _memoryValue = new[]
            {0.000f,0.0585f,0.126f,0.194f,0.263f,0.331f,0.399f,0.467f,0.535f,0.602f,0.670f,0.738f,0.806f,0.875f,0.943f,1.000f};
        /// <summary>
        /// Asset paths requested by this dialog; Initialize adds the arena atlas path.
        /// </summary>
        private List<string> _loadFileList = new List<string>();

        private UIAtlas _arenaAtlas;
        /// <summary>
        /// Collider handed in by the caller; it is enabled while the open animation runs and
        /// disabled again in RunHideBoxEffect.
        /// </summary>
        private BoxCollider _notTouchMypageCollider;
        /// <summary>
        /// Result panel added under this object during the opening sequence and destroyed in
        /// RunHideBoxEffect.
        /// </summary>
        private GameObject _boxOpenEffectObj;
        /// <summary>
        /// Treasure particle effect, parented to _boxOpenEffectObj and destroyed with it.
        /// </summary>
        private GameObject _treasureEffectObj;

        #region 初期化

        /// <summary>
        /// Instantiates the prefab and initializes the dialog component found on it or its
        /// children, then returns the root instance to the caller.
        /// </summary>
        public static GameObject Create(GameObject prefab, BoxCollider notTouchMypageCollider)
        {
            GameObject instance = Instantiate(prefab);

            instance.GetComponentInChildren<MyPageSpecialWinRewardDialog>().Initialize(notTouchMypageCollider);

            return instance;
        }

        /// <summary>
        /// Reads the special treasure info once here; RedrawDialog reads the same object again
        /// after the box state changes.
        /// </summary>
        private void Initialize(BoxCollider notTouchMypageCollider)
        {
            SystemText systemText = Data.SystemText;

            _notTouchMypageCollider = notTouchMypageCollider;

            var treasureInfo = Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo;

            _titleLabel.text = systemText.Get("MyPage_0109",
                new[] {treasureInfo.SpecialTreasureBoxNecessaryNumbers.ToString()});

            // The remaining count is necessary minus received; for example, 10 needed and 3
            // received shows 7.
            _remineNumLabel.text = systemText.Get("MyPage_0113",
                new[]
                    {(treasureInfo.SpecialTreasureBoxNecessaryNumbers - treasureInfo.ReceivedBoxNumbers).ToString()});

            #region Gauge

            // ReceivedBoxNumbers must lie between 0 and 15, the index range of _memoryValue, or
            // this lookup throws.
            _gradeGauge.Value = _memoryValue[treasureInfo.ReceivedBoxNumbers];

            #endregion

            _treasureBoxLabel.text = treasureInfo.IsGotSpecialTreasureBox ? systemText.Get("TreasureBoxCp_0009") : "";

            // Boxのグレーがけ
            UIManager.SetObjectToGrey(_boxSprite.gameObject, treasureInfo.IsGotSpecialTreasureBox);

            // コンプラベルの表示切替
            _completeLabel.gameObject.SetActive(treasureInfo.ReceivedBoxNumbers ==
                                                treasureInfo.SpecialTreasureBoxNecessaryNumbers);

            // ボックスが開封できるよが表示する
            _clickObject.SetActive(treasureInfo.IsTreasureBoxReadyToOpen);
            // The collider follows the same flag, so the hint object only takes clicks when the
            // box can be opened.
            _clickObjectCollider.enabled = treasureInfo.IsTreasureBoxReadyToOpen;

            // The path fetched with the final argument false is the one loaded asynchronously and
            // recorded in _loadFileList.
            string atlasName =
                UIManager.GetInstance()
                    .GetSceneAssetPath(
                        UIAtlasManager.AssetBundleNames.Arena,
                        null, false);
            _loadFileList.Add(atlasName);

            // Atlas and sprite assignments wait for this load; until the callback runs, the box
            // sprite keeps whatever atlas the prefab gave it.
            StartCoroutine(Toolbox.ResourcesManager.LoadAssetAsync(atlasName, () =>
            {
                // Reassigns the captured atlasName variable with the path fetched with true, and
                // that path is the one handed to LoadObject.
                atlasName =
                    UIManager.GetInstance()
                        .GetSceneAssetPath(
                            UIAtlasManager.AssetBundleNames.Arena,
                            null, true);

                _arenaAtlas =
                    Toolbox.ResourcesManager.LoadObject<GameObject>(
                        atlasName,
                        true)
                        .GetComponent<UIAtlas>();

                _boxSprite.atlas = _arenaAtlas;

                // The gauge background is taken from an already loaded atlas list, matched by
                // exact name; if no atlas matches, FirstOrDefault yields null.
                _gaugeBackground.atlas = UIManager.GetInstance().GetAtlasList()
                    .FirstOrDefault(s => s.name == "MypageComon");
               
                // The open or closed sprite follows IsGotSpecialTreasureBox, the same rule
                // RedrawDialog applies later.
                _boxSprite.spriteName = treasureInfo.IsGotSpecialTreasureBox
                    ? string.Format("box_2pick_0{0}_open", TREASURE_BOX_SPRITE_GRADE)
                    : string.Format("box_2pick_0{0}_close", TREASURE_BOX_SPRITE_GRADE);

                _gaugeBackground.spriteName = GRADE_GAUGE_NAME;
            }));

            // ボックスに対してのイベント
            UIEventListener.Get(_boxSprite.gameObject).onClick = OnClickBoxReceiveRewards;
        }

        #endregion

        #region イベント関係

        /// <summary>
        /// Plays both touch sounds and then sends the receive request. The result code passed to
        /// the callback is not inspected, and the opening sequence starts from the task's Result.
        /// </summary>
        private void OnClickBoxReceiveRewards(GameObject g)
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_LOTTERY_BOX_TOUCH);
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_COMMON_BUTTON);

            MypageReceiveSpecialTreasureTask networkTask = new MypageReceiveSpecialTreasureTask();
            networkTask.SetParameter();

            // Both the request and the animation coroutine run on the UIManager instance, so they
            // follow that object's lifetime rather than this dialog's.
            UIManager.GetInstance().StartCoroutine(Toolbox.NetworkManager.Connect(networkTask,
                code => UIManager.GetInstance().StartCoroutine(RunOpenBoxEffect(networkTask.Result, () =>
                {
                    // The box is marked as got locally before CreateRewardDialog, so RedrawDialog,
                    // which runs when that dialog closes, shows the open, greyed sprite.
                    Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo.SetGotSpecialTreasureBox(true);

                    CreateRewardDialog(networkTask, RedrawDialog);

                    // The effect objects are removed and input is unblocked right after the reward
                    // dialog is created, which leaves that dialog usable.
                    RunHideBoxEffect();
                }))));
        }

        #endregion

        /// <summary>
        /// Plays the box-opening animation, taking about 4 seconds of waits plus the effect load: a
        /// 1 s delay, a 0.8 s slide-in, a 1 s move to the centre and 1.2 s of particle effect, then
        /// endAction. Input stays blocked throughout, and RunHideBoxEffect must run afterwards to
        /// release it.
        /// </summary>
        private IEnumerator RunOpenBoxEffect(MypageReceiveSpecialTreasureTask.MypageTreasureBoxCpOpenTaskData result,
            System.Action endAction)
        {
            UIManager.GetInstance().OpenNotTouch();
            _notTouchMypageCollider.enabled = true;

            yield return new WaitForSeconds(1f);

            _boxOpenEffectObj =
                NGUITools.AddChild(gameObject,
                    Resources.Load("UI/layoutParts/RankWinnerRewardResultPanel") as GameObject);

            // エフェクトとラベルを取得
            NguiObjs nguiObjs = _boxOpenEffectObj.GetComponent<NguiObjs>();

            // Fixed indices into the prefab's NguiObjs lists: sprite 0 is the background, 1 the
            // window and 2 the box, and label 0 carries the message.
            UISprite bg = nguiObjs.sprites[0];
            UISprite window = nguiObjs.sprites[1];
            UISprite box = nguiObjs.sprites[2];

            // The box uses the arena atlas loaded in Initialize, so the sprite name set below only
            // resolves once that load has completed.
            box.atlas = _arenaAtlas;

            UILabel label = nguiObjs.labels[0];
            label.text = Data.SystemText.Get("MyPage_0111");

            UIPanel panel = _boxOpenEffectObj.GetComponent<UIPanel>();

            // The panel stays transparent while its children are configured, so nothing flashes
            // before the tweens start.
            panel.alpha = 0f;

            box.spriteName = string.Format("box_2pick_0{0}_close", TREASURE_BOX_SPRITE_GRADE);
            string loadEffectName = string.Format("cmn_arena_treasure_{0}", TREASURE_BOX_SPRITE_GRADE + 1);
            List<string> list = new List<string>();

            list.Add(Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName,
                ResourcesManager.AssetLoadPathType.Effect2D));

            // Waits for the effect asset to load before instantiating it from the path fetched
            // with true.
            yield return UIManager.GetInstance().StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(list));

            _treasureEffectObj =
                Instantiate(
                        Toolbox.ResourcesManager.LoadObject((Toolbox.ResourcesManager.GetAssetTypePath(loadEffectName,
                            ResourcesManager.AssetLoadPathType.Effect2D, true)), true) as GameObject) as
                GameObject;

            _treasureEffectObj.transform.parent = _boxOpenEffectObj.transform;

            GameMgr.GetIns()
                .GetEffectMgr()
                .SetUIParticleShader(_treasureEffectObj, isBack: false);

            // Moves the whole result panel, effect included, onto the SystemUI layer.
            _boxOpenEffectObj.SetLayer(LayerMask.NameToLayer("SystemUI"), true);

            // The children are made transparent before the panel becomes visible, then fade in
            // over 0.5 s: the background to 0.65, and the label and box to 1.
            bg.alpha = 0f;
            box.alpha = 0f;
            label.alpha = 0f;
            panel.alpha = 1f;

            TweenAlpha.Begin(bg.gameObject, 0.5f, 0.65f);
            TweenAlpha.Begin(label.gameObject, 0.5f, 1f);
            TweenAlpha.Begin(box.gameObject, 0.5f, 1f);

            // Start poses for the slide-in: the label starts at x 100 and moves to 20, the window
            // is squashed to 0.01 height and scaled back to 1, and the box starts at x 180 and
            // rises to y 20.
            label.transform.localPosition = new Vector3(100f, 0, 0);
            window.transform.localScale = new Vector3(1f, 0.01f, 1f);
            box.transform.localPosition = new Vector3(180f, 0, 0);

            iTween.MoveTo(label.gameObject,
                iTween.Hash("x", 20f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));
            iTween.ScaleTo(window.gameObject, iTween.Hash("y", 1f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutExpo));
            iTween.MoveTo(box.gameObject,
                iTween.Hash("y", 20f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutExpo));

            yield return new WaitForSeconds(0.8f);

            // case文で報酬の型は変わるので、演出を変えたら違和感があったため、
            // 全てBOXに一旦入ってから画面外に消えるようにする
            // ※特殊BOXでは初出から演出が異なたため
            TweenAlpha.Begin(label.gameObject, 0.5f, 0);
            // The box slides from x 180 to the centre over 0.7 s while the label fades out.
            iTween.MoveTo(box.gameObject,
                iTween.Hash("x", 0f, "time", 0.7f, "islocal", true, "easetype", iTween.EaseType.easeInOutExpo));

            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_2PICK_BOX_OPEN);

            yield return new WaitForSeconds(1f);

            // The effect is placed where the box ended up and scaled to 320 × 1.75 = 560, then
            // takes the place of the box, which is hidden.
            _treasureEffectObj.transform.localPosition = box.transform.localPosition;
            _treasureEffectObj.transform.localScale = Vector3.one * 320f * 1.75f;
            _treasureEffectObj.SetActive(true);

            box.gameObject.SetActive(false);

            yield return new WaitForSeconds(1.2f);

            endAction.Call();
        }

        /// <summary>
        /// Builds an OK-only medium dialog that lists every reward from the request result in list
        /// order. EndCreate is called once, after all rewards have been added, and onClose runs
        /// when the dialog is closed.
        /// </summary>
        private void CreateRewardDialog(MypageReceiveSpecialTreasureTask info, System.Action onClose)
        {
            UIManager.GetInstance().createInSceneCenterLoading(false);

            DialogBase dialog = UIManager.GetInstance()
                .CreateDialogClose(false, false);

            dialog.SetSize(DialogBase.Size.M);

            // レイヤーをあとにしないとボタンがタッチできない。
            // マイページから開くと、マイページの背面に行ってしまうから。
            dialog.SetLayer("MyPage");

            dialog.SetPanelDepth(105, true);

            dialog.SetTitleLabel(Data.SystemText.Get("TreasureBoxCp_0026"));

            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);

            RewardBase reward =
                NGUITools.AddChild(dialog.gameObject, Resources.Load<GameObject>("UI/layoutParts/StoryRewardPanel"))
                    .GetComponent<RewardBase>();

            for (int i = 0; i < info.Result.RewardDataList.Count; i++)
            {
                reward.AddReward(info.Result.RewardDataList[i]);
            }

            reward.EndCreate();

            dialog.OnClose = () => { onClose.Call(); };
        }

        /// <summary>
        /// Deactivates both objects before Destroy because Unity defers destruction to the end of
        /// the frame, so they vanish at once. It then undoes both input blocks set in
        /// RunOpenBoxEffect, and it needs the objects that method created.
        /// </summary>
        private void RunHideBoxEffect()
        {
            _treasureEffectObj.SetActive(false);
            _boxOpenEffectObj.SetActive(false);

            Destroy(_boxOpenEffectObj);
            Destroy(_treasureEffectObj);

            UIManager.GetInstance()
                .offNotTouch();

            _notTouchMypageCollider.enabled = false;
        }

        /// <summary>
        /// Refreshes the box sprite, grey state, complete label, got label and click hint from the
        /// updated info. The title, remaining count, gauge and click collider keep the values
        /// Initialize gave them. Finally it notifies the my page menu, in this order, that the
        /// reward has been opened.
        /// </summary>
        private void RedrawDialog()
        {
            var treasureInfo = Data.MyPageNotifications.data.CampaignBattleWin.SpecialTreasureInfo;

            _boxSprite.spriteName = treasureInfo.IsGotSpecialTreasureBox
                ? string.Format("box_2pick_0{0}_open", TREASURE_BOX_SPRITE_GRADE)
                : string.Format("box_2pick_0{0}_close", TREASURE_BOX_SPRITE_GRADE);
            UIManager.SetObjectToGrey(_boxSprite.gameObject, treasureInfo.IsGotSpecialTreasureBox);

            _completeLabel.gameObject.SetActive(treasureInfo.ReceivedBoxNumbers ==
                                                treasureInfo.SpecialTreasureBoxNecessaryNumbers);
            _treasureBoxLabel.text = treasureInfo.IsGotSpecialTreasureBox
                ? Data.SystemText.Get("TreasureBoxCp_0009")
                : "";

            _clickObject.SetActive(treasureInfo.IsTreasureBoxReadyToOpen);

            MyPageMenu.Instance.SetAfterSpecialWinRewardOpened();
            MyPageMenu.Instance.SpecialWinRewardOpened();
        }
    }
}
