using UnityEngine;

namespace Wizard {
	/// <summary>
	/// transform の情報を一時的に保存するユーティリティ.
	/// </summary>
	internal class TransformBackup {
		/// <summary>
		/// 親 transform.
		/// </summary>
		public Transform backup_parent { get; private set; }
		/// <summary>
		/// ローカル座標.
		/// </summary>
		public Vector3 backup_pos { get; private set; }

		/// <summary>
		/// スケール.
		/// </summary>
		public Vector3 backup_scale { get; private set; }

		/// <summary>
		/// レイヤー.
		/// </summary>
		public int backup_layer { get; private set; }

		/// <summary>
		/// 値の保存.
		/// </summary>
		/// <param name="trans">トランスフォーム.</param>
		public void Save( Transform trans ) {
			// Only parent, local position, scale and layer are stored; rotation is not saved, so
			// Restore leaves it as it is.
			this.backup_parent = trans.parent;
			this.backup_pos = trans.localPosition;
			this.backup_scale = trans.localScale;

			this.backup_layer = trans.gameObject.layer;
		}

		/// <summary>
		/// 値を復元する.
		/// </summary>
		public void Restore( Transform trans ) {
			// The parent is restored first because local position and scale are relative to it;
			// setting them before reparenting would put them in the wrong space.
			trans.parent = this.backup_parent;
			trans.localPosition = this.backup_pos;
			trans.localScale = this.backup_scale;

			// リストアはUIとは外部のGameObjectで行われるので UILayer.RESTORE にすると今の GameObject のレイヤーが消失してしまう. 
			// そのため復帰用のレイヤーは取っておいてこの値から取得するようにする.
			trans.gameObject.layer = this.backup_layer;
		}
	}
}
