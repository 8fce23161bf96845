/*
 * Extension that restarts a TweenAlpha so it fades up or down as requested.
 */
using UnityEngine;

public static class TweenAlphaExtension
{
    /// <summary>
    /// アルファを変えて往復する
    /// </summary>
    /// <param name="tweenAlpha"></param>
    /// <param name="isIncreaseAlpha">true：アルファ値を大きくする方向に変化させる false：アルファ値を小さくする方向に変化させる</param>
    public static void PlayPingPong(this TweenAlpha tweenAlpha, bool isIncreaseAlpha)
    {
        float newFrom = tweenAlpha.from;
        float newTo = tweenAlpha.to;

        // from and to are swapped only when their order opposes the request.
        if ((isIncreaseAlpha && newFrom > newTo) ||
            (!isIncreaseAlpha && newFrom < newTo))
        {
            var work = newFrom;
            newFrom = newTo;
            newTo = work;
        }

        // For a reverse-playing tween, from and to are stored swapped, so playing backward still
        // goes from newFrom to newTo.
        var isForward = (tweenAlpha.direction == AnimationOrTween.Direction.Forward);
        tweenAlpha.from = isForward ? newFrom : newTo;
        tweenAlpha.to = isForward ? newTo : newFrom;

        // NGUIで実行
        tweenAlpha.ResetToBeginning();
        tweenAlpha.Play(isForward);
    }
}
