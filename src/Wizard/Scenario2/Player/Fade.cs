/*
 * Drives a colour sprite that starts transparent. FadeIn starts it opaque in the given colour and
 * tweens it to transparent. FadeOut starts it transparent and tweens it to opaque, each over the
 * given time.
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class Fade : MonoBehaviour
	{
		#region Inspector properties

		[SerializeField] UISprite _sprite = default;

		#endregion


		#region MonoBehaviour methods

		void Awake()
		{
			_sprite.alpha = 0;
		}

		#endregion


		#region Public methods

		public void FadeIn(Color color, float time)
		{
			_sprite.color = color;
			_sprite.alpha = 1f;

			TweenAlpha.Begin(gameObject, time, 0f);
		}

		public void FadeOut(Color color, float time)
		{
			_sprite.color = color;
			_sprite.alpha = 0;

			TweenAlpha.Begin(gameObject, time, 1f);
		}

		#endregion
	}
}
