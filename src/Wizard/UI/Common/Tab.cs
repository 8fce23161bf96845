/*
 * A clickable tab that switches its sprite between the "_on" and "_off" names built in Init and
 * moves between two Y heights with a TweenPosition. Init must run before any selection call,
 * because it sets the sprite names and the heights. SetSelected skips calls that would not change
 * the state unless forced. A forced call snaps into place instead of animating.
 */
using UnityEngine;

namespace Wizard.UI.Common
{
	public class Tab : MonoBehaviour
	{
		[SerializeField] private UISprite _sprite = null;
		[SerializeField] private TweenPosition _tweenPos = null;
		private string _offSpriteName = null;
		private string _onSpriteName = null;
		
		private float _posY_tabOff = 0.0f;
		private float _posY_tabOn = 0.0f;
		public bool IsSelected { get; private set; } = false;

		// Tabの初期化.
		public void Init(UIEventListener.VoidDelegate onClick, string spriteBaseName, float posY_tabOff, float posY_tabOn)
		{
			UIEventListener.Get(gameObject).onClick = onClick;
			_offSpriteName = spriteBaseName + "_off";
			_onSpriteName = spriteBaseName + "_on";
			_posY_tabOff = posY_tabOff;
			_posY_tabOn = posY_tabOn;
		}

		// 選択状態のセット.
		public void SetSelected(bool isSelected, bool isForceSet)
		{
			// A non-forced call that matches the current state returns early, so a selected tab is
			// not replayed. A forced call always updates the sprite and the position.
			if (isForceSet == false && IsSelected == isSelected)
			{
				return;
			}
			IsSelected = isSelected;
			SetTabSprite(isSelected, isForceSet);
		}

		// Tab画像をセット.
		public void SetTabSprite(bool isSelected, bool isForceSet)
		{
			_sprite.spriteName = isSelected ? _onSpriteName : _offSpriteName;
			
			// TweenPosition.
			{
				TweenPosition tween = _tweenPos;
				var localPosition = transform.localPosition;
				Vector3 tabOn = localPosition;
				tabOn.y = _posY_tabOn;
				Vector3 tabOff = localPosition;
				tabOff.y = _posY_tabOff;

				if (isForceSet)
				{
					// With from equal to to, the tween plays but the tab jumps straight to its
					// final height.
					tween.from = tween.to = isSelected ? tabOn : tabOff;
				}
				else
				{
					// Animates from the opposite height. Selecting goes from the off Y to the on
					// Y, and deselecting goes the other way.
					tween.from = isSelected ? tabOff : tabOn;
					tween.to = isSelected ? tabOn : tabOff;
				}
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
	}
}
