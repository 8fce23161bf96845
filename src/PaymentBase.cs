/*
 * Purchase entry point for components: purchaceStart does nothing unless overridden, and agreeing
 * to an alert records IsAlertAgree before starting the purchase.
 */
using UnityEngine;

public class PaymentBase : MonoBehaviour
{
    /// <summary>
    /// 課金処理の規約警告の種類一覧.
    /// </summary>
    public enum RefundWarningType
    {
        NONE,
        WARNING,
        PENALTY,
    }

    protected bool IsAlertAgree = false;

    protected void CallPaymentStartFromAlert(string ProductId)
    {
        // Set first so purchaceStart already sees the agreement.
        IsAlertAgree = true;
        purchaceStart(ProductId, true);
    }

    public virtual void purchaceStart(string ProductId, bool isFromAlert = false) { }
}
