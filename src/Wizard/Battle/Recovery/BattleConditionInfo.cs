/*
 * Splits a battle-condition JSON object into its "player" and "enemy" parts and builds each side's
 * info from them, passing the same in-play-card default flag to both.
 */
using Cute;
using LitJson;
using UnityEngine;

namespace Wizard.Battle.Recovery
{
	public class BattleConditionInfo
	{
		public BattleConditionPlayerInfo PlayerInfo { get; private set; }
		public BattleConditionEnemyInfo EnemyInfo { get; private set; }

		public BattleConditionInfo(JsonData jsonData, bool useDefaultInPlayCardValue)
		{
			PlayerInfo = new BattleConditionPlayerInfo(jsonData["player"], useDefaultInPlayCardValue);
			EnemyInfo = new BattleConditionEnemyInfo(jsonData["enemy"], useDefaultInPlayCardValue);
		}
	}
}
