/*
 * Shows the player's master-rank panel for one format at a time and lets them switch between the
 * formats in which they hold master rank. Create wires the buttons and keeps only master-rank
 * formats, and LoadAndSet preloads the symbol texture and rank icons. Open waits for a
 * grand-master network request, then runs Init to fill the season, points, rank-digit and
 * grand-master views, and plays the fade-in. Swipes in Update and the arrow buttons both run
 * ChangeFormat, which fades the panel out, re-runs Init for the new format and fades it back in,
 * guarded by _isAnimatingNow and _isPermissionSlide. Close removes the hidden dummy dialog, fades
 * everything out and deactivates the object 0.1 seconds later.
 */
using Cute;
using System;
using System.Collections;
using System.Collections.Generic;
using Wizard.UI.Ranking;
using UnityEngine;
using Wizard.Scripts.Network.Data.TableData.Ranking;

namespace Wizard.UI.Profile
{
    /// <summary>
    /// マスター表示用クラス.
    /// </summary>
    public class MasterMenu : MonoBehaviour
    {
        /// <summary>
        /// マスター用のシンボルファイル名.
        /// </summary>
        private const string SYMBOL_TEX_NAME = "bg_master_menu";
        
        /// <summary>
        /// グランドマスターが存在するシーズン数の最大の定数.
        /// </summary>
        private const int GRAND_MASTER_SEASON_MAX = 3;
        
        /// <summary>
        /// 操作を受け付けないように表示するGameObject.
        /// </summary>
        [SerializeField]
        private GameObject _obj_preventTouch;

        /// <summary>
        /// 操作を受け付けない背景を押した時に反応するGameObject.
        /// </summary>
        [SerializeField]
        private GameObject _obj_backgroundBtn;

        /// <summary>
        /// 白帯下地背面.
        /// </summary>
        [SerializeField]
        private GameObject _obj_backgroundEffect;

        /// <summary>
        /// 白帯中のマスター用の左シンボル画像.
        /// </summary>
        [SerializeField]
        private UITexture _tex_symbolLeft;

        /// <summary>
        /// 白帯中のマスター用の右シンボル画像.
        /// </summary>
        [SerializeField]
        private UITexture _tex_symbolRight;

        /// <summary>
        /// 白帯中の中央にあるScale.
        /// </summary>
        [SerializeField]
        private TweenScale _tweenScale_line;

        /// <summary>
        /// シーズン名を表示するラベル.
        /// </summary>
        [SerializeField]
        private UILabel _label_seasonName;

        /// <summary>
        /// シーズン期間を表示するlabel.
        /// </summary>
        [SerializeField]
        private UILabel _label_seasonTerm;

        /// <summary>
        /// ランキング順位をNumberを使用して並べるために必要なGrid.
        /// </summary>
        [SerializeField]
        private UIGrid _grid_rankingOrder;

        /// <summary>
        /// ランキングNumber_spriteのPrefab.
        /// </summary>
        [SerializeField]
        private GameObject _partsRankingOrderSprite;

        /// <summary>
        /// マスターポイントの値を表示するラベル.
        /// </summary>
        [SerializeField]
        private UILabel _label_masterPoint;
        
        /// <summary>
        /// 過去ランキング閲覧ボタン.
        /// </summary>
        [SerializeField]
        private GameObject _obj_pastRankingBtn;
        
        /// <summary>
        /// ランキングボタン.
        /// </summary>
        [SerializeField]
        private GameObject _obj_rankingBtn;

        /// <summary>
        /// 閉じるボタンのGameObject.
        /// </summary>
        [SerializeField]
        private GameObject _obj_okBtn;

        /// <summary>
        /// 過去ランキング履歴クラス.
        /// </summary>
        [SerializeField]
        private PastMasterRanking _pastMasterRanking;

        /// <summary>
        /// フォーマットの切り替えで操作するゲームオブジェクト.
        /// </summary>
        [SerializeField]
        private GameObject _objAnimeTarget;

