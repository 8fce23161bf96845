/*
 * Updates the scenario's 3D camera from optional arguments. A switch turns it and the character
 * camera on or off and moves the character, effect and filter layers to match. The remaining
 * arguments set position, rotation, field of view and clip planes. Each argument left null keeps
 * the camera's current value, so one row can change a single property.
 */
using UnityEngine;

namespace Wizard.ScenarioCommand
{
    public class _3dCameraCommand : CommandBase
    {
        public _3dCameraCommandArgs Args { get; }

        public _3dCameraCommand(CommandCtorParam param) : base(param, typeof(_3dCameraCommandArgs))
        {
            Args = (_3dCameraCommandArgs)BaseArgs;
        }

        protected override void DerivedExecute(CommandExecutionMode mode)
        {
            var camera = ScenarioView.Get3dCamera();

            SetActive(camera, Args.Switch);
            SetPos(camera, Args.PosX, Args.PosY, Args.PosZ);
            SetRotate(camera, Args.RotateX, Args.RotateY, Args.RotateZ);

            SetFieldOfView(camera, Args.FieldOfView);
            SetNearClip(camera, Args.NearClip);
            SetFarClip(camera, Args.FarClip);
        }

        private void SetActive(Camera camera, ScenarioFormat.SWITCH? cameraSwitch)
        {
            // Without a switch argument, the cameras and layers stay as they are.
            if (!cameraSwitch.HasValue)
            {
                return;
            }

            var backUiCamera = ScenarioView.GetBackUiCamera();
            var charaCamera = ScenarioView.GetCharaCamera();

            var isOn = (cameraSwitch.Value == ScenarioFormat.SWITCH.ON);
            camera.gameObject.SetActive(isOn);
            charaCamera.gameObject.SetActive(isOn);

            // The character, effect and filter layers take the character camera's layer when on
            // and the back UI camera's layer when off.
            var layer = isOn ? charaCamera.gameObject.layer : backUiCamera.gameObject.layer;
            ScenarioView.SetCharaLayer(layer);
            ScenarioView.SetCharaEffectLayer(layer);
            ScenarioView.SetFilterLayer(layer);
        }

        private void SetPos(Camera camera, float? x, float? y, float? z)
        {
            // If no axis is given, the transform is not written at all.
            if (!x.HasValue && !y.HasValue && !z.HasValue)
            {
                return;
            }

            // Starts from the current local position, so unset axes keep their value. For example,
            // (1, 2, 3) with only y = 5 becomes (1, 5, 3).
            var pos = camera.transform.localPosition;

            if (x.HasValue)
            {
                pos.x = x.Value;
            }

            if (y.HasValue)
            {
                pos.y = y.Value;
            }

            if (z.HasValue)
            {
                pos.z = z.Value;
            }

            camera.transform.localPosition = pos;
        }

        private void SetRotate(Camera camera, float? x, float? y, float? z)
        {
            if (!x.HasValue && !y.HasValue && !z.HasValue)
            {
                return;
            }

            // Unity returns these angles in the 0 to 360 range. Unset axes keep their current
            // rotation in that form before Quaternion.Euler rebuilds it.
            var rotateEuler = camera.transform.localRotation.eulerAngles;

            if (x.HasValue)
            {
                rotateEuler.x = x.Value;
            }

            if (y.HasValue)
            {
                rotateEuler.y = y.Value;
            }

            if (z.HasValue)
            {
                rotateEuler.z = z.Value;
            }

            camera.transform.localRotation = Quaternion.Euler(rotateEuler);
        }

        private void SetFieldOfView(Camera camera, float? fieldOfView)
        {
            // Field of view and both clip planes are set only when their argument is present.
            if (!fieldOfView.HasValue)
            {
                return;
            }

            camera.fieldOfView = fieldOfView.Value;
        }

        private void SetNearClip(Camera camera, float? nearClip)
        {
            if (!nearClip.HasValue)
            {
                return;
            }

            camera.nearClipPlane = nearClip.Value;
        }

        private void SetFarClip(Camera camera, float? farClip)
        {
            if (!farClip.HasValue)
            {
                return;
            }

            camera.farClipPlane = farClip.Value;
        }
    }
}
