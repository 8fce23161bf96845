/*
 * Frame effect styles for cards in the hand.
 */
using Cute;
using UnityEngine;
using UnityEngine.SceneManagement;
using Wizard.Battle.Card;
using Wizard.Battle.Parameter;
using Wizard.Battle.Player;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.View.Vfx;
using Wizard.UI;

namespace Wizard.Battle.View
{
	public enum HandCardFrameEffectType
	{
		/// <summary>
		/// NULL is -1, so NONE is 0 and MAX is 5, one past FUSION_METAMORPHOSE.
		/// </summary>
		NULL = -1,
		NONE,
		YELLOW,
		LIGHT_BLUE,
		SELECTABLE,
		FUSION_METAMORPHOSE,
		MAX
	}
}