        /// <summary>
        /// 現在のフォーマットを表示するラベル.
        /// </summary>
        [SerializeField]
        private UILabel _labelFormat;

        /// <summary>
        /// 出現時に使用するTweenAlphaの配列.
        /// </summary>
        /// <remarks>Inspector上から値を設定する</remarks>
        [SerializeField]
        private TweenAlpha[] _tweenAlphaList_appearAnim;

        /// <summary>
        /// フェード用ダミーのDialog.
        /// </summary>
        private DialogBase _dummyDialog;

        /// <summary>
        /// 出現時に使用するTweenAlphaのduration配列.
        /// </summary>
        /// <remarks>Inspector上から値を設定する</remarks>
        [SerializeField]
        private float[] _durationList_appearAnim;

        /// <summary>
        /// 出現時に使用するTweenAlphaのdelay配列.
        /// </summary>
        /// <remarks>Inspector上から値を設定する</remarks>
        [SerializeField]
        private float[] _delayList_appearAnim;
        
        /// <summary>
        /// フォーマットの切り替えを行うUIのルート.
        /// </summary>
        [SerializeField]
        private GameObject _formatChangeObjectRoot;

        /// <summary>
        /// グランドマスターUIのルート
        /// </summary>
        [SerializeField]
        private GameObject _grandMasterRootObj;
        
        /// <summary>
        /// シーズン毎の情報Objectのリスト.
        /// </summary>
        [SerializeField]
        private List<SeasonInfoObject> _seasonInfoObj = new List<SeasonInfoObject>();

        /// <summary>
        /// 左ボタンのGameObject.
        /// </summary>
        [SerializeField]
        private GameObject _prevButtonObj;
        
        /// <summary>
        /// 右ボタンのGameObject.
        /// </summary>
        [SerializeField]
        private GameObject _nextButtonObj;
        
        /// <summary>
        /// フォーマットが切り替わるときのスライドを許可するか.
        /// </summary>
        private bool _isPermissionSlide = true;
        
        /// <summary>
        /// ランキング順位の数だけ作ったスプライトを集めるリスト.
        /// </summary>
        private List<UISprite> _rankingSpriteList = new List<UISprite>();
        
        /// <summary>
        /// タッチした瞬間の座標.
        /// </summary>
        private Vector3 _touchPoint;
        
        /// <summary>
        /// 今フォーマットの切り替えのアニメーション中かのフラグ.
        /// </summary>
        private bool _isAnimatingNow;
        
        /// <summary>
        /// 現在のフォーマット.
        /// </summary>
        private Format _currentFormat = Format.Max;
        
        /// <summary>
        /// マスターランクのフォーマットのリスト.
        /// </summary>
        private List<Format> _formatList = new List<Format>();
        
        /// <summary>
        /// マスターランクを二つ持っているか.
        /// </summary>
        private bool _isMasterRankBothFormat;

        /// <summary>
        /// Awake.
        /// </summary>
        private void Awake()
        {
            // The template stays hidden, so only the clones that Init makes are shown; Init
            // activates each clone itself.
            _partsRankingOrderSprite.SetActive(false);
        }

