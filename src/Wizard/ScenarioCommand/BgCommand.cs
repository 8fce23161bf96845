/*
 * Changes the scenario background and the camera's background colour from one scenario command.
 * The parsed arguments drive two independent steps, each skipped when its arguments are absent, so
 * one command can change only the image, only the colour, or both.
 */
using ScenarioFormat = Wizard.ScenarioFormat;

namespace Wizard.ScenarioCommand
{
    public class BgCommand : CommandBase
    {
        public BgCommandArgs Args { get; }

        public BgCommand(CommandCtorParam param) : base(param, typeof(BgCommandArgs))
        {
            Args = (BgCommandArgs)BaseArgs;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            // The background changes before the colour, but the two steps share no state, so their
            // order has no effect on the result.
            SetBg(Args.ID);
            SetCameraBgColor(Args.R, Args.G, Args.B);
        }

        private void SetBg(string id)
        {
            if (id == null)
            {
                return;
            }

            ScenarioView.Background.Change(id);
        }

        /// <summary>
        /// Only the channels that were supplied are overwritten, and alpha is never touched. For
        /// example, with R = 1 and G and B null, the current colour (0.2, 0.3, 0.4) becomes (1,
        /// 0.3, 0.4).
        /// </summary>
        private void SetCameraBgColor(float? r, float? g, float? b)
        {
            if (r == null && g == null && b == null)
            {
                return;
            }

            var color = ScenarioView.GetCamraBgColor();
            if (r != null)
            {
                color.r = r.Value;
            }
            if (g != null)
            {
                color.g = g.Value;
            }
            if (b != null)
            {
                color.b = b.Value;
            }

            ScenarioView.SetCameraBgColor(color);
        }
    }

    public class BgCommandArgs : CommandArgsBase
    {
        public string ID { get; private set; }
        public float? R { get; private set; }
        public float? G { get; private set; }
        public float? B { get; private set; }

        public BgCommandArgs(System.Collections.Generic.Dictionary<int, string> argDatas)
        {
            // The setters are listed in argument order (ID, R, G, B, delay time, cancel flag) and
            // handed to SetArgs together with argDatas. A colour value that is not a number makes
            // float.Parse throw a FormatException.
            var setters = new System.Action<string>[]
            {
                value => ID = value,
                value => R = float.Parse(value),
                value => G = float.Parse(value),
                value => B = float.Parse(value),

                value => SetDelayTime(value),
                value => SetIsCancelDelayExec(value),
            };

            SetArgs(setters, argDatas);
        }
    }
}
