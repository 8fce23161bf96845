/*
 * Drives a 3D effect. At construction, a define ID is looked up in master data, and its file name
 * becomes an EffectHandle added to the resource handles. At Execute, the scene's effect manager
 * creates or returns the effect for that definition and prefab. Active state, position, rotation
 * and scale are then applied only where arguments are present.
 */
using Wizard.Scenario2.MasterData;
using Wizard.Scenario2.Resource;

namespace Wizard.Scenario2.Player
{
	public class _3dEffectCommand : CommandBase
	{
		private readonly _3dEffectCommandArgs _args;

		private readonly _3dEffectDefineData _defineData;

		private readonly EffectHandle _handle;

		public _3dEffectCommand(CommandCtorParameter parameter)
			: base(parameter)
		{
			this._args = new _3dEffectCommandArgs(parameter.CommandArgDict);
			this._defineData = base.Player.MasterDataManager.IndividualParamMasterData.Get3dEffectDefineData(this._args.DefineId);
			this._handle = new EffectHandle(this._defineData.FileName);
			this.ExecutionDelayTime = this._args.ExecutionDelayTime;
			this.IsCancelDelayExecution = this._args.IsCancelDelayExecution;
			base.ResourceHandles.Add(this._handle);
		}

		public override void Execute(bool isSkip)
		{
			_3dEffect effect = base.Player.ViewManager.SceneManager._3dEffectManager.CreateOrGetEffect(this._defineData, this._handle.GetPrefab());
			_3dEffectCommand.SetActive(isSkip, effect, this._args.IsActive);
			_3dEffectCommand.SetPosition(effect, this._args.PositionX, this._args.PositionY, this._args.PositionZ);
			_3dEffectCommand.SetRotation(effect, this._args.RotationX, this._args.RotationY, this._args.RotationZ);
			_3dEffectCommand.SetScale(effect, this._args.Scale);
		}

		/// <summary>
		/// On skip, turning an effect on matters only for looping effects, which are activated,
		/// stopped and set to play only their loop part; a non-looping effect is left as it is.
		/// Turning an effect off on skip deactivates its GameObject directly instead of going
		/// through SetCustomizedActive.
		/// </summary>
		private static void SetActive(bool isSkip, _3dEffect effect, bool? isActive)
		{
			if (isActive.HasValue)
			{
				if (isSkip)
				{
					if (isActive.Value)
					{
						if (effect.IsLoop)
						{
							effect.SetCustomizedActive(true);
							effect.Stop();
							effect.PlayOnlyLoopPart();
						}
					}
					else
					{
						effect.gameObject.SetActive(false);
					}
				}
				else
				{
					effect.SetCustomizedActive(isActive.Value);
				}
			}
		}

		private static void SetPosition(_3dEffect effect, float? x, float? y, float? z)
		{
			if (x.HasValue || y.HasValue || z.HasValue)
			{
				effect.SetPosition(x, y, z);
			}
		}

		private static void SetRotation(_3dEffect effect, float? x, float? y, float? z)
		{
			if (x.HasValue || y.HasValue || z.HasValue)
			{
				effect.SetRotation(x, y, z);
			}
		}

		private static void SetScale(_3dEffect effect, float? scale)
		{
			if (scale.HasValue)
			{
				effect.SetScale(scale.Value);
			}
		}
	}
}
