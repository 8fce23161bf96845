/*
 * Fills the premium-conversion confirmation dialog's labels for one card: the card-name message,
 * the orb count before and after, and a single warning line. SetWarningText checks its cases in a
 * fixed priority order, and the first match sets the text and returns. The order is prerelease,
 * then resurgent, then Unlimited restrictions, then Crossover limits.
 */
using UnityEngine;

namespace Wizard
{
    /// <summary>
    /// プレミアム化確認ダイアログで利用するオブジェクト
    /// </summary>
    public class PremiumCardConversionDialogParts : MonoBehaviour
    {
        [SerializeField]
        private UILabel _text2;

        [SerializeField]
        private UILabel _textWarning;

        [SerializeField]
        private UILabel _beforeOrbNum;

        [SerializeField]
        private UILabel _afterOrbNum;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(CardParameter cardData)
        {
            var systemText = Data.SystemText;

            _text2.text = systemText.Get("Card_0162_3", cardData.CardName);

            _beforeOrbNum.text = PlayerStaticData.UserOrbNum.ToString();
            // The after value is the current orb count minus one, formatted through text
            // Card_0162_6; for example, 5 orbs shows 4.
            _afterOrbNum.text = systemText.Get("Card_0162_6", (PlayerStaticData.UserOrbNum - 1).ToString());

            SetWarningText(cardData);
        }

        /// <summary>
        /// 注意文の表示切り替え
        /// </summary>
        private void SetWarningText(CardParameter cardData)
        {
            // プレリリースカードは情報表示なし
            if (cardData.IsPreReleaseCard)
            {
                _textWarning.gameObject.SetActive(false);
                return;
            }

            var systemText = Data.SystemText;

            // レスルジェント（フィールド条件と対応）が追加されたイレギュラーな表記順

            // レスルジェントカードはレスルジェント専用の文を表示
            if (cardData.IsResurgentCard)
            {
                // Resurgent cards get this message even if they also have Unlimited or Crossover
                // limits, because this check comes first.
                _textWarning.gameObject.SetActive(true);
                _textWarning.text = systemText.Get("Card_0300");
                return;
            }

            // アンリミテッドで使用できないカード
            if (!cardData.IsAvailableFormat(Format.Unlimited))
            {
                _textWarning.gameObject.SetActive(true);
                _textWarning.text = systemText.Get("Card_0204");
                return;
            }

            // アンリミテッドでデッキに1枚しか入れられないエクストラカード
            if (cardData.SameKindNumMaxInUnlimited == 1)
            {
                // Only exact Unlimited limits of 1 and 2 get a message here; any other limit falls
                // through to the Crossover checks.
                _textWarning.gameObject.SetActive(true);
                _textWarning.text = systemText.Get("Card_0205");
                return;
            }

            // アンリミテッドでデッキに2枚しか入れられないエクストラカード
            if (cardData.SameKindNumMaxInUnlimited == 2)
            {
                _textWarning.gameObject.SetActive(true);
                _textWarning.text = systemText.Get("Card_0206");
                return;
            }

            // クロスオーバーで3枚以下のカードは届けで警告を表示しないといけない

            // クロスオーバーのサブカードで入れられない or メインカードとサブカードで入れられる枚数が3枚以下
            if (Data.Crossover.IsWithinPracticePeriod)
            {
                // The smaller of the main-class and sub-class limits decides the result; for
                // example, main 3 and sub 0 gives 0 and shows Card_0277.
                int canInsertNum = Mathf.Min(cardData.SameKindNumMaxInCrossoverMainClass, cardData.SameKindNumMaxInCrossoverSubClass);

                if (canInsertNum == 0)
                {
                    _textWarning.gameObject.SetActive(true);
                    _textWarning.text = systemText.Get("Card_0277");
                    return;
                }

                // Below the Crossover default limit, the allowed count is shown. A card allowed
                // the full count during the period shows no warning.
                if (canInsertNum < FormatBehaviorManager.GetDefaultBehaviour(Format.Crossover).DeckSameKindCardNumMax)
                {
                    // For example, with a default limit of 3 and a canInsertNum of 2, Card_0278 is
                    // shown with "2".
                    _textWarning.gameObject.SetActive(true);
                    _textWarning.text = systemText.Get("Card_0278", canInsertNum.ToString());
                    return;
                }

                _textWarning.gameObject.SetActive(false);
            }
            else
            {
                // Outside the Crossover practice period, a card that matched no earlier case shows
                // no warning.
                _textWarning.gameObject.SetActive(false);
            }
        }
    }
}
