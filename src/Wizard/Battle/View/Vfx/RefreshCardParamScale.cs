/*
 * Writes a new value to a label. When the value changes, or when forced, it pops the label to 1.43
 * times its cached default scale and back.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class RefreshCardParamScale : RefreshCardParamSimple
	{
		private const float SCALEUP_TIME = 0.1f;

		private const float SCALEDOWN_TIME = 0.1f;

		private const float SCALE = 1.43f;

		private readonly bool _isUpdateForce;

		private readonly bool _isNewReplayMoveTurn;

		public RefreshCardParamScale (RefreshCardParamBase.FuncGetLabel funcGetLabel, int newParam, bool isUpdateForce, bool isNewReplayMoveTurn = false) : base(funcGetLabel, newParam)
		{
			this._isUpdateForce = isUpdateForce;
			this._isNewReplayMoveTurn = isNewReplayMoveTurn;
		}

		public override void Exec ()
		{
			if (this._funcGetLabel () == null) {
				return;
			}
			this.UpdateScale ();
			base.Exec ();
		}

		/// <summary>
		/// The grow and shrink tweens each last 0.1 s. The shrink has a 0.1 s delay, so it starts
		/// as the grow ends.
		/// </summary>
		private void UpdateScale ()
		{
			UILabel uILabel = this._funcGetLabel ();
			if (this.IsNeedScale (uILabel)) {
				// Stops any running tween first so the scale starts from a known state.
				iTween.Stop (uILabel.gameObject);
				Vector3 scaleDefault = NGUITools.AddMissingComponent<LabelScaleCache> (uILabel.gameObject).ScaleDefault;
				iTween.ScaleTo (uILabel.gameObject, iTween.Hash (new object[]{
					"scale",
					scaleDefault * 1.43f,
					"time",
					0.1f,
					"islocal",
					true,
					"easetype",
					iTween.EaseType.easeOutQuad
				}));
				iTween.ScaleTo (uILabel.gameObject, iTween.Hash (new object[]{
					"scale",
					scaleDefault,
					"time",
					0.1f,
					"islocal",
					true,
					"easetype",
					iTween.EaseType.easeInQuad,
					"delay",
					0.1f
				}));
			}
		}

		/// <summary>
		/// Recovery, a null label and a replay move turn are checked before the force flag, so
		/// force cannot override them. Otherwise a label showing "3" with _newParam 5 scales, and
		/// one already showing "5" does not.
		/// </summary>
		private bool IsNeedScale (UILabel label)
		{
			if (BattleManagerBase.GetIns ().IsRecovery) {
				return false;
			}
			if (null == label) {
				return false;
			}
			if (this._isNewReplayMoveTurn) {
				return false;
			}
			if (this._isUpdateForce) {
				return true;
			}
			return label.text != this._newParam.ToString ();
		}

		/// <summary>
		/// Stops the tweens and snaps back to the cached default scale.
		/// </summary>
		public override void InitAnim ()
		{
			UILabel uILabel = this._funcGetLabel ();
			if (uILabel == null) {
				return;
			}
			iTween.Stop (uILabel.gameObject);
			uILabel.transform.localScale = NGUITools.AddMissingComponent<LabelScaleCache> (uILabel.gameObject).ScaleDefault;
		}
	}
}
