/*
 * Supplies the inner options against a network opponent. It returns a do-nothing player emotion,
 * an enemy emotion keyed by the enemy character id as a string together with the class character,
 * and plain card options.
 */
using UnityEngine;

namespace Wizard.Battle
{
	public class NetworkOpponentInnerOptionsBuilder : IInnerOptionsBuilder 
	{
	    public Player.Emotion.IPlayerEmotion CreatePlayerEmotion(View.IClassBattleCardView classCardView)
	    {
	        return new Player.Emotion.NullPlayerEmotion();
	    }

	    public Player.Emotion.IEmotion CreateEnemyEmotion(View.IClassBattleCardView classCardView)
	    {
	        return new Player.Emotion.NetworkOpponentEmotion(GameMgr.GetIns().GetDataMgr().GetEnemyCharaId().ToString(), classCardView.ClassCharacter);
	    }

	    public Card.InnerOptions.CardInnerOptionsBase CreateCardOptions()
	    {
	        return new Card.InnerOptions.CardInnerOptionsBase();
	    }
	}
}
