/*
 * Wraps one scenario animation as a player command. The constructor parses the arguments, creates
 * the animation instance at once and passes its delay settings and resource handles to the base
 * command, so resources can be prepared before Execute runs. Execute plays the animation only when
 * not skipping.
 */
namespace Wizard.Scenario2.Player
{
    public class AnimationCommand : CommandBase
    {
        private readonly AnimationCommandArgs _args;
        private readonly AnimationBase _animation;

        public AnimationCommand(CommandCtorParameter parameter) : base(parameter)
        {
            _args = new AnimationCommandArgs(parameter.CommandArgDict);

            var animationManager = Player.ViewManager.AnimationManager;

            _animation = animationManager.Create(_args.PrefabName);

            // 実行遅延時間
            ExecutionDelayTime = _args.ExecutionDelayTime;
            IsCancelDelayExecution = _args.IsCancelDelayExecution;

            //リソースハンドル
            ResourceHandles.AddRange(_animation.ResourceHandles);
        }

        public override void Execute(bool isSkip)
        {
            if (!isSkip)
            {
                Player.ViewManager.AnimationManager.Play(_animation);
            }
        }
    }
}
