/*
 * Fills a small card-style panel for a token that a chant card will summon. It shows the cost,
 * attack and life for units, and a card texture taken from BattleLogTextureCache or fetched into
 * it. SetUnit and SetAmulet run the same sequence: labels, panel sorting order, texture request,
 * then storing the chant card and hooking its draw-start event. SetInfoUIObjectActive reads that
 * stored card, so one of the two setup methods must run before it.
 */
using Cute;
using System;
using UnityEngine;

namespace Wizard.Battle.UI
{
    // 司教のトークン召喚用のテクスチャ情報
    public class BishopSummonTokenInfomationUI : MonoBehaviour
    {
        [SerializeField] private UILabel _costLabel;
        [SerializeField] private UILabel _attackLabel;
        [SerializeField] private UILabel _lifeLabel;
        [SerializeField] private UIPanel _panel;
        [SerializeField] private UITexture _texture;
        [SerializeField] private GameObject _attackLabelRoot;
        [SerializeField] private GameObject _lifeLabelRoot;
        private BattleCardBase _chantCardToSummonToken;

        /// <summary>
        /// Cleared before each texture request and set to true inside the completion callback, so
        /// it stays false until the texture is in place.
        /// </summary>
        public bool IsLoading { get; set; }

        // キャラクターの場合のセットアップ
        public void SetUnit(int cost, int attack, int life, int order, int id, BattleCardBase chantCardToSummonToken, Action onLoaded = null)
        {
            SetCost(cost);
            SetAttack(attack);
            SetLife(life);
            SetSortingOrder(order);

            IsLoading = false;
            this.SetTexture(id, true, () =>
                {
                    this.IsLoading = true;
                    onLoaded.Call();
                });

            // カードを保存しておく
            _chantCardToSummonToken = chantCardToSummonToken;
            SetOnDrawEvent();
        }

        // アミュレットの場合のセットアップ
        public void SetAmulet(int cost, int order, int id, BattleCardBase chantCardToSummonToken, Action onLoaded = null)
        {
            SetCost(cost);
            // アミュレットはAttack,Lifeのラベルを非表示
            _attackLabelRoot.SetActive(false);
            _lifeLabelRoot.SetActive(false);
            SetSortingOrder(order);

            IsLoading = false;
            // Passes false so the cache requests the amulet form of the texture; SetUnit passes
            // true.
            this.SetTexture(id, false, () =>
                {
                    this.IsLoading = true;
                    onLoaded.Call();
                });

            // カードを保存しておく
            _chantCardToSummonToken = chantCardToSummonToken;
            SetOnDrawEvent();
        }

        private void SetCost(int cost)
        {
            _costLabel.text = cost.ToString();
        }

        private void SetAttack(int attack)
        {
            _attackLabel.text = attack.ToString();
        }

        private void SetLife(int life)
        {
            _lifeLabel.text = life.ToString();
        }

        private void SetSortingOrder(int order)
        {
            // 他カードと重ならないように設定
            _panel.sortingOrder = order;
        }

        private void SetTexture(int id, bool isUnit, Action onLoaded)
        {
            // 既にキャッシュがあれば参照するだけ
            _texture.mainTexture = BattleLogTextureCache.GetBishopInformationUICachedTextureCard(id);

            // On a cache miss the UITexture itself is handed to the cache, which fills it and then
            // runs onLoaded. On a hit the callback runs at once, so callers see one completion
            // path either way.
            if (_texture.mainTexture == null)
            {
                // キャッシュされていないので取得
                BattleLogTextureCache.CacheBishopInformationUITexture(id, isUnit, _texture, onLoaded);
            }
            else
            {
                onLoaded.Call();
            }
        }

        private void SetOnDrawEvent()
        {
            // ドローが始まったら非表示
            _chantCardToSummonToken.OnStartDraw += () =>
            {
                this.gameObject.SetActive(false);
            };
        }

        // カードの状態によりUIのアクティブ状態を変更
        public void SetInfoUIObjectActive(bool isActive)
        {
            // Shown only when asked to and the stored card is not drawing, so a panel hidden by
            // the draw event stays hidden even if isActive is true.
            this.gameObject.SetActive(isActive && !_chantCardToSummonToken.IsOnDraw);
        }
    }
}
