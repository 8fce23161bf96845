/*
 * Card view for a class character, adding frame in and out starts, current motion clip queries and
 * Spine object cleanup.
 */
namespace Wizard.Battle.View
{
    public interface IClassBattleCardView : IBattleCardView
    {
        Player.ClassCharacter.IClassCharacter ClassCharacter { get; }

        void StartOutFrame();

        void StartIntoFrame();

        float GetCurrentClipTime();

        bool GetCurrentClipIsName(ClassCharaPrm.MotionType motionType);

        void ClearSpineObject();
    }
}
