/*
 * Shows the crystal shop banner's time-limit label and new icon. Initialize starts PaymentPC,
 * subscribes to its product-list events and waits a frame at a time until one fires, then
 * unsubscribes. On success it finds, among products still below their purchase limit, the shortest
 * positive remaining time within two days and shows its text, or hides the label when none
 * qualifies. The caller must run Initialize as a coroutine.
 */
using Cute;
using System.Collections;
using UnityEngine;
using Wizard;

public class MyPageShopCrystalApeal : MonoBehaviour
{
    /// <summary>
    /// 残り時間を表示する境界（秒）
    /// </summary>
    private const int TIME_LIMIT_BORDER_SECOND = 172800;

    [SerializeField]
    private UILabel _timeLimit;

    [SerializeField]
    private GameObject _newIcon;

    /// <summary>
    /// 状態
    /// </summary>
    private State _state;

    /// <summary>
    /// INIT lasts until one of the product-list callbacks sets SUCCESS or ERROR.
    /// </summary>
    private enum State
    {
        INIT,
        SUCCESS,
        ERROR,
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="serverTime">サーバー時間.</param>
    /// <returns>The initialize.</returns>
    public IEnumerator Initialize(double serverTime)
    {
        // 状態初期化
        _state = State.INIT;

        // コールバック登録
        PaymentPC paymentImpl = PaymentPC.GetInstance();
        paymentImpl.initialize();
        paymentImpl.ProductListSucceeded += OnSuccessGetProductList;
        paymentImpl.ProductListFailed += OnFailedGetProductList;

        // 結果待ち
        while (_state == State.INIT)
        {
            // Checks once per frame until a callback changes the state.
            yield return null;
        }
        // Handlers are removed on both outcomes, so later list events no longer touch _state.
        ClearPaymentHandler();
        // エラー時は処理なし
        if (_state == State.ERROR)
        {
            yield break;
        }

        // 定期更新の最短残り時間を取得
        RemainTime shortestPeriodicProduct = null;
        foreach (string productId in paymentImpl.ProductIdList)
        {
            // 現在の購入数が購入上限数よりも大きいか同じならスキップ
            if (paymentImpl.ProductCurrentPurchaseCount.ContainsKey(productId))
            {
                int currentPurchaseCount = paymentImpl.ProductCurrentPurchaseCount[productId];
                int purchaseLimitCount = paymentImpl.ProductPurchaseLimitCount[productId];
                if (currentPurchaseCount >= purchaseLimitCount)
                {
                    // Products with no current count are never skipped here.
                    continue;
                }
            }

            string periodicEndTime = paymentImpl.ProductEndTime[productId];

            // Only remaining times in (0, 172800] count: 3600 and 90000 keep 3600, while 200000 or
            // 0 are ignored.
            RemainTime remainTime = new RemainTime(periodicEndTime, serverTime);

            // 残り時間が2日以内なら表示
            if (remainTime.Second <= TIME_LIMIT_BORDER_SECOND && remainTime.Second > 0)
            {
                // 初期化されていない場合は次の更新を代入
                if (shortestPeriodicProduct == null)
                {
                    shortestPeriodicProduct = remainTime;
                    continue;
                }

                // 前回取得したものより秒数が短ければ置き換え
                if (remainTime.Second < shortestPeriodicProduct.Second)
                {
                    // Only a strictly shorter time replaces the current one, so ties keep the
                    // earlier product.
                    shortestPeriodicProduct = remainTime;
                    continue;
                }
            }
        }

        // 残り時間表示
        if (shortestPeriodicProduct != null)
        {
            _timeLimit.gameObject.SetActive(true);
            _timeLimit.text = shortestPeriodicProduct.GetShowText();
        }
        else
        {
            _timeLimit.gameObject.SetActive(false);
        }

        // The new icon follows the flag in the loaded crystal data, independently of the time
        // limit.
        _newIcon.SetActive(Data.Load.data._userCrystalCount.NeedNewIcon);
    }

    /// <summary>
    /// 商品リスト取得成功.
    /// </summary>
    private void OnSuccessGetProductList()
    {
        _state = State.SUCCESS;
    }

    /// <summary>
    /// 商品リスト取得失敗.
    /// </summary>
    private void OnFailedGetProductList()
    {
        _state = State.ERROR;
    }

    /// <summary>
    /// 商品リスト取得設定削除
    /// </summary>
    private void ClearPaymentHandler()
    {
        PaymentPC paymentImpl = PaymentPC.GetInstance();
        paymentImpl.ProductListSucceeded -= OnSuccessGetProductList;
        paymentImpl.ProductListFailed -= OnFailedGetProductList;
    }
}
