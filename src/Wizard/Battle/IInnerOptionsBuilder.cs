/*
 * Creates emotion objects for the player and the enemy, each from a class card view, plus the base
 * inner options for cards.
 */
using Cute;
using UnityEngine;
using Wizard.Battle.Card;
using Wizard.Battle.Card.InnerOptions;
using Wizard.Battle.Player;
using Wizard.Battle.Player.Emotion;
using Wizard.Battle.UI;
using Wizard.Battle.View;

namespace Wizard.Battle
{
	public interface IInnerOptionsBuilder
	{
		IPlayerEmotion CreatePlayerEmotion(IClassBattleCardView classCardView);

		IEmotion CreateEnemyEmotion(IClassBattleCardView classCardView);

		CardInnerOptionsBase CreateCardOptions();
	}
}
