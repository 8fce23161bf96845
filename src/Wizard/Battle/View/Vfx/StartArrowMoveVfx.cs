/*
 * Shows the targeting arrow from a start object to an arrow head through the battle manager's
 * arrow control, and finishes in the same frame.
 */
using UnityEngine;

namespace Wizard.Battle.View.Vfx
{
	public class StartArrowMoveVfx : VfxBase
	{
		private readonly bool _isTargettingEnemy;

		private readonly GameObject m_object;

		private readonly GameObject _startObject;

		private readonly GameObject _arrowHead;

		private readonly BattleManagerBase _battleMgr;

		public StartArrowMoveVfx (BattleManagerBase battleMgr, GameObject startObject, GameObject arrowHead, bool isTargettingEnemy)
		{
			this._startObject = startObject;
			this._arrowHead = arrowHead;
			this._battleMgr = battleMgr;
			this._isTargettingEnemy = isTargettingEnemy;
		}

		public override void Play ()
		{
			this._battleMgr.ArrowControl.ShowArrow (this._startObject, this._arrowHead, this._isTargettingEnemy);
			base.IsEnd = true;
		}
	}
}
