/*
 * Steps the attack arrow head halfway toward a target point and tilts it by the remaining offset,
 * finishing in one frame.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class AttackArrowMoveVfx : VfxBase
	{
		private readonly Vector3 _pos;

		private readonly GameObject _arrowHead;

		public AttackArrowMoveVfx (BattleManagerBase battleMgr, GameObject arrowHead, Vector3 Pos)
		{
			this._pos = Pos;
			this._arrowHead = arrowHead;
		}

		public override void Play ()
		{
			this.MoveArrow (this._arrowHead);
			base.IsEnd = true;
		}

		private void MoveArrow (GameObject arrowHead)
		{
			// The tilt is 100 degrees per unit of offset, so an x offset of 0.1 gives a y rotation
			// of -10. Moving by half the offset lets repeated plays ease toward the point.
			Vector3 offset = this._pos - arrowHead.transform.position;
			arrowHead.transform.rotation = Quaternion.Euler (offset.y * 100f, offset.x * -100f, 0f);
			arrowHead.transform.position += offset * 0.5f;
		}
	}
}
