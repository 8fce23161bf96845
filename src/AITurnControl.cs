/*
 * Enforces a 90-second turn limit on an enemy AI. StartTurnTimer or SetAndStartTurnTimer arms the
 * timer, StopTurnTimer disarms it, and Update is polled to check it. Update also reconnects the AI
 * while the player's network status is alive, and disconnects an armed AI once that status is no
 * longer alive.
 */
using System;
using Cute;
using Wizard;

public class AITurnControl
{
	private DateTime _startTime;

	private bool _isStartTimer;

	public AITurnControl()
	{
		_isStartTimer = false;
	}

	public void StartTurnTimer()
	{
		_isStartTimer = true;
		_startTime = TimeUtil.GetAbsoluteTime();
	}

	public void SetAndStartTurnTimer(DateTime time)
	{
		_isStartTimer = true;
		_startTime = time;
	}

	public void Update(IEnemyAI ai)
	{
		if (ToolboxGame.RealTimeNetworkAgent != null && ToolboxGame.RealTimeNetworkAgent.PlayerNetworkStatus.IsAlive && !ai.IsConnectNetwork)
		{
			ai.Reconnect();
		}
		if (!_isStartTimer || !ToolboxGame.RealTimeNetworkAgent.PlayerNetworkStatus.IsAlive)
		{
			if (_isStartTimer && ai.IsConnectNetwork)
			{
				ai.Disconnect();
			}
		}
		else if (NetworkUtility.GetTimeSpanSecond(_startTime.Ticks) >= 90f)
		{
			// Stacked actions are cleaned up first, and TurnEnd runs only if the stack is then
			// empty. Otherwise the timer stays armed and a later Update tries again.
			if (ai.IsStackAction)
			{
				ai.CleanupStackedAction();
			}
			if (!ai.IsStackAction)
			{
				ai.TurnEnd();
			}
		}
	}

	public void StopTurnTimer()
	{
		_isStartTimer = false;
	}
}
