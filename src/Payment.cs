using System;
using UnityEngine;

#if !UNITY_IOS && !UNITY_WEBGL && !UNITY_ANDROID
/// <summary>
/// Payment.
/// </summary>
public static class Payment
{
    /// <summary>
    /// The initialized.
    /// </summary>
    private static bool initialized = false;

    /// <summary>
    /// 初期化.
    /// </summary>
    public static void initialize(PaymentImpl callback, string productKey)
    {
        PaymentImpl implCallback = PaymentImpl.GetInstance();
        implCallback.paymentUI.StartLoading(false, false);
        if (!initialized)
        {
            initialized = true;
        }
    }

    /// <summary>
    /// 終了処理.
    /// </summary>
    public static void finalize()
    {
        if (initialized)
        {
            initialized = false;
        }
    }

    /// <summary>
    /// Purchases the product.
    /// </summary>
    public static void purchaseProduct(string productId, PaymentBase.RefundWarningType refundWarningType)
    {
        Wizard.RefundWarningDialog.Start(refundWarningType, () =>
        {
            PaymentImpl callback = PaymentImpl.GetInstance();
            callback.paymentUI.StartLoading(true, false);
            return;
        });
    }

    /// <summary>
    /// Gets the product list.
    /// </summary>
    /// <param name="productIds">Product identifiers.</param>
    public static void getProductList(string[] productIds)
    {
        PaymentImpl implCallback = PaymentImpl.GetInstance();
        implCallback.paymentUI.StartLoading(true, true);
    }

    /// <summary>
    /// Consumes the purchase.
    /// </summary>
    /// <param name="productIds">Product identifiers.</param>
    public static void consumePurchase(string[] productIds, String orderId)
    {
        PaymentImpl implCallback = PaymentImpl.GetInstance();
        implCallback.paymentUI.StartLoading(true, false);
    }

    public static void UseDebugLog(bool useDebugLog)
    {

    }
}
#endif
