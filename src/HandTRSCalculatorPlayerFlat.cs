/*
 * Computes the player flat layout for one card. The card's rotation is always CARD_ROT. Watch
 * battles use their own hidden Y, focused Y and focused scale, and normal play uses the default
 * values. Position follows the shared left-to-right index rate.
 */
using UnityEngine;

/// <summary>
/// プレイヤー用の手札の位置計算クラス
/// </summary>
public class HandTRSCalculatorPlayerFlat : HandTRSCalculatorBasePlayer
{
	private const float ZOOM_POS_X_COEFFICIENT = 0.05f; // focus時のX座標の係数
	private const float ZOOM_POS_X_ADD         = 65;    // focus時のX座標への加算値
	private const float ZOOM_POS_Y             = 115f;  // focus時のY座標の値
	private const float ZOOM_POS_Y_WATCH       = 64;  // focus時のY座標の値（観戦時）

	public HandTRSCalculatorPlayerFlat(Vector3 handPos) : base(handPos) {}

	public override void CalcTRS(HandControl.HandState state, int handMax, int handIndex, ref Vector3 retPos, ref Vector3 retRot, ref Vector3 retScale)
	{
		float rate	= 0f;
		float width = CalHandAllWidth(handMax);

		switch (state)
		{
			case HandControl.HandState.Unfocus:
				rate  = CalcHandIndexRate(handMax, handIndex);

				float posY;
				// 観戦の場合、手札が見えてはいけないため、隠す
				if (GameMgr.GetIns().IsWatchBattle)
					posY = HIDE_POS_Y_WATCH;
				else
					posY = HIDE_POS_Y;

				// Example: width 200 and rate 0 give _handPos.x - 70, since 200 * 0.7 * 0.5 = 70.
				retPos   = new Vector3(_handPos.x + (width * HIDE_SCALE.x * rate) - (width * HIDE_SCALE.x * 0.5f), posY, HIDE_POS_Z);
				retRot   = CARD_ROT;
				retScale = HIDE_SCALE;
				break;

			case HandControl.HandState.Focus:
				rate  = CalcHandIndexRate(handMax, handIndex);

				float zoomPosY;
				// 観戦の場合、拡縮率が違うため、場所も変更しておく
				if (GameMgr.GetIns().IsWatchBattle)
				    zoomPosY = ZOOM_POS_Y_WATCH;
				else
					zoomPosY = ZOOM_POS_Y;

				// Example: 4 cards give a factor of 1.2, so x = width * 1.2 * (rate - 0.5) + 65,
				// with no use of _handPos.
				retPos   = new Vector3((width * (1f + (handMax * ZOOM_POS_X_COEFFICIENT)) * rate) - (width * (1f + (handMax * ZOOM_POS_X_COEFFICIENT)) * 0.5f) + ZOOM_POS_X_ADD, zoomPosY, ZOOM_POS_Z);
				retRot   = CARD_ROT;
				if (GameMgr.GetIns().IsWatchBattle)
					retScale = ZOOM_SCALE_WATCH;
				else
				    retScale = ZOOM_SCALE;
				break;
		}
	}
}
