/*
 * @file 	ログインボーナスのUIオブジェクトをコードで動かす
 * @date	2014/12/22(月)
 * @memo	プレハブ名 : Prefab/LoginBonus.prefab
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
	using Wizard.Scripts.Network.Data.TaskData.Arena;
    /// <summary>
    /// Screen controller. On open it loads every asset the data needs, plays the Normal sequence,
    /// then the optional Continuous dialogs, then each Special sequence in order, and finally
    /// changes scene. The skip button and background touches only set flags, which Execute polls
    /// and resets.
    /// </summary>
    public class LoginBonusUI : UIBase
    {
        [SerializeField]
        private Common _common;

        [SerializeField]
        private Normal _normal;

        [SerializeField]
        private Special _special;
        
        [SerializeField]
        private Special _specialAllGet;

        [SerializeField]
        private GameObject _effectRoot;

        [SerializeField]
        private GameObject _blackScreenRoot;

        [SerializeField]
        private UISprite _blackScreenSprite;

        [SerializeField]
        private Item _parts_item;

        /// <summary>
        /// Prefab that CreateRewardDialog puts inside each reward dialog.
        /// </summary>
        [SerializeField]
        private RewardBase _parts_rewardDialog;

        /// <summary>
        /// Duration of the black cover's fade at the start of Execute.
        /// </summary>
        private const float BLACK_SCREEN_FADEOUT_TIME = 0.5f;

        /// <summary>
        /// Pause between a Special sequence's setup, done under the closing fade, and the start of
        /// the opening fade.
        /// </summary>
        private const float WAIT_TIME_BEFORE_FADEIN = 0.2f;

        /// <summary>
        /// Delay passed to Stop_Play_BGM when the title BGM is not already playing.
        /// </summary>
        private const float TRANSITIONAL_BGM_DELAY_TIME = 0.5f;

        public Common CommonParts { get { return _common; } }

        public Item ItemParts { get { return _parts_item; } }

        private LoadDetail _loadData;

        /// <summary>
        /// Reused. Build replaces its data on each run.
        /// </summary>
        private Continuous _continuous = new Continuous();

        private bool _isExistContinuous;

        /// <summary>
        /// Set by Skipped and Touched. Execute resets each one after acting on it, so one press
        /// affects only the current sequence.
        /// </summary>
        private bool _isSkipped;
        private bool _isTouched;

        /// <summary>
        /// Values 0 to 2 match the indices of _effectNameTable, because Initialize casts each loop
        /// index to this enum. MAX is never used as a key.
        /// </summary>
        public enum EffectType
        {
            ICON_1,
            ICON_2,
            ICON_3,

            MAX
        }
        private static readonly string[] _effectNameTable =
        {
            "cmn_login_icon_1",
            "cmn_login_icon_2",
            "cmn_login_icon_3"
        };
	
        /// <summary>
        /// Every asset path loaded for this screen, including paths returned by effect shader setup
        /// and SE loading. Destroy releases them all as one group.
        /// </summary>
        private List<string> _loadList = new List<string>();

        private Dictionary<string, Texture> _bgTexDic = new Dictionary<string, Texture>();
        private Dictionary<string, Texture> _rewardTexDic = new Dictionary<string, Texture>();
        private Dictionary<EffectType, GameObject> _effectDic = new Dictionary<EffectType, GameObject>();

        public override void onFirstStart()
        {
            base.onFirstStart();
        }

        protected override void onOpen()
        {
            base.onOpen();

            // A single coroutine keeps loading, playback and the scene change in order.
            StartCoroutine(OpenRoutine());
        }

        IEnumerator OpenRoutine()
        {
			yield return StartCoroutine( Initialize() );

			yield return StartCoroutine( Execute() );
			
			// The free card pack campaign scene takes priority over MyPage whenever its data
			// exists.
			if (Data.Load.data.IsExistFreeCardPackBoxData())
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.FreePackCampaign);
			}
			else
			{
				UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.MyPage);
			}
        }

        protected override void onClose()
        {
            base.onClose();

            Destroy();
        }

        IEnumerator Initialize()
        {
            //--
            //-- ロード完了時に必要なデータの取得
            //--
            _loadData = Data.Load.data;
            // Only the continuous data is checked for null. The normal data and the special list
            // are used directly.
            NormalData normalData = _loadData.NormalLoginBonusData;
            ContinuousData continuousData = _loadData.ContinuousLoginBonusData;
            List<SpecialData> specialDataList = _loadData.SpecialLoginBonusDataList;

            //--
            //-- データ系に入る値のセット
            //--
            _isExistContinuous = (continuousData != null);
            _isSkipped = false;
            _isTouched = false;

            // The handlers are set once and serve every sequence.
            _common.SetCallbackToSkipBtn(Skipped);
            _normal.SetCallbackToBgCollider(Touched);
            _special.SetCallbackToBgCollider(Touched);
            _specialAllGet.SetCallbackToBgCollider(Touched);
            
            //--
            //-- ロードする素材をデータから取得
            //--
            List<string> bgImageNameList = new List<string>();
            List<string> rewardThumbnailList = new List<string>();

            // ConvertJsonData runs before BgImageName and RewardList are read.
            normalData.ConvertJsonData();
            bgImageNameList.Add(normalData.BgImageName);
            rewardThumbnailList.AddRange(normalData.RewardList.Select(x => x.UserGoodsData.Thumbnail));

            if (_isExistContinuous)
            {
                continuousData.ConvertJsonData();
                rewardThumbnailList.AddRange(continuousData.RewardList.Select(x => x.UserGoodsData.Thumbnail));
            }

            for (int i = 0; i < specialDataList.Count; i++)
            {
                SpecialData specialData = specialDataList[i];

                specialData.ConvertJsonData();
                bgImageNameList.Add(specialData.BgImageName);
                rewardThumbnailList.AddRange(specialData.RewardList.Select(x => x.UserGoodsData.Thumbnail));
            }


            //--
            //-- データ系に入る値のセット
            //--
            ResourcesManager resMgr = Toolbox.ResourcesManager;

            // Distinct makes shared backgrounds and thumbnails load once. It also keeps the
            // Dictionary.Add calls below from throwing on a duplicate key.
            bgImageNameList = bgImageNameList.Distinct().ToList();
            _loadList.AddRange(bgImageNameList.Select(x => resMgr.GetAssetTypePath(x, ResourcesManager.AssetLoadPathType.Background, false)));

            rewardThumbnailList = rewardThumbnailList.Distinct().ToList();
            _loadList.AddRange(rewardThumbnailList.Select(x => resMgr.GetAssetTypePath(x, ResourcesManager.AssetLoadPathType.Item, false)));

            // All three effects are loaded whatever the data contains.
            _loadList.AddRange(_effectNameTable.Select(x => resMgr.GetAssetTypePath(x, ResourcesManager.AssetLoadPathType.Effect2D, false)));

            // LoadObject below reads from this group, so the whole group must finish loading
            // first.
            yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(_loadList, null));

            //--
            //-- ロードしたものから演出追加の必要な素材を取得し保存
            //--
            bgImageNameList.ForEach(x => _bgTexDic.Add(x, (resMgr.LoadObject(resMgr.GetAssetTypePath(x, ResourcesManager.AssetLoadPathType.Background, true)) as Texture)));
            rewardThumbnailList.ForEach(x => _rewardTexDic.Add(x, (resMgr.LoadObject(resMgr.GetAssetTypePath(x, ResourcesManager.AssetLoadPathType.Item, true)) as Texture)));

            //エフェクト
            int lockCount = 0;
            for (int i = 0; i < _effectNameTable.Length; i++)
            {
                GameObject effect = resMgr.LoadObject(resMgr.GetAssetTypePath(_effectNameTable[i], ResourcesManager.AssetLoadPathType.Effect2D, true)) as GameObject;
                // The instances are children of _effectRoot and last as long as the screen.
                // GetEffect hands out these same objects.
                GameObject effectInstance = NGUITools.AddChild(_effectRoot, effect);
                _effectDic.Add((EffectType)i, effectInstance);

                lockCount++;
                // The paths returned here are added to _loadList so that Destroy releases them as
                // well.
                _loadList.AddRange(GameMgr.GetIns().GetEffectMgr().SetUIParticleShader(effectInstance, () => { lockCount--; }));
            }

            //SE
            lockCount++;
            _loadList.Add(GameMgr.GetIns().GetSoundMgr().LoadSe(AreaSelectUI.CUESHEETNAME_MAP, () => { lockCount--; }));
            lockCount++;
            _loadList.Add(GameMgr.GetIns().GetSoundMgr().LoadSe("se_login", () => { lockCount--; }));

            //ロードが終わるまで待つ
            while (lockCount > 0)
            {
                yield return null;
            }


            //--
            //-- シーン準備完了
            //--
            UIManager.GetInstance().OnReadyViewScene();
        }

        IEnumerator Execute()
        {
            SoundMgr sndMgr = GameMgr.GetIns().GetSoundMgr();
            // The title BGM is started only when it is not already playing, so a running track
            // continues without a restart.
            if (!sndMgr.IsPlayBGM(Bgm.BGM_TYPE.TITLE))
            {
                sndMgr.Stop_Play_BGM(Bgm.BGM_TYPE.TITLE, null, TRANSITIONAL_BGM_DELAY_TIME);
            }

            _common.gameObject.SetActive(true);
            _normal.gameObject.SetActive(true);
            _special.gameObject.SetActive(false);

            //--
            //-- 通常分の演出
            //--
            _normal.Build(this, _loadData.NormalLoginBonusData);

            // Skip is offered during playback. The touch prompt and the background collider stay
            // off until the sequence ends.
            _common.ActivateSkipBtn();
            _common.InactivateTouchObject();
            _normal.InactivateBgCollider();
            
            //黒背景の表示
            _blackScreenRoot.SetActive(true);
            _blackScreenSprite.alpha = 1f;
            UIManager uiMgr = UIManager.GetInstance();
            while (uiMgr.isFading())
            {
                yield return null;
            }
            TweenAlpha.Begin(_blackScreenSprite.gameObject, BLACK_SCREEN_FADEOUT_TIME , 0f);
			
            yield return new WaitForSeconds(BLACK_SCREEN_FADEOUT_TIME);

            _blackScreenRoot.SetActive(false);
            
            _normal.Execute();
            // The wait ends when the sequence finishes or skip is pressed. On skip, End() is
            // called and the touch step is left out. Otherwise the player must tap the background
            // to go on.
            while (!_normal.IsEnd() && !_isSkipped)
            {
                yield return null;
            }

            _common.InactivateSkipBtn();

            if (_isSkipped)
            {
                _normal.End();
                _isSkipped = false;
            }
            else
            {
                _common.ActivateTouchObject();
                _normal.ActivateBgCollider();
                while (!_isTouched)
                {
                    yield return null;
                }
                _isTouched = false;
                _common.InactivateTouchObject();
                _normal.InactivateBgCollider();
            }
            
            //--
            //-- 連続報酬分
            //--
            if (_isExistContinuous)
            {
                _continuous.Build(this, _loadData.ContinuousLoginBonusData);
                _continuous.Execute();
                while (!_continuous.IsEnd())
                {
                    yield return null;
                }
            }

            //--
            //-- 特別報酬分
            //--
            //今一つ前のevent情報
            Base before = _normal;
            for (int i = 0; i < _loadData.SpecialLoginBonusDataList.Count; i++)
            {
                SpecialData specialData = _loadData.SpecialLoginBonusDataList[i];
                // IsAllGet picks the all-get variant and the other is deactivated. Two entries
                // that are both not all-get reuse _special, rebuilt for each entry.
                Special useSpecial = specialData.IsAllGet ? _specialAllGet : _special;
                Special notUseSpecial = specialData.IsAllGet ? _special : _specialAllGet;

                bool isFading = true;

                //フェードアウトしながら演出を隠す
                uiMgr.CreatFadeClose(() => { isFading = false; });
                while (isFading)
                {
                    yield return null;
                }

                // Cleanup under the closed fade: cancel the next-info panel, deactivate every
                // shared effect instance, then let the previous sequence destroy its own effects.
                _common.HideNextInfo();
                StopAllEffect();
                before.DestroyAllEffect();
                _normal.gameObject.SetActive(false);
                notUseSpecial.gameObject.SetActive(false);
                useSpecial.gameObject.SetActive(true);
                useSpecial.Build(this, specialData);

                //演出開始時の処理
                _common.ActivateSkipBtn();
                useSpecial.InactivateBgCollider();

                // After 0.2 s, OnFadeOpenStart is called just before the opening fade begins.
                yield return new WaitForSeconds(WAIT_TIME_BEFORE_FADEIN);

                useSpecial.OnFadeOpenStart();

                //フェードインしながら演出を出す
                isFading = true;
                uiMgr.CreatFadeOpen(() => { isFading = false; });
                while (isFading)
                {
                    yield return null;
                }


                // Set before Execute so the next iteration cleans up this sequence.
                before = useSpecial;
                useSpecial.Execute();
                while (!useSpecial.IsEnd() && !_isSkipped)
                {
                    yield return null;
                }

                _common.InactivateSkipBtn();

                if (_isSkipped)
                {
                    useSpecial.End();
                    _isSkipped = false;
                }
                else
                {
                    _common.ActivateTouchObject();
                    useSpecial.ActivateBgCollider();
                    while (!_isTouched)
                    {
                        yield return null;
                    }
                    _isTouched = false;
                    _common.InactivateTouchObject();
                    useSpecial.InactivateBgCollider();
                }
            }
        }

        /// <summary>
        /// Releases the asset group and clears the caches, then lets each sequence object destroy
        /// its own content.
        /// </summary>
        private void Destroy()
        {
            //--
            //--データ系の削除
            //--
            Toolbox.ResourcesManager.RemoveAssetGroup(_loadList);

            _loadList.Clear();
            _bgTexDic.Clear();
            _rewardTexDic.Clear();
            _effectDic.Clear();

            //Texture系はResourceMangerで消すのでここでは消さない

            //--
            //-- 演出の削除
            //--
            _normal.Destroy();
            _special.Destroy();
            _specialAllGet.Destroy();
        }

        private void Touched()
        {
            _isTouched = true;
            // Plays a sound on each accepted touch.
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_FEED_TEXT, false);
        }

        private void Skipped()
        {
            _isSkipped = true; GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any name not collected in
        /// Initialize.
        /// </summary>
        public Texture GetBgTexture(string bgImageName)
        {
            return _bgTexDic[bgImageName];
        }

        public Texture GetRewardTexture(string thumbnailName)
        {
            return _rewardTexDic[thumbnailName];
        }

        public GameObject GetEffect(EffectType type)
        {
            return _effectDic[type];
        }

        /// <summary>
        /// Deactivates the instances without destroying them. They stay in _effectDic.
        /// </summary>
        private void StopAllEffect()
        {
            foreach (GameObject value in _effectDic.Values)
            {
                value.SetActive(false);
            }
        }

        /// <summary>
        /// Builds a medium dialog with only an OK button, puts the reward prefab inside it, adds
        /// each reward and calls EndCreate once after all of them. callbackOnClose becomes OnClose,
        /// which is how Continuous learns the dialog closed.
        /// </summary>
        public DialogBase CreateRewardDialog(string title, List<Reward> rewardList, System.Action callbackOnClose)
        {
            DialogBase dialog = UIManager.GetInstance().CreateDialogClose(false, false);

            dialog.SetSize(DialogBase.Size.M);
            dialog.SetTitleLabel(title);
            dialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
            dialog.OnClose = callbackOnClose;

            RewardBase rewardBase = NGUITools.AddChild(dialog.gameObject, _parts_rewardDialog.gameObject).GetComponent<RewardBase>();

            foreach (Reward reward in rewardList)
            {
                rewardBase.AddReward(reward);
            }

            rewardBase.EndCreate();

            return dialog;
        }
    }
}
