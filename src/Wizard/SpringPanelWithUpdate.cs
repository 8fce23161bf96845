/*
 * Extends the spring panel so a callback runs on every step the spring moves toward its target.
 * Begin reuses or adds the component, resets target, strength and finish handler, installs the
 * callback and enables the spring.
 */
using System;
using UnityEngine;
using Cute;

namespace Wizard {
	/// <summary>
	/// SpringPanel の Update 処理イベントが取れる拡張版.
	/// </summary>
	public class SpringPanelWithUpdate : SpringPanel {

		/// <summary>
		/// アップデート時に呼ばれるイベント. 
		/// </summary>
		public Action onUpdate;

		/// <summary>
		/// 実行.
		/// </summary>
		public static SpringPanelWithUpdate Begin( GameObject go, Vector3 pos, float strength, Action onUpdate ) {

			SpringPanelWithUpdate sp = go.GetComponent<SpringPanelWithUpdate>();
			// Because the existing component is reused, a second Begin replaces the earlier
			// callback instead of adding another one.
			if ( sp == null ) sp = go.AddComponent<SpringPanelWithUpdate>();

			// 更新.
			sp.target = pos;
			sp.strength = strength;
			sp.onFinished = null;  // 終了イベントはクリアしておく.

			// アップデートイベントのセット.
			sp.onUpdate = onUpdate;

			sp.enabled = true;

			return sp;
		}

		protected override void AdvanceTowardsPosition() {

			// The callback runs after the base step, so it sees this step's new position.
			base.AdvanceTowardsPosition();

			// 指定していればイベント発火.
			onUpdate.Call();
		}
	}
}
