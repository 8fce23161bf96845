/*
 * Coroutine that switches the flow chart background for a story, using the effect ChangeEffectId
 * names.
 */
using System.Collections;

namespace Wizard.Story.ChapterSelection.FlowChart
{
    public interface IBackgroundChangeAnimation
    {
        // 背景切替演出に使用するエフェクトID
        public string ChangeEffectId { get; }

        // 背景切替演出の再生
        public IEnumerator PlayAnimationCoroutine(BackgroundView backgroundView, int storyId);
    }
}
