/*
 * Runs alpha fades on GameObjects through a UITweenAlpha component that is added when missing.
 * Each public fade entry first ends any running tween with FadeFinish. It then sets up a 0.3
 * second linear fade with no delay, plays it forward, and wires the caller's callback to the
 * tween's finish. Fade-outs also suspend the button colour transition while they run, and one
 * variant deactivates the object when done.
 */
using Cute;
using UnityEngine;

public class FadeUtility
{
    private const float FADE_FROM_ALPHA = 1.0f;
    private const float FADE_TO_ALPHA = 0.0f;
    private const float FADE_DURATION = 0.3f;
    private const float FADE_DELAY = 0.0f;

    public static void FadeInGameObject(GameObject obj, System.Action onFinish = null)
    {
        FadeFinish(obj);
        FadeInObject(obj.AddMissingComponent<UITweenAlpha>(), () => { onFinish.Call(); });
    }

    public static void FadeOutGameObject(GameObject obj, System.Action onFinish = null)
    {
        FadeFinish(obj);
        FadeOut(obj, () => { onFinish.Call(); });
    }

    public static void FadeOutObjectAndNonActive(GameObject obj)
    {
        FadeFinish(obj);
        FadeOut(obj, () => { obj.SetActive(false); });
    }

    private static void FadeOut(GameObject obj, System.Action onFinish)
    {
        // The UIButtonColor duration is zeroed during the fade and put back in the finish
        // callback; a TweenColor on the object is disabled and not re-enabled here.
        var button = obj.GetComponent<UIButtonColor>();
        float originalDuration = 0.0f;
        if (button != null)
        {
            originalDuration = button.duration;
            button.duration = 0.0f;
        }
        var buttonColor = obj.GetComponent<TweenColor>();
        if (buttonColor != null)
        {
            buttonColor.enabled = false;
        }
        FadeOutObject(obj.AddMissingComponent<UITweenAlpha>(), () =>
        {
            if (button != null)
                button.duration = originalDuration;
            onFinish.Invoke();
        });
    }

    public static void ShowSoon(GameObject obj)
    {
        // Stops any running fade before forcing full opacity and activating the object.
        FadeFinish(obj);
        var sprite = obj.GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.alpha = 1.0f;
        }
        obj.gameObject.SetActive(true);
    }

    public static void RemoveFadeObject(GameObject obj)
    {
        var alpha = obj.GetComponent<UITweenAlpha>();
        if (alpha != null)
        {
            Object.Destroy(alpha);
        }
    }

    /// <summary>
    /// Does nothing when the object has no UITweenAlpha yet, as before its first fade.
    /// </summary>
    public static void FadeFinish(GameObject obj)
    {
        var alpha = obj.GetComponent<UITweenAlpha>();
        if (alpha == null)
        {
            return;
        }
        alpha.End();
    }

    public static void FadeOutObject(UITweenAlpha tweenAlpha, System.Action onFinish = null)
    {
        if (tweenAlpha == null)
        {
            return;
        }
        // Only a tween without a curve gets the shared linear 0-to-1 curve; the wrap modes are
        // then set on that shared instance, so every tween using it sees them.
        if (tweenAlpha._curve == null)
        {
            tweenAlpha._curve = FADE_ALPHA_ANIM_CURVE;
            tweenAlpha._curve.postWrapMode = WrapMode.Clamp;
            tweenAlpha._curve.preWrapMode = WrapMode.Clamp;
        }
        // Fade-out animates alpha from 1 to 0 over 0.3 seconds; FadeInObject uses the same values
        // reversed.
        tweenAlpha._from = FADE_FROM_ALPHA;
        tweenAlpha._to = FADE_TO_ALPHA;
        tweenAlpha._endTime = FADE_DURATION;
        tweenAlpha._delayTime = FADE_DELAY;
        tweenAlpha._finishCallBack = (ta) => { onFinish.Call(); };
        tweenAlpha.PlayForward(true);
    }

    public static void FadeInObject(UITweenAlpha tweenAlpha, System.Action onFinish = null)
    {
        if (tweenAlpha == null)
        {
            return;
        }
        if (tweenAlpha._curve == null)
        {
            tweenAlpha._curve = FADE_ALPHA_ANIM_CURVE;
            tweenAlpha._curve.postWrapMode = WrapMode.Clamp;
            tweenAlpha._curve.preWrapMode = WrapMode.Clamp;
        }
        tweenAlpha._from = FADE_TO_ALPHA;
        tweenAlpha._to = FADE_FROM_ALPHA;
        tweenAlpha._endTime = FADE_DURATION;
        tweenAlpha._delayTime = FADE_DELAY;
        tweenAlpha._finishCallBack = (ta) => { onFinish.Call(); };
        tweenAlpha.PlayForward(true);
    }

    private static readonly AnimationCurve FADE_ALPHA_ANIM_CURVE = AnimationCurve.Linear(0, 0, 1, 1);
}
