namespace Wizard
{
    public partial class TweenAnimationGroup
    {
        /// <summary>Plays every tween with nothing to call at the end.</summary>
        public void Play()
        {
            Play(null);
        }
    }
}
