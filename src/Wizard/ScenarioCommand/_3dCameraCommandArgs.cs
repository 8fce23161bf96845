/*
 * Parses 3D camera arguments by key, where the key is the setter's position in the array: 0
 * switch, 1 to 3 position x, y, z, 4 to 6 rotation x, y, z, 7 field of view, 8 near clip, 9 far
 * clip, 10 delay time, 11 cancel-delay flag.
 */
using System.Collections.Generic;
using System;

namespace Wizard.ScenarioCommand
{
    public class _3dCameraCommandArgs : CommandArgsBase
    {
        /// <summary>
        /// Every camera property is nullable. A key missing from the row leaves its property null,
        /// which the command treats as leaving that value unchanged.
        /// </summary>
        public ScenarioFormat.SWITCH? Switch { get; private set; }
        public float? PosX { get; private set; }
        public float? PosY { get; private set; }
        public float? PosZ { get; private set; }
        public float? RotateX { get; private set; }
        public float? RotateY { get; private set; }
        public float? RotateZ { get; private set; }
        public float? FieldOfView { get; private set; }
        public float? NearClip { get; private set; }
        public float? FarClip { get; private set; }

        public _3dCameraCommandArgs(Dictionary<int, string> argDatas)
        {
            // The switch is read as an integer and cast to the SWITCH enum, so its numbers must
            // match the enum's values.
            Action<string>[] setFuncs = {
                (value) => { Switch                 = (ScenarioFormat.SWITCH)int.Parse(value); },
                (value) => { PosX                   = float.Parse(value); },
                (value) => { PosY                   = float.Parse(value); },
                (value) => { PosZ                   = float.Parse(value); },
                (value) => { RotateX                = float.Parse(value); },
                (value) => { RotateY                = float.Parse(value); },
                (value) => { RotateZ                = float.Parse(value); },
                (value) => { FieldOfView            = float.Parse(value); },
                (value) => { NearClip               = float.Parse(value); },
                (value) => { FarClip                = float.Parse(value); },
                (value) => { SetDelayTime(value); },
                (value) => { SetIsCancelDelayExec(value); }
            };

            SetArgs(setFuncs, argDatas);
        }
    }
}