        /// <summary>
        /// Create.
        /// </summary>
        public void Create(List<Format> formatList)
        {
            // The background and the OK button share one handler, so tapping outside the panel
            // closes it just as the close button does.
            UIEventListener.Get(_obj_backgroundBtn).onClick = OnClickOkBtn;
            UIEventListener.Get(_obj_pastRankingBtn).onClick = OnClickPastRankingBtn;
            UIEventListener.Get(_obj_rankingBtn).onClick = OnClickRankingBtn;
            UIEventListener.Get(_obj_okBtn).onClick = OnClickOkBtn;
            UIEventListener.Get(_prevButtonObj).onClick = OnClickPrevButton;
            UIEventListener.Get(_nextButtonObj).onClick = OnClickNextButton;

            // Order from formatList is kept and only master-rank formats are added, so the first
            // master-rank format in the caller's list becomes the starting format.
            foreach (var format in formatList)
            {
                if (PlayerStaticData.IsMasterRank(format))
                {
                    _formatList.Add(format);
                }
            }
            
            // With no master-rank format, _currentFormat stays Format.Max. Init and
            // GrandMasterMenuInit index per-format data by (int)_currentFormat, so they depend on
            // this loop having found at least one format.
            if (_formatList.Count == 0)
            {
                return;
            }

            _currentFormat = _formatList[0];
            
            // Switching needs two or more formats. Update reads input only when this flag is set,
            // and the arrow root is shown only then.
            bool isMasterRankBothFormat = _formatList.Count > 1;
            _isMasterRankBothFormat = isMasterRankBothFormat;
            _formatChangeObjectRoot.SetActive(isMasterRankBothFormat);
        }

        /// <summary>
        /// 読み込みと反映.
        /// </summary>
        /// <param name="preLoad">プリロード用デリゲート.</param>
        /// <param name="postLoad">プリロード完了時のデリゲート.</param>
        public void LoadAndSet(Action<List<string>> preLoad, Action postLoad)
        {
            ResourcesManager resMgr = Toolbox.ResourcesManager;
            List<string> addAssetList = new List<string>();
            // The asset list holds the menu symbol texture plus a small rank icon for every
            // RankInfoList entry from index 24 on. Icon names are two-digit rank ids, so rank id 7
            // becomes "07".
            addAssetList.Add(resMgr.GetAssetTypePath(SYMBOL_TEX_NAME, ResourcesManager.AssetLoadPathType.UiOtherTexture));
            List<RankInfo> rankInfos = Data.Load.data.RankInfoList;
            for (int index = 24; index < rankInfos.Count; index++)
            {
                addAssetList.Add(resMgr.GetAssetTypePath(rankInfos[index].RankId.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S));
            }

            // preLoad receives the full path list before the asynchronous group load starts.
            preLoad.Call(addAssetList);
            // When the group has loaded, one texture is assigned to both the left and right
            // symbols, and postLoad runs only after both are set.
            resMgr.StartCoroutine_LoadAssetGroupAsync(addAssetList, delegate()
            {
                Texture tex = resMgr.LoadObject(resMgr.GetAssetTypePath(SYMBOL_TEX_NAME, ResourcesManager.AssetLoadPathType.UiOtherTexture, true)) as Texture;
                _tex_symbolLeft.mainTexture = tex;
                _tex_symbolRight.mainTexture = tex;
                postLoad.Call();
            }, true);
        }

