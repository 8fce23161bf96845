/*
 * Defines a command that adjusts the 3D camera. Every camera argument is nullable, and Execute
 * applies only the ones present, so a script line can change just the field of view and leave
 * position and rotation as they are. The steps run in a fixed order: active, position, rotation,
 * field of view, near clip, far clip. All of them run whether or not playback is being skipped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wizard.Scenario2.Player
{
	public class _3dCameraCommand : CommandBase
	{
		private readonly _3dCameraCommandArgs _args;

		public _3dCameraCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new _3dCameraCommandArgs(parameter.CommandArgDict);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
		}

		public override void Execute(bool isSkip)
		{
			CameraManager cameraManager = base.Player.ViewManager.CameraManager;
			_3dCameraCommand.SetActive(cameraManager, this._args.IsActive);
			_3dCameraCommand.SetPosition(cameraManager, this._args.PositionX, this._args.PositionY, this._args.PositionZ);
			_3dCameraCommand.SetRotation(cameraManager, this._args.RotationX, this._args.RotationY, this._args.RotationZ);
			_3dCameraCommand.SetFieldOfView(cameraManager, this._args.FieldOfView);
			_3dCameraCommand.SetNearClip(cameraManager, this._args.NearClip);
			_3dCameraCommand.SetFarClip(cameraManager, this._args.FarClip);
		}

		/// <summary>
		/// The call is made only when the flag was given, so an absent key 0 leaves the camera's
		/// active state as it is.
		/// </summary>
		private static void SetActive(CameraManager cameraManager, bool? isActive)
		{
			if (isActive.HasValue)
			{
				cameraManager.Set3dCameraActive(isActive.Value);
			}
		}

		/// <summary>
		/// The three axes go through as one call with their nulls kept. For example, only X set to
		/// 1.5 calls Set3dCameraPosition(1.5, null, null). With all three null, nothing is called.
		/// </summary>
		private static void SetPosition(CameraManager cameraManager, float? x, float? y, float? z)
		{
			if (x.HasValue || y.HasValue || z.HasValue)
			{
				cameraManager.Set3dCameraPosition(x, y, z);
			}
		}

		/// <summary>
		/// This follows the same rule as position: any present axis triggers one call that carries
		/// all three nullable values.
		/// </summary>
		private static void SetRotation(CameraManager cameraManager, float? x, float? y, float? z)
		{
			if (x.HasValue || y.HasValue || z.HasValue)
			{
				cameraManager.Set3dCameraRotation(x, y, z);
			}
		}

		/// <summary>
		/// This and the near and far clip helpers below skip the call when their value is null and
		/// otherwise pass the unwrapped float.
		/// </summary>
		private static void SetFieldOfView(CameraManager cameraManager, float? fieldOfView)
		{
			if (fieldOfView.HasValue)
			{
				cameraManager.Set3dCameraFieldOfView(fieldOfView.Value);
			}
		}

		private static void SetNearClip(CameraManager cameraManager, float? nearClip)
		{
			if (nearClip.HasValue)
			{
				cameraManager.Set3dCameraNearClip(nearClip.Value);
			}
		}

		private static void SetFarClip(CameraManager cameraManager, float? farClip)
		{
			if (farClip.HasValue)
			{
				cameraManager.Set3dCameraFarClip(farClip.Value);
			}
		}
	}

	public class _3dCameraCommandArgs
	{
		public bool? IsActive { get; private set; }

		public float? PositionX { get; private set; }

		public float? PositionY { get; private set; }

		public float? PositionZ { get; private set; }

		public float? RotationX { get; private set; }

		public float? RotationY { get; private set; }

		public float? RotationZ { get; private set; }

		public float? FieldOfView { get; private set; }

		public float? NearClip { get; private set; }

		public float? FarClip { get; private set; }

		public float ExecutionDelayTime { get; private set; }

		public bool IsCancelDelayExecution { get; private set; }

		public _3dCameraCommandArgs(IReadOnlyDictionary<int, string> argDict)
		{
			// Keys 0 through 11 map in order to active, position X/Y/Z, rotation X/Y/Z, field of
			// view, near clip, far clip, delay and cancel flag, and key 12 or higher throws.
			// IsActive becomes true for "0", false for any other integer, and null only if key 0
			// is absent.
			Action<string>[] setters = new Action<string>[]
			{
				value => this.IsActive = int.Parse(value) == 0,
				value => this.PositionX = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.PositionY = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.PositionZ = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.RotationX = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.RotationY = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.RotationZ = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.FieldOfView = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.NearClip = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.FarClip = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.ExecutionDelayTime = float.Parse(value, CultureInfo.InvariantCulture),
				value => this.IsCancelDelayExecution = int.Parse(value) == 0
			};
			foreach (KeyValuePair<int, string> pair in argDict)
			{
				setters[pair.Key](pair.Value);
			}
		}
	}
}
