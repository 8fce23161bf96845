/*
 * Groups what one flow chart background needs: a texture id, a base and an additional effect id,
 * the switch described by BackgroundChangeData, and the animation used for a first-clear change.
 * All values are fixed at construction through get-only properties.
 */
namespace Wizard.Story.ChapterSelection.FlowChart
{
    public class BackgroundData
    {
        public string BackgroundTextureId { get; }
        public string BackgroundEffectId { get; }
        public string AdditionalEffectId { get; }
        public BackgroundChangeData ChangeData { get; }
        public IBackgroundChangeAnimation FirstClearChangeAnimation { get; }

        public BackgroundData(
            string backgroundTextureId,
            string backgroundEffectId,
            string additionalEffectId,
            BackgroundChangeData changeData,
            IBackgroundChangeAnimation firstClearChangeAnimation)
        {
            BackgroundTextureId = backgroundTextureId;
            BackgroundEffectId = backgroundEffectId;
            AdditionalEffectId = additionalEffectId;
            ChangeData = changeData;
            FirstClearChangeAnimation = firstClearChangeAnimation;
        }
    }
}