        /// <summary>
        /// ランキング用の初期化.
        /// </summary>
        public void Init()
        {
            // Entry 0 of the format's history list is treated as the latest season.
            // PastMasterRanking lists entries from index 1 on, so the two views split the list
            // between them.
            var history = Data.RankingMasterMyHistories[(int)_currentFormat].rankingHistories[0];
            var rankingIsCalculated = history.isCalculated;

            _label_seasonName.text = Data.Master.GetMasterRankingSeasonText(history.periodNum);
            _label_seasonTerm.text = ConvertTime.GetLocalPeriod(history.beginTime, history.endTime, ConvertTime.FORMAT.TIME_DATE_LONG);
            // Until the season's results are calculated, the points label shows "0" rather than
            // the stored score.
            _label_masterPoint.text = rankingIsCalculated ? history.score.ToString() : "0";

            // Init runs on every Open and on every format switch, so the digit sprites from the
            // previous run are destroyed before new ones are made.
            if (_rankingSpriteList != null)
            {
                for (var i = 0; i < _rankingSpriteList.Count; i++)
                {
                    Destroy(_rankingSpriteList[i].gameObject);
                }

                _rankingSpriteList.Clear();
            }

            // Each decimal digit of the rank gets its own sprite, named after the digit character.
            // For example, rank 305 adds "number_master_menu_3", "_0" and "_5" in that order. An
            // uncalculated season or a rank of 0 gets a single "nothing" sprite instead.
            if (rankingIsCalculated && history.rank > 0)
            {
                var rankingOrderString = history.rank.ToString();
                for (var i = 0; i < rankingOrderString.Length; i++)
                {
                    var rankingOrderSprite = NGUITools.AddChild(_grid_rankingOrder.gameObject, _partsRankingOrderSprite).GetComponent<UISprite>();
                    rankingOrderSprite.gameObject.SetActive(true);
                    rankingOrderSprite.spriteName = "number_master_menu_" + rankingOrderString[i];
                    _rankingSpriteList.Add(rankingOrderSprite);
                }
            }
            else
            {
                var rankingOrderSprite = NGUITools.AddChild(_grid_rankingOrder.gameObject, _partsRankingOrderSprite).GetComponent<UISprite>();
                rankingOrderSprite.gameObject.SetActive(true);
                rankingOrderSprite.spriteName = "number_master_menu_nothing";
                _rankingSpriteList.Add(rankingOrderSprite);
            }

            // The grid is enabled once its children have changed; Open also calls Reposition after
            // the object becomes active.
            _grid_rankingOrder.enabled = true;
            
            // The format label is set before the grand-master and button setup, all of which read
            // _currentFormat.
            _labelFormat.text = FormatBehaviorManager.GetDefaultBehaviour(_currentFormat).Name;

            GrandMasterMenuInit();

            SetupRankingButtons();
        }

