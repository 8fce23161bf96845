/*
 * A single battle log row that shows a description and a value, optionally with a button that
 * toggles a card-list panel in the log window. SetCardListButton shows the button, shifts the
 * labels and sibling objects to make room, and forwards drags on the button to the log window. It
 * also wires clicks to OnClickLog, which opens or closes the panel for this row. The table laying
 * out rows calls ResetButtonPosition before each layout pass and AdjustButtonPosition after it.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleCardPtr = Wizard.Battle.Card.BattleCardBase;

namespace Wizard.Battle.UI
{
    /// <summary>
    /// バトルログ領域用のアイテム
    /// 説明文とその値を表示する
    /// </summary>
    public class BattleLogInfoItem : MonoBehaviour
    {
        //説明
        [SerializeField]
        private UILabel _description = null;
        //値
        [SerializeField]
        private UILabel _value = null;
        [SerializeField]
        public GameObject _widget = null;
        //カードリスト開くボタン
        [SerializeField]
        public UIButton OpenButton = null;
        //サモン
        [SerializeField]
        public GameObject _summon;
        //通常区切り線
        [SerializeField]
        public GameObject _normalSeparator = null;

        //融合 - 融合素材
        public GameObject FusionAliment = null;
        // 融合素材の種類にだけ使うオフセットです
        private const int FUSION_INGREDIENT_INFO_OFFSET = 21;
        // ボタンがある時にDescriptionに掛けるオフセットです
        private const int DESC_OFFSET_WITH_BUTTON = 14;
        // ボタンがある時にValueに掛けるオフセットです
        private const int VALUE_OFFSET_WITH_BUTTON = 13;
        // ボタンがある時に使うポジションオフセットです
        private const int BUTTON_POSITION_Y_OFFSET = 13;
        // ボタンのデフォルトポジションです
        private const int BUTTON_POSITION_Y_DEFAULT = -6;

        /// <summary>
        /// 説明と表示値をセット
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="value"></param>
        public void SetDescValue(string desc, string value, bool isFusionIngredientsKinds = false)
        {
            _description.text = desc;
            _value.text = value;

            // The description moves 21 right and both value anchors move 21 left, so the value
            // keeps its width but starts 21 earlier. Offsets are added, not set, so a second call
            // shifts again.
            if (isFusionIngredientsKinds)
            {
                Vector3 offset = _description.transform.localPosition;
                offset.x += FUSION_INGREDIENT_INFO_OFFSET;
                _description.transform.localPosition = offset;

                _value.leftAnchor.absolute -= FUSION_INGREDIENT_INFO_OFFSET;
                _value.rightAnchor.absolute -= FUSION_INGREDIENT_INFO_OFFSET;
            }
        }

        /// <summary>
        /// 区切り線
        /// </summary>
        /// <param name="active"></param>
        public void SetActiveSepatator(bool active)
        {
            _normalSeparator.SetActive(active);
        }

        /// <summary>
        /// カードリスト取得ボタンがある場合、設定します。
        /// </summary>
        /// <param name="displayCardList"></param>
        /// <param name="cardListDesc"></param>
        public void SetCardListButton(List<BattleCardPtr> displayCardList, string cardListDesc)
        {
            if (OpenButton != null)//ボタンあり
            {
                OpenButton.gameObject.SetActive(true);
                UIManager.GetInstance().AttachAtlas(OpenButton.gameObject, false);
            }

            //文字列表示位置調整
            SetPositionForButton();

            // アクションの追加
            UIEventListener openButtonEvent = UIEventListener.Get(OpenButton.gameObject);
            if (openButtonEvent != null)
            {
                // Drags that start on the button go to the log window's drag handlers, so the log
                // still scrolls when dragged from the button.
                var logWindow = BattleLogManager.GetInstance()._logWindow;

                //スクロールアクションの登録
                openButtonEvent.onDragStart = logWindow.LogOnDragStart;
                openButtonEvent.onDrag = logWindow.LogOnDrag;
                openButtonEvent.onDragEnd = logWindow.LogOnDragEnd;

                //表示可能なカードリストがあればカードリスト表示ボタンのアクションを登録
                if (displayCardList != null)
                {
                    // The closure captures this list and description, so every click uses the
                    // values given here. With a null list, no click handler is assigned.
                    openButtonEvent.onClick = delegate (GameObject obj)
                    {
                        OnClickLog(displayCardList, cardListDesc);
                    };
                }

            }
        }

        /// <summary>
        /// カードリストボタン　押した時の挙動
        /// </summary>
        /// <param name="displayCardList"></param>
        public void OnClickLog(List<BattleCardPtr> displayCardList, string cardListDesc)
        {
            // DisplayingBattleInfo holds the row whose card list is open. Clicking that same row
            // closes the panel, and clicking any other row opens it for that row.
            var logWindow = BattleLogManager.GetInstance()._logWindow;

            // クリックされた時のカードパネルが表示されているかどうかを判定して以下の処理を行います。
            if (logWindow.DisplayingBattleInfo == this)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_OFF, false);
                logWindow.HideCardListPanel();
            }
            else
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON, false);
                logWindow.ShowCardListPanel(cardListDesc, displayCardList, this);
            }
        }

        public void SetOpenButton(bool isOpen)
        {
            string baseString = "btn_list_fusion_";
            string offString = "off";
            string onString = "on";
            // The normal and pressed sprites are always opposite: when open, the button shows on
            // and presses to off; when closed, it shows off and presses to on.
            OpenButton.normalSprite = baseString + (isOpen ? onString : offString);
            OpenButton.pressedSprite = baseString + (isOpen ? offString : onString);
        }

        /// <summary>
        /// ステータス変化用ボタンに被らないように位置と横幅を調整をします
        /// </summary>
        public void SetPositionForButton()
        {
            // The description shrinks by 14 and moves 7 left, while the separator, summon and
            // fusion objects move 7 right. The value's anchors move 27 and 14, so the value
            // narrows by 13. All changes are relative, so calling this twice doubles them.
            _description.width -= DESC_OFFSET_WITH_BUTTON;
            Vector3 offset = new Vector3(7f, 0f, 0f);
            _description.transform.localPosition -= offset;
            _normalSeparator.transform.localPosition += offset;
            _summon.transform.localPosition += offset;
            FusionAliment.transform.localPosition += offset;
            _value.leftAnchor.absolute += 27;
            _value.rightAnchor.absolute += DESC_OFFSET_WITH_BUTTON;
        }

        /// <summary>
        /// 開いているボタンとセットで管理している重複部分を分けるのに利用します
        /// </summary>
        public void AdjustButtonPosition()
        {
            // Raises the button 13 from where it is. After ResetButtonPosition, and if nothing
            // moves it in between, it ends at y = 7 (-6 + 13).
            if (OpenButton != null)
            {
                OpenButton.transform.localPosition += new Vector3(0f, BUTTON_POSITION_Y_OFFSET, 0f);
            }
        }

        /// <summary>
        /// 開いているボタンとセットで管理している重複部分を分けるのに利用します解除
        /// </summary>
        public void ResetButtonPosition()
        {
            if (OpenButton != null)
            {
                var pos = OpenButton.transform.localPosition;
                // Only y returns to -6; x and z are kept.
                pos.y = BUTTON_POSITION_Y_DEFAULT;
                OpenButton.transform.localPosition = pos;
            }
        }
    }
}
