namespace Wizard.UI.LoginBonus
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// ログインボーナスダイアログの共通部分のUIクラス.
    /// </summary>
    public abstract class Base : MonoBehaviour
    {
        #region 定数/enum

        /// <summary>ボーナスが大きい時のエフェクトのid</summary>
        private const int LARGE_REWARD_EFFECT_ID = 2;

        /// <summary>演出用時間0</summary>
        protected const float TIME_0 = 0.3f;

        /// <summary>演出用時間1</summary>
        protected const float TIME_1 = 0.7f;

        /// <summary>演出用時間2</summary>
        private const float TIME_2 = 0.2f;

        /// <summary>演出用時間3</summary>
        private const float TIME_3 = 0.8f;

        /// <summary>演出用時間4</summary>
        private const float TIME_4 = 0.5f;

        /// <summary>演出用時間5</summary>
        private const float TIME_5 = 0.5f;

        /// <summary>演出用時間6</summary>
        private const float TIME_6 = 0.5f;

        /// <summary>演出用時間7</summary>
        private const float TIME_7 = 0.2f;

        #endregion

        #region フィールド

        /// <summary>背景テクスチャ</summary>
        [SerializeField] protected UITexture _tex_background = null;

        /// <summary>背景Collision</summary>
        [SerializeField] protected BoxCollider _collider_background = null;

        /// <summary>
        /// Root of the reward board; its alpha and scale drive the board's entrance animation.
        /// </summary>
        [SerializeField] protected UIPanel _item_list_root;

        /// <summary>リワード行グリッド；列数分生成する</summary>
        [SerializeField] protected UIGrid _grid_column = null;

        /// <summary>リワード行グリッド部品；行数分生成する複製もと</summary>
        [SerializeField] protected UIGrid _parts_grid_row = null;

        /// <summary>生成済みのリワード行グリッドリスト</summary>
        protected List<UIGrid> _gridRowList = new List<UIGrid>();

        /// <summary>生成済みのアイテムのリスト</summary>
        protected List<Item> _itemList = new List<Item>();

        /// <summary>データ</summary>
        protected IBaseData _data = null;

        /// <summary>メインのUIクラス</summary>
        protected LoginBonusUI _mainScript = null;

        /// <summary>実行用のコルーチン</summary>
        protected Coroutine _executeCoroutine = null;

        /// <summary>終了したかどうか</summary>
        protected bool _isEnd = false;

        /// <summary>報酬表示用のダイアログ</summary>
        protected DialogBase _rewardDialog;

        /// <summary>表示中の全てのエフェクト</summary>
        private List<GameObject> _allEffect = new List<GameObject>();

        #endregion

        #region メソッド

        /// <summary>
        /// 構築する
        /// </summary>
        /// <param name="mainScript">メインのUIクラス</param>
        /// <param name="data">データ</param>
        public abstract void Build(LoginBonusUI mainScript, IBaseData data);

        /// <summary>
        /// 期間を表示するコルーチン
        /// </summary>
        /// <returns>IEnumerator</returns>
        protected abstract IEnumerator ShowPeriod();

        /// <summary>
        /// 表示中の全てのエフェクトを破棄する
        /// </summary>
        public void DestroyAllEffect()
        {
            foreach(GameObject obj in _allEffect)
            {
                Destroy(obj);
            }
            _allEffect.Clear();
        }

        /// <summary>
        /// 共通の構築
        /// </summary>
        /// <param name="mainScript">メインのUIクラス</param>
        /// <param name="data">データ</param>
        protected void BuildCommon(LoginBonusUI mainScript, IBaseData data)
        {
            _mainScript = mainScript;
            _data = data;

            // 生成済みのアイテムを削除
            Destroy();

            // The row template must be active while it is cloned so the copies start active; it is
            // hidden again once all rows are built.
            _parts_grid_row.gameObject.SetActive(true);

            // リワード行グリッドの構築
            var rewardList = _data.RewardList;
            // Rows are balanced rather than filled greedily. Example: 7 rewards with maxPerLine 5
            // give lineCount 2 and eachLineNum 3, so the first row holds 4 and the second 3.
            var rewardMaxPerLine = _parts_grid_row.maxPerLine; // 最大LINE数
            var allRewardNum = rewardList.Count; // 報酬数
            // An empty reward list gives lineCount 1 and eachLineNum 0, so no items are made, but
            // _itemList[ThisTimeRewardIndex] below then fails.
            var lineCount = ((allRewardNum - 1) / rewardMaxPerLine) + 1; // ライン数を取得
            var eachLineNum = allRewardNum / lineCount; // 1ラインあたりの数
            var rewardIndex = 0;
            for (int i = 0; i < lineCount; ++i)
            {
                // 行を生成
                var grid = NGUITools.AddChild(_grid_column.gameObject, _parts_grid_row.gameObject).GetComponent<UIGrid>();
                _gridRowList.Add(grid);

                // 保持する数を取得
                var holdNum = eachLineNum + ((i < (allRewardNum % lineCount)) ? 1 : 0); 

                for (int j = 0; j < holdNum; ++j)
                {
                    // 報酬データを取得
                    var rewardData = rewardList[rewardIndex];

                    var item = NGUITools.AddChild(grid.gameObject, _mainScript.ItemParts.gameObject).GetComponent<Item>();
                    // Naming items by index keeps NGUI grid ordering by name consistent with
                    // reward order.
                    item.name = rewardIndex.ToString();
                    // Rewards before today's index are shown as already obtained.
                    item.Initialize(rewardData, _mainScript.GetRewardTexture(rewardData.UserGoodsData.Thumbnail), (rewardIndex < _data.ThisTimeRewardIndex));

                    _itemList.Add(item);
                    ++rewardIndex;
                }
            }
            _parts_grid_row.gameObject.SetActive(false);
            // The column grid is repositioned first, then each row, after the template is hidden
            // so it takes no slot.
            _grid_column.Reposition();
            for (int i = 0; i < _gridRowList.Count; ++i)
            {
                _gridRowList[i].Reposition();
            }

            mainScript.CommonParts.SetTitleLabel(_data.Title);

            _tex_background.mainTexture = mainScript.GetBgTexture(_data.BgImageName);

            // Board starts invisible and at 5x scale, and the background at 1.2x, so ExecuteInner
            // can zoom both in.
            _item_list_root.alpha = 0f;
            ResetItemListLocalScale();

            _tex_background.transform.localScale = Vector3.one * 1.2f;

            // 今回報酬の商品を新着扱いにする
            long giftId = _itemList[_data.ThisTimeRewardIndex].Reward.UserGoodsData.Id;
            switch (_itemList[_data.ThisTimeRewardIndex].Reward.UserGoodsData.GoodsType)
            {
                case UserGoods.Type.Emblem:
                    Data.Master.EmblemMgr.SetNew(giftId);
                    break;
                case UserGoods.Type.Degree:
                    Data.Master.DegreeMgr.SetNew((int)giftId);
                    break;
                case UserGoods.Type.Sleeve:
                    Data.Master.SleeveMgr.SetNew(giftId);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// _item_list_rootのローカルスケールを元に戻す
        /// </summary>
        private void ResetItemListLocalScale()
        {
            _item_list_root.transform.localScale = Vector3.one * 5f;
        }

        /// <summary>
        /// フェード開始時の処理
        /// </summary>
        public void OnFadeOpenStart()
        {
            _tex_background.transform.localScale = Vector3.one * 1.2f;
        }

        /// <summary>
        /// Clears generated rows and items only; the template and effects are kept.
        /// DestroyAllEffect handles effects.
        /// </summary>
        public void Destroy()
        {
            for (int i = 0; i < _gridRowList.Count; ++i)
            {
                Destroy(_gridRowList[i].gameObject);
            }
            _gridRowList.Clear();
            _itemList.Clear();
        }

        /// <summary>
        /// 実行
        /// </summary>
        public void Execute()
        {
            _executeCoroutine = StartCoroutine(ExecuteInner());
        }

        /// <summary>
        /// 実行を処理するコルーチン
        /// </summary>
        /// <returns></returns>
        protected IEnumerator ExecuteInner()
        {
            // Scale is reset here too so Execute can replay after the board has already been
            // shown.
            ResetItemListLocalScale();

            // 終わっていないものとして処理を行っていく
            _isEnd = false;

            // 背景が上から降りてくるように表示
            var sound = GameMgr.GetIns().GetSoundMgr();
            sound.PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
            TweenAlpha.Begin(_item_list_root.gameObject, TIME_0, 1.0f);
            iTween.ScaleTo(_item_list_root.gameObject, iTween.Hash(
                "scale", Vector3.one * 1.1f,
                "time", TIME_0,
                "easetype", iTween.EaseType.easeOutQuad));
            iTween.ScaleTo(_tex_background.gameObject, iTween.Hash(
                "scale", Vector3.one * 1.02f,
                "time", TIME_0,
                "easetype", iTween.EaseType.easeOutQuad));
            StartCoroutine(_mainScript.CommonParts.ShowTitleLabel(TIME_0, TIME_1));
            StartCoroutine(ShowPeriod());

            yield return new WaitForSeconds(TIME_0);
            // Scales are snapped to the tween targets in case iTween has not quite reached them
            // when the wait ends.
            _item_list_root.transform.localScale = Vector3.one * 1.1f;
            _tex_background.transform.localScale = Vector3.one * 1.02f;

            iTween.ScaleTo(_item_list_root.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", TIME_1,
                "easetype", iTween.EaseType.easeOutQuad));
            iTween.ScaleTo(_tex_background.gameObject, iTween.Hash(
                "scale", Vector3.one,
                "time", TIME_1,
                "easetype", iTween.EaseType.easeOutQuad));
            yield return new WaitForSeconds(TIME_1);

            // 今回貰ったチップを巨大化している間に、スタンプリストとは別枠でアイテムを生成
            int thisTimeRewardIndex = _data.ThisTimeRewardIndex;
            List<Item> todayGetItemList = new List<Item>();
            List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward> todayGetRewardList = new List<Wizard.Scripts.Network.Data.TaskData.Arena.Reward>();
            // Today's rewards are the ReceiveRewardCount items starting at ThisTimeRewardIndex;
            // the data must keep that range inside _itemList.
            for (int i = 0; i < _data.ReceiveRewardCount; i++)
            {
                Item tmpItem = _itemList[thisTimeRewardIndex + i];
                todayGetItemList.Add(tmpItem);
                todayGetRewardList.Add(tmpItem.Reward);
            }

            // 大型：オブジェクト破壊エフェクト、同時にSE
            // 標準：波紋エフェクトをチップの大きさがサイズ２（大きい）の場合、チップの大きさがサイズ０（標準）の場合
            System.Collections.Generic.List<GameObject> effectList = new List<GameObject>();
            // Only the first effect plays a sound, so several rewards on one day do not stack
            // sound effects.
            bool isFirst = true;
            foreach ( Item item in todayGetItemList ) {
                GameObject effectGameObject = PlayThisTimeRewardEffect( item, isFirst );
                effectList.Add( effectGameObject );
                isFirst = false;
            }

            // エフェクトと大標準差分
            yield return new WaitForSeconds(TIME_2);

            // 大標準共通 本チップを出現させる
            foreach ( Item item in todayGetItemList ) {
                iTween.ScaleFrom( item.gameObject, iTween.Hash(
                    "scale", Vector3.one * 0.1f,
                    "time", 0.4f,
                    "easetype", iTween.EaseType.easeOutBack ) );
            }

            // 大標準共通 ボードを振動させる
            iTween.ShakePosition( _item_list_root.gameObject, iTween.Hash(
                "amount", Vector3.one * 0.06f,
                "time", TIME_0,
                "oncomplete", "OnCompleteShake",
                "oncompletetarget", gameObject ) );

            // 大標準共通 背景を振動させる
            iTween.ShakePosition(
                _tex_background.gameObject,
                iTween.Hash(
                    "amount", Vector3.one * 0.03f,
                    "time", TIME_0 ) );

            // 振動時間１経過まち
            yield return new WaitForSeconds(TIME_3);

            // 報酬ダイアログを表示
            bool isClosedDialog = false;
            // The close callback hides today's effects and marks the items obtained; the loop
            // below waits for it.
            _rewardDialog = _mainScript.CreateRewardDialog(
                _data.Title,
                todayGetRewardList,
                () => {
                    // 閉じたフラグを立てる
                    isClosedDialog = true;
                    _rewardDialog = null;

                    foreach( GameObject o in effectList ) {
                        o.SetActive( false );
                    }
                    foreach(Item i in todayGetItemList) {
                        i.SetObtain( true );
                    }
                } );

            // 閉じるまで待機
            while (!isClosedDialog)
            {
                yield return null;
            }

            // 次回分を取得
            int nextTimeRewardIndex = thisTimeRewardIndex + _data.ReceiveRewardCount;
            // Wraps to the first reward after the last one, e.g. index 6 of 7 items gives next
            // index 0.
            if (nextTimeRewardIndex >= _itemList.Count)
            {
                // 超過した場合、先頭に
                nextTimeRewardIndex = 0;
            }

            // 次回分が先頭かどうか
            bool isNextRewardHead = (nextTimeRewardIndex == 0);

            // 次回分が存在し、次回分が先頭でないか別周が存在する場合
            if (_data.IsExistNextTimeReward && (!isNextRewardHead || _data.IsExistNextLap))
            {
                // 次回分が先頭だった場合
                if (isNextRewardHead)
                {
                    // 表示されているものを消す
                    sound.PlaySe(Se.TYPE.SYS_WINDOW_MOVE);
                    // On a wrap the board fades out, all obtained marks are cleared, then it fades
                    // back in as a fresh lap before NEXT is shown.
                    TweenAlpha.Begin(_item_list_root.gameObject, TIME_0, 0.0f);

                    yield return new WaitForSeconds(TIME_5);

                    // 獲得済みをはずす
                    for (int i = 0; i < _itemList.Count; i++)
                    {
                        _itemList[i].SetObtain(false);
                    }

                    // 表示
                    TweenAlpha.Begin(_item_list_root.gameObject, TIME_0, 1.0f);
                    iTween.ScaleFrom(_item_list_root.gameObject, iTween.Hash(
                        "scale", Vector3.one * 0.5f,
                        "time", TIME_5,
                        "easetype", iTween.EaseType.easeOutExpo));
                }

                // 少し待機
                yield return new WaitForSeconds(TIME_5);

                // 次回分を特別扱いして、NEXTを表示し位置をずらす
                Item nextTimeItem = _itemList[nextTimeRewardIndex];
                nextTimeItem.SetNext(true);
                PlayNextTimeRewardEffect(nextTimeItem);

                // 少し待機
                yield return new WaitForSeconds(TIME_5);

                // 次回報酬の詳細を流す
                yield return StartCoroutine(_mainScript.CommonParts.DisplayNextInfo(nextTimeItem.Reward));
            }

            // 少し待機
            yield return new WaitForSeconds(TIME_7);

            // 実行用のコルーチンをnullに
            _executeCoroutine = null;

            // 終了処理
            End();
        }

        /// <summary>
        /// 終了する
        /// </summary>
        public void End()
        {
            // End may be called from outside mid-animation; it stops the sequence, closes any open
            // reward dialog and hides the next-info panel.
            _isEnd = true;
            if (_executeCoroutine != null)
            {
                StopCoroutine(_executeCoroutine);
                _executeCoroutine = null;
            }

            // 報酬ダイアログが開かれている場合は閉じる
            if (_rewardDialog != null)
            {
                _rewardDialog.Close();
                _rewardDialog = null;
            }

            _mainScript.CommonParts.HideNextInfo();
        }

        /// <summary>
        /// 終了かどうかを返す
        /// </summary>
        /// <returns></returns>
        public bool IsEnd()
        {
            return _isEnd;
        }

        /// <summary>
        /// シェイク終了時に呼ばれるメソッド
        /// </summary>
        void OnCompleteShake()
        {
            // The shake leaves both objects offset, so they are snapped back to the origin when it
            // completes.
            _item_list_root.transform.localPosition = Vector3.zero;
            _tex_background.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// 今回貰ったものエフェクト再生
        /// </summary>
        /// <param name="item">対象</param>
        /// <param name="isPlaySound">SEを再生するか</param>
        private GameObject PlayThisTimeRewardEffect( Item item, bool isPlaySound)
        {

            // エフェクトを持つオブジェクトを取得
            bool isLargeReward = (item.Reward._effectId == LARGE_REWARD_EFFECT_ID);
            // Effect id 2 selects the large icon effect and large sound; any other id uses the
            // normal pair.
            GameObject effectParent = _mainScript.GetEffect(isLargeReward ? LoginBonusUI.EffectType.ICON_2 : LoginBonusUI.EffectType.ICON_1);

            //エフェクト表示
            GameObject effectGameObject = Instantiate(effectParent);
            _allEffect.Add(effectGameObject);
            effectGameObject.transform.parent = effectParent.transform.parent;
            effectGameObject.transform.localScale = effectParent.transform.localScale;
            effectGameObject.transform.localRotation = effectParent.transform.localRotation;
            effectGameObject.transform.position = item.transform.position;

            effectGameObject.SetActive( true );

            // もらったもの演出 SE２種
            if (isPlaySound)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(isLargeReward ? Se.TYPE.LOGIN_BONUS_EFFECT_LARGE : Se.TYPE.LOGIN_BONUS_EFFECT_NORMAL);
            }

            return effectGameObject;
        }

        /// <summary>
        /// 次回貰うものエフェクト再生
        /// </summary>
        /// <param name="item">対象</param>
        private GameObject PlayNextTimeRewardEffect(Item item)
        {
            // The next-reward effect is the shared template itself, moved and shown without being
            // copied, so it is not tracked in _allEffect.
            GameObject effectGameObject = _mainScript.GetEffect(LoginBonusUI.EffectType.ICON_3);

            // 対象の位置に置いて表示
            effectGameObject.transform.position = item.transform.position;
            effectGameObject.SetActive(true);

            // SEを再生
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.LOGIN_BONUS_STAMP_NEXT);

            return effectGameObject;
        }

        /// <summary>
        /// 背景コライダーへコールバックを設定する
        /// </summary>
        public void SetCallbackToBgCollider(System.Action callback)
        {
            // Replaces any earlier click handler on the background.
            UIEventListener.Get(_collider_background.gameObject).onClick = (GameObject g) => callback();
        }

        /// <summary>
        /// 背景コライダーを有効に
        /// </summary>
        public void ActivateBgCollider()
        {
            _collider_background.enabled = true;
        }

        /// <summary>
        /// 背景コライダーを無効に
        /// </summary>
        public void InactivateBgCollider()
        {
            _collider_background.enabled = false;
        }
        #endregion
    }
}
