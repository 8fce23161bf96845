/*
 * Position tween that passes each sampled factor to a callback. Both Begin overloads tween from
 * the current value to pos. A duration of zero or less jumps straight to the end and disables the
 * tween.
 */
using System;
using UnityEngine;
using Cute;

namespace Wizard {
	public class TweenPositionWithUpdate : TweenPosition {
		private Action<float> _onUpdate = null;

		public static new TweenPosition Begin( GameObject go, float duration, Vector3 pos, Action<float> onUpdate ) {
			TweenPositionWithUpdate comp = UITweener.Begin<TweenPositionWithUpdate>( go, duration );
			comp.from = comp.value;
			comp.to = pos;

			// The callback is assigned after this jump, so an instant tween never reaches it.
			if ( duration <= 0f ) {
				comp.Sample( 1f, true );
				comp.enabled = false;
			}

			comp._onUpdate = onUpdate;

			return comp;
		}

		public static new TweenPosition Begin( GameObject go, float duration, Vector3 pos, bool worldSpace, Action<float> onUpdate ) {
			TweenPositionWithUpdate comp = UITweener.Begin<TweenPositionWithUpdate>( go, duration );
			comp.worldSpace = worldSpace;
			comp.from = comp.value;
			comp.to = pos;

			if ( duration <= 0f ) {
				comp.Sample( 1f, true );
				comp.enabled = false;
			}

			comp._onUpdate = onUpdate;

			return comp;
		}

		protected override void OnUpdate( float factor, bool isFinished ) {
			// Linear blend, e.g. factor 0.25 from (0,0,0) to (4,0,0) gives (1,0,0).
			this.value = ( from * ( 1f - factor ) ) + ( to * factor );
			_onUpdate.Call( factor );
		}
	}
}
