/*
 * Supplies the inner options for a battle against the AI. It returns a do-nothing player emotion,
 * an enemy emotion driven by the battle manager's EnemyAI, and plain card options, each built new
 * on every call.
 */
using UnityEngine;

namespace Wizard.Battle
{
	public class EnemyAIInnerOptionsBuilder : IInnerOptionsBuilder 
	{
	    public Player.Emotion.IPlayerEmotion CreatePlayerEmotion(View.IClassBattleCardView classCardView)
	    {
	        return new Player.Emotion.NullPlayerEmotion();
	    }

	    public Player.Emotion.IEmotion CreateEnemyEmotion(View.IClassBattleCardView classCardView)
	    {
	        return new Player.Emotion.EnemyAIEmotion(GameMgr.GetIns().GetDataMgr().GetEnemyEmotionId(), classCardView.ClassCharacter, BattleManagerBase.GetIns().EnemyAI);
	    }

	    public Card.InnerOptions.CardInnerOptionsBase CreateCardOptions()
	    {
	        return new Card.InnerOptions.CardInnerOptionsBase();
	    }

	}
}
