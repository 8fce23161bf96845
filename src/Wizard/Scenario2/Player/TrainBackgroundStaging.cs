/*
 * Staging that replays a position tween on Play; on Stop it disables the tween and returns the
 * staging to its origin.
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class TrainBackgroundStaging : BackgroundStagingBase
	{
		[SerializeField]
		private TweenPosition _tweenPosition;

		protected override void DerivedInit()
		{
		}

		public override void Play()
		{
			_tweenPosition.enabled = true;
			_tweenPosition.ResetToBeginning();
			_tweenPosition.PlayForward();
		}

		public override void Stop()
		{
			_tweenPosition.enabled = false;
			base.transform.localPosition = Vector3.zero;
		}
	}
}
