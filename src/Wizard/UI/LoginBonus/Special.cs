/*
 * @file	UIにてアイテムの獲得式別の様式を決める
 * @data	2014/12/24(水)
 * @memo	ボーナスUIオブジェクトに対してコードで管理
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wizard.Scripts.Network.Data.TaskData.Arena;

namespace Wizard.UI.LoginBonus
{
    /// <summary>
    /// Special bonus variant: it adds a background stretched over all items when every item is
    /// obtained, a period label built from the start and end dates, and a one-row or two-row panel
    /// chosen by the grid row count.
    /// </summary>
    public class Special : Base
    {
        [SerializeField]
        private UILabel _label_period;

        [SerializeField]
        private UISprite _sprite_period;

        [SerializeField]
        private UISprite _1RowPanelSprite;

        [SerializeField]
        private UISprite _2RowPanelSprite;

        [SerializeField]
        private UISprite _backGroundForAllItemGet;

        /// <summary>
        /// BuildCommon runs before _itemList and _gridRowList are read below.
        /// </summary>
        public override void Build(LoginBonusUI mainScript, IBaseData data)
        {
            BuildCommon(mainScript, data);

            //全アイテム獲得時のみバックグラウンドを変更する
            if (data.IsAllGet && _backGroundForAllItemGet != null)
            {
                // The background is anchored left and top to the first item's texture and right
                // and bottom to the last one's, so it spans every item. It needs at least one item
                // in _itemList.
                Item firstItem = _itemList[0];
                Item endItem = _itemList[_itemList.Count - 1];

                _backGroundForAllItemGet.leftAnchor.target = firstItem.Texture.transform;
                _backGroundForAllItemGet.topAnchor.target = firstItem.Texture.transform;
                _backGroundForAllItemGet.bottomAnchor.target = endItem.Texture.transform;
                _backGroundForAllItemGet.rightAnchor.target = endItem.Texture.transform;

                _backGroundForAllItemGet.UpdateAnchors();
            }

            // The start and end dates are converted to local time and put into the localized
            // period text. Alpha 0 keeps the sprite hidden until ShowPeriod.
            _label_period.text = Data.SystemText.Get("LoginBonus_0003", ConvertTime.ToLocal(data.StartDate, data.EndDate, ConvertTime.FORMAT.TIME_DATE_LONG));
            _sprite_period.alpha = 0f;

            // Exactly one row selects the one-row panel. Any other count, zero included, selects
            // the two-row panel.
            bool isUse1Panel = _gridRowList.Count == 1;
            _1RowPanelSprite.gameObject.SetActive(isUse1Panel);
            _2RowPanelSprite.gameObject.SetActive(!isUse1Panel);
        }

        /// <summary>
        /// ログインボーナス用期間の表示
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator ShowPeriod()
        {
            // Same drop-in motion as Common.ShowTitleLabel, timed by TIME_0 and TIME_1: the sprite
            // starts 100 up, eases to 10 up while fading in, then settles. The coroutine ends
            // without waiting for the settle.
            Vector3 pos = _sprite_period.transform.localPosition;

            _sprite_period.transform.localPosition = (pos + Vector3.up * 100f);

            TweenAlpha.Begin(_sprite_period.gameObject, TIME_0, 1f);
            iTween.MoveTo(_sprite_period.gameObject, iTween.Hash(
                "y", pos.y + 10f,
                "time", TIME_0,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));

            yield return new WaitForSeconds(TIME_0);

            _sprite_period.transform.localPosition = (pos + Vector3.up * 10f);
            iTween.MoveTo(_sprite_period.gameObject, iTween.Hash(
                "y", pos.y,
                "time", TIME_1,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            ));
        }
    }
}