        /// <summary>
        /// スライド中の移動用更新処理.
        /// </summary>
        private void Update()
        {
            // Swipe handling runs only when there are at least two master-rank formats to switch
            // between.
            if (_isMasterRankBothFormat)
            {
                // Permission comes back only when no fade is running and the pointer is released.
                // ChangeFormat clears it, so one held drag causes at most one switch.
                if (!_isAnimatingNow && !Input.GetMouseButton(0))
                {
                    _isPermissionSlide = true;
                }
                // Swipes are also ignored while the past-ranking dialog is open.
                if (_isPermissionSlide && !_pastMasterRanking.IsOpened)
                {
                    // The reference point is reset on press and release. While the pointer is
                    // held, a horizontal move of more than 50 pixels from it starts a switch. For
                    // example, x moving from 100 to 151 goes to the previous format (-1), and x
                    // moving to 49 goes to the next one.
                    if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
                    {
                        _touchPoint = Input.mousePosition;
                    }
                    else if (Input.GetMouseButton(0))
                    {
                        if (Input.mousePosition.x > (_touchPoint.x + 50))
                        {
                            StartCoroutine(ChangeFormat(-1));
                        }
                        else if (Input.mousePosition.x < (_touchPoint.x - 50))
                        {
                            StartCoroutine(ChangeFormat(1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 過去ランキングボタン押下時の処理.
        /// </summary>
        private void OnClickPastRankingBtn(GameObject g)
        {
            // The past-ranking dialog opens only while sliding is permitted. Taps during a format
            // fade, or while a drag that already switched is still held, do nothing.
            if (_isPermissionSlide)
            {
                SoundManager soundMgr = GameMgr.GetIns().GetSoundMgr();
                soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
                _pastMasterRanking.Open(_currentFormat);
            }
        }

        /// <summary>
        /// ランキングボタン押下時の処理.
        /// </summary>
        private void OnClickRankingBtn(GameObject g)
        {
            SoundManager soundMgr = GameMgr.GetIns().GetSoundMgr();
            soundMgr.PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            // The starting ranking type is saved before the scene change so the ranking scene can
            // read it; this menu then closes itself.
            RankingUI.SaveStartRankingType(RankingUI.RANKING_TYPE.MIN);
            UIManager uiMgr = UIManager.GetInstance();
            uiMgr.ChangeViewScene(UIManager.ViewScene.Ranking);
            Close();
        }

        /// <summary>
        /// OKボタン押下時の処理.
        /// </summary>
        private void OnClickOkBtn(GameObject g)
        {
            SoundManager soundMgr = GameMgr.GetIns().GetSoundMgr();
            // Closing plays the cancel sound, while the other buttons play the decide sound.
            soundMgr.PlaySe(Se.TYPE.SYS_BTN_CANCEL);
            Close();
        }
        
        /// <summary>
        /// このUIを開くときの操作.
        /// </summary>
        public IEnumerator Open()
        {
            bool isTaskEnd = false;
            // The request type is Cross when Crossover is among the master-rank formats, and BB
            // otherwise.
            var task = new GetGrandMasterTask(
                    _formatList.Contains(Format.Crossover) ? GetGrandMasterTask.FormatType.Cross : GetGrandMasterTask.FormatType.BB);
            // The request runs as a coroutine on UIManager. This object is activated only later in
            // Open and may still be inactive here, and Unity cannot start coroutines on an
            // inactive GameObject.
            UIManager.GetInstance().StartCoroutine(
                Cute.Toolbox.NetworkManager.Connect(task,
                                                    (result) => { isTaskEnd = true; },
                                                    showProgressDialog: true,
                                                    isEnableTimerIcon: true));
            // The wait ends as soon as the callback fires, whatever the result; Init then reads
            // the data that is present.
            while (isTaskEnd == false)
            {
                yield return null;
            }
            
            // A format switch cut off by an earlier close left the flag set, which would block
            // the arrows and the swipe.
            _isAnimatingNow = false;
            // Init runs before activation, so the first visible frame already shows the current
            // format. Reposition runs after activation to lay out the new digit sprites.
            Init();
            gameObject.SetActive(true);
            _grid_rankingOrder.Reposition();

            // Tween i uses entry i of both the duration and delay arrays, so each array needs at
            // least as many entries as the tween array. Indices 0 and 2 are also read below, so at
            // least three entries are required.
            for (int i = 0; i < _tweenAlphaList_appearAnim.Length; i++)
            {
                TweenAlpha tween = _tweenAlphaList_appearAnim[i];
                tween.from = 0.0f;
                tween.to = 1.0f;
                tween.duration = _durationList_appearAnim[i];
                tween.delay = _delayList_appearAnim[i];
                tween.ResetToBeginning();
                tween.PlayForward();
            }

            GameObject backgroundEffect = _obj_backgroundEffect;
            backgroundEffect.SetActive(true);
            float fadeDur = _durationList_appearAnim[0];
            // The background fades in over the first tween's duration. Touch is blocked for the
            // same span through an Invoke that names InactivatePreventTouch as a string, so that
            // method name must not change.
            iTween.FadeTo(backgroundEffect, iTween.Hash("alpha", 1.0f, "time", fadeDur));

            TweenScale tweenScale = _tweenScale_line;
            // The centre line scales in over 40% of the third tween's duration, so 0.5 s gives 0.2
            // s, using the same delay.
            tweenScale.duration = _durationList_appearAnim[2] * 0.4f;
            tweenScale.delay = _delayList_appearAnim[2];
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();

            ActivatePreventTouch();
            Invoke("InactivatePreventTouch", fadeDur);

            // The hidden dialog, with its back view turned off, exists only so the dialog system's
            // close starts Close. A non-null _dummyDialog also marks the menu as open.
            _dummyDialog = UIManager.GetInstance().CreateDialogClose(false, false);
            _dummyDialog.gameObject.SetActive(false);
            _dummyDialog.InactiveBackView();
            _dummyDialog.OnCloseStart += () => { Close(); };
        }

        /// <summary>
        /// このUIを閉じるときの操作.
        /// </summary>
        private void Close()
        {
            // A null dialog means the menu is already closed or was never opened, so the several
            // close paths run the teardown only once.
            if (_dummyDialog == null)
            {
                return;
            }

            // The field is cleared before CloseWithoutSelect. If that triggers OnCloseStart and
            // calls Close again, the re-entered call returns at the null check.
            DialogBase dummyDialog = _dummyDialog;
            _dummyDialog = null;
            dummyDialog.CloseWithoutSelect();
            Destroy(dummyDialog.gameObject);

            // All tweens fade from 1 to 0 over 0.1 s with no delay. The object is deactivated
            // after the same 0.1 s, and the touch blocker stays on until the Invoke scheduled by
            // the next Open turns it off.
            var duration = 0.1f;
            for (int i = 0; i < _tweenAlphaList_appearAnim.Length; i++)
            {
                TweenAlpha tween = _tweenAlphaList_appearAnim[i];
                tween.from = 1.0f;
                tween.to = 0.0f;
                tween.duration = duration;
                tween.delay = 0.0f;
                tween.ResetToBeginning();
                tween.PlayForward();
            }

            _obj_backgroundEffect.SetActive(false);

            Invoke("InacitivateMastersMenu", duration);
            ActivatePreventTouch();
        }
        
        /// <summary>
        /// このUIの活性解除を行う。
        /// </summary>
        private void InacitivateMastersMenu()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 操作を受け付けないようにする.
        /// </summary>
        private void ActivatePreventTouch()
        {
            _obj_preventTouch.SetActive(true);
        }

        /// <summary>
        /// 操作の受付を再開する.
        /// </summary>
        private void InactivatePreventTouch()
        {
            _obj_preventTouch.SetActive(false);
        }
        
        /// <summary>
        /// グランドマスターUIの初期化.
        /// </summary>
        private void GrandMasterMenuInit()
        {
            // クロスオーバー時は非表示にする
            if(_currentFormat == Format.Crossover)
            {
                // In Crossover the grand-master root is hidden. The three season point labels are
                // toggled on their own, so they are hidden explicitly as well.
                _grandMasterRootObj.SetActive(false);

                for (int i = 0; i < GRAND_MASTER_SEASON_MAX; i++)
                {
                    _seasonInfoObj[i].SetVisibleMasterPoint(false);
                }
                
                return;
            }

            _grandMasterRootObj.SetActive(true);

            // Slot i (0 to 2) reads entry i of the periodNum, id, rankId and masterPoint arrays,
            // so each array and _seasonInfoObj need at least three entries.
            var grandMasterData = Data.Load.data._userRank[(int)_currentFormat].grandMasterData;
            var latestSeasonId = Data.RankingMasterMyHistories[(int)_currentFormat].rankingHistories[0].periodId;

            for (int i = 0; i < GRAND_MASTER_SEASON_MAX; i++)
            {
                var seasonInfoObj = _seasonInfoObj[i];

                // InitializeView restores the icon, rank label, separator and line position before
                // SetRank may hide them. A slot hidden for one format therefore reappears for the
                // next.
                seasonInfoObj.InitializeView();

                seasonInfoObj.SetVisibleMasterPoint(true);
                seasonInfoObj.SetSeasonName(grandMasterData.periodNum[i]);

                // グランドマスターデータのシーズンIDとランキングシーズンIDを比較して対象外シーズンかどうか
                // または ランクIDが0なら獲得グランドマスター無し
                if(latestSeasonId < grandMasterData.id[i] || grandMasterData.rankId[i] == 0)
                {
                    seasonInfoObj.SetOutOfSeasonMasterPoint();
                }
                else
                {
                    seasonInfoObj.SetMasterPoint(grandMasterData.masterPoint[i]);
                }
                
                // SetRank runs in both branches; a rankId of 0 falls below its threshold and hides
                // the rank widgets.
                seasonInfoObj.SetRank(grandMasterData.rankId[i]);
            }
        }
        
        /// <summary>
        /// ランキング操作ボタンの初期化
        /// </summary>
        private void SetupRankingButtons()
        {
            _obj_pastRankingBtn.SetActive(true);
            _obj_rankingBtn.SetActive(true);
            // The buttons are re-activated and placed at fixed x positions of -110 and 110 on
            // every Init.
            UIUtil.SetPositionX(_obj_pastRankingBtn.transform, -110f);
            UIUtil.SetPositionX(_obj_rankingBtn.transform, 110f);
        }

        /// <summary>
        /// 左ボタンがクリックされたときのハンドラ
        /// </summary>
        /// <param name="g">クリックされたGameObject</param>
        public void OnClickPrevButton(GameObject g)
        {
            // The arrow buttons share ChangeFormat with swipes; while a fade is running, the call
            // ends at once.
            StartCoroutine(ChangeFormat(-1));
        }

        /// <summary>
        /// 右ボタンがクリックされたときのハンドラ
        /// </summary>
        /// <param name="g">クリックされたGameObject</param>
        public void OnClickNextButton(GameObject g)
        {
            StartCoroutine(ChangeFormat(1));
        }
        
        /// <summary>
        /// フォーマット切り替えの時の処理.
        /// </summary>
        /// <param name="delta">前後にどれだけシフトするか.</param>
        private IEnumerator ChangeFormat(int delta)
        {
            // A second switch is rejected while a fade is in progress.
            if (_isAnimatingNow)
            {
                yield break;
            }

            SoundManager soundMgr = GameMgr.GetIns().GetSoundMgr();
            soundMgr.PlaySe(Se.TYPE.SYS_SLIDE_BTN);

            // The index wraps around once. With two formats, index 1 plus 1 gives 2, which becomes
            // 0, and index 0 minus 1 gives -1, which becomes 1. A single wrap is enough for a
            // delta of ±1.
            var index = _formatList.IndexOf(_currentFormat);
            index += delta;
            
            if (index >= _formatList.Count)
            {
                index -= _formatList.Count;
            }
            else if (index < 0)
            {
                index += _formatList.Count;
            }

            _currentFormat = _formatList[index];
            // The flags are set before the first yield, so further swipes or clicks in the same
            // frame return early. The touch point moves to the current pointer so the next drag is
            // measured from here.
            _isAnimatingNow = true;
            _isPermissionSlide = false;
            _touchPoint = Input.mousePosition;
            
            // The target fades out over 0.2 s, Init runs while it is invisible, and it fades back
            // in over 0.2 s. _isAnimatingNow clears about 0.4 s after the start.
            TweenAlpha.Begin(_objAnimeTarget, 0.2f, 0.0f);
            yield return new WaitForSeconds(0.2f);
            Init();
            TweenAlpha.Begin(_objAnimeTarget, 0.2f, 1.0f);
            yield return new WaitForSeconds(0.2f);
            _isAnimatingNow = false;
        }
        
        /// <summary>
        /// シーズン情報を格納するクラス.
        /// </summary>
        [Serializable]
        private class SeasonInfoObject
        {
            /// <summary>
            /// 獲得していないグランドマスターランクの表示用の座標.
            /// </summary>
            private readonly Vector2 LINE_DEFAULT_LOCAL_POSITION = new Vector2(-2f, -83f);
            
            /// <summary>
            /// ランクを表示しない時の区切り線の座標.
            /// </summary>
            private readonly Vector2 LINE_HIDE_RANK_LOCAL_POSITION = new Vector2(-2f, -47f);

            /// <summary>
            /// シーズン名.
            /// </summary>
            [SerializeField]
            private UILabel _labelSeasonName;
            
            /// <summary>
            /// シーズンポイント.
            /// </summary>
            [SerializeField]
            private UILabel _labelSeasonMasterPoint;

            /// <summary>
            /// ランクアイコン.
            /// </summary>
            [SerializeField]
            private UITexture _textureSeasonRankIcon;
            
            /// <summary>
            /// ランク名.
            /// </summary>
            [SerializeField]
            private UILabel _labelSeasonRank;
            
            /// <summary>
            /// 区切り線.
            /// </summary>
            [SerializeField]
            private UISprite _spriteSeparator;

            /// <summary>
            /// ラインの画像.
            /// </summary>
            [SerializeField]
            private UISprite _spriteLine;

            /// <summary>
            /// シーズン名を反映する.
            /// </summary>
            /// <param name="key">シーズン番号</param>
            public void SetSeasonName(int key)
            {
                // The season number is turned into display text by the same lookup Init uses for
                // the current season.
                _labelSeasonName.text = Data.Master.GetMasterRankingSeasonText(key);
            }
            
            /// <summary>
            /// ポイントを反映する.
            /// </summary>
            /// <param name="point"></param>
            public void SetMasterPoint(int point)
            {
                _labelSeasonMasterPoint.text = point.ToString();
            }

            /// <summary>
            /// ポイントを未取得にする.
            /// </summary>
            public void SetOutOfSeasonMasterPoint()
            {
                // Out-of-season slots show a system text in place of a number.
                _labelSeasonMasterPoint.text = Data.SystemText.Get("Profile_0033");
            }

            /// <summary>
            /// ランクを反映する.
            /// </summary>
            /// <param name="rankId">ランクを表示する場合はランクIDを、表示しない場合は0を指定</param>
            public void SetRank(int rankId)
            {
                // The rank is shown only when rankId is at least the RankId of RankInfoList entry
                // 24, the same entry from which LoadAndSet starts preloading icons. A rankId of 0
                // or any lower id hides the rank.
                if (rankId >= Data.Load.data.RankInfoList[24].RankId)
                {
                    ResourcesManager resMgr = Toolbox.ResourcesManager;

                    // The icon path uses the two-digit rank id, matching the names preloaded in
                    // LoadAndSet.
                    string texPath = resMgr.GetAssetTypePath(rankId.ToString("00"), ResourcesManager.AssetLoadPathType.RankIcon_S, true);
                    _textureSeasonRankIcon.mainTexture = resMgr.LoadObject<Texture>(texPath);

                    // rank_name is a system-text key that is resolved to display text on the next
                    // line.
                    var rankName = Data.Load.data.RankInfoList.Find(x => x.RankId == rankId).rank_name;
                    _labelSeasonRank.text = Data.SystemText.Get(rankName);
                }
                else
                {
                    HideRank();
                }
            }

            /// <summary>
            /// 初期化
            /// </summary>
            public void InitializeView()
            {
                _textureSeasonRankIcon.gameObject.SetActive(true);
                _labelSeasonRank.gameObject.SetActive(true);
                _spriteSeparator.gameObject.SetActive(true);

                // This is the line position used when the rank is visible. HideRank moves it up to
                // y -47 so no gap is left.
                _spriteLine.transform.localPosition = LINE_DEFAULT_LOCAL_POSITION;
            }

            /// <summary>
            /// ランクを非表示にする
            /// </summary>
            private void HideRank()
            {
                _textureSeasonRankIcon.gameObject.SetActive(false);
                _labelSeasonRank.gameObject.SetActive(false);
                _spriteSeparator.gameObject.SetActive(false);
                
                // With the icon, label and separator hidden, the line moves from y -83 to -47.
                _spriteLine.transform.localPosition = LINE_HIDE_RANK_LOCAL_POSITION;
            }

            /// <summary>
            /// グランドマスターポイントの表示を制御する
            /// </summary>
            /// <param name="visible">表示有無</param>
            public void SetVisibleMasterPoint(bool visible)
            {
                _labelSeasonMasterPoint.gameObject.SetActive(visible);
            }
        }
    }
}
