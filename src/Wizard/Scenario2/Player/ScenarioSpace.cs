/*
 * Converts between scenario coordinates and local positions with a linear map around the midpoint
 * of each constant pair. In scenario coordinates, -1 and +1 on each axis land on those constants.
 * With these values the x centre is 0 and the y centre is -60. So scenario (0.5, 1) maps to local
 * (155, 580), and LocalToScenarioPoint inverts this exactly.
 */
using UnityEngine;

namespace Wizard.Scenario2.Player
{
	public class ScenarioSpace
	{
		#region Constants

		/** プレイヤーに提供するスペースへの写像定数 */
		static readonly float POINT_X_PLUS_1 = 310f; // X軸 +1
		static readonly float POINT_X_MINUS_1 = -310.0f; // X軸 -1
		static readonly float POINT_Y_PLUS_1 = 580; // Y軸 +1
		static readonly float POINT_Y_MINUS_1 = -700.0f; // Y軸 -1

		static readonly float POINT_X_0 = (POINT_X_PLUS_1 + POINT_X_MINUS_1) * 0.5f; // X軸 0
		static readonly float POINT_Y_0 = (POINT_Y_PLUS_1 + POINT_Y_MINUS_1) * 0.5f; // Y軸 0

		#endregion


		#region Public methods

		// Local 座標に変換
		public static Vector2 ScenarioToLocalPoint(Vector2 scenarioPosition)
		{
			return new Vector2(
				POINT_X_0 + (POINT_X_PLUS_1 - POINT_X_0) * scenarioPosition.x,
				POINT_Y_0 + (POINT_Y_PLUS_1 - POINT_Y_0) * scenarioPosition.y
			);
		}

		// シナリオ用座標に変換
		public static Vector2 LocalToScenarioPoint(Vector2 localPosition)
		{
			return new Vector2(
				(localPosition.x - POINT_X_0) / (POINT_X_PLUS_1 - POINT_X_0),
				(localPosition.y - POINT_Y_0) / (POINT_Y_PLUS_1 - POINT_Y_0)
			);
		}

		#endregion
	}
}
