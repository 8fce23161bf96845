/*
 * Shakes a background by looping a position tween between the origin and an offset taken from the
 * data. After CycleTime × Times seconds it eases back to the origin over two seconds.
 */
using UnityEngine;
using Wizard.Scenario2.MasterData;

namespace Wizard.Scenario2.Player
{
	public class BackgroundShakeManager : MonoBehaviour
	{
		private static readonly float BRAKING_TIME = 2f;

		[SerializeField]
		private TweenPosition _tweenPosition;

		private float _remainingTime;

		private void Update()
		{
			CheckShakeEnd();
		}

		public void Init()
		{
			Stop();
		}

		public void Play(BackgroundShakeData data)
		{
			_tweenPosition.from = Vector3.zero;
			_tweenPosition.to = new Vector3(data.VectorX, data.VectorY, 0f);
			_tweenPosition.duration = data.CycleTime;
			_tweenPosition.style = UITweener.Style.Loop;
			_tweenPosition.ResetToBeginning();
			_tweenPosition.PlayForward();
			// Example: CycleTime 0.5 and Times 4 give 2 s minus this frame's delta. If the result
			// is 0 or less, the loop runs until Stop is called.
			_remainingTime = Mathf.Max(data.CycleTime * data.Times - Time.deltaTime, 0f);
		}

		public void Stop()
		{
			// Starting from the current offset avoids a jump when braking mid-cycle.
			_tweenPosition.from = _tweenPosition.transform.localPosition;
			_tweenPosition.to = Vector3.zero;
			_tweenPosition.duration = BRAKING_TIME;
			_tweenPosition.style = UITweener.Style.Once;
			_tweenPosition.ResetToBeginning();
			_tweenPosition.PlayForward();
			_remainingTime = 0f;
		}

		private void CheckShakeEnd()
		{
			if (!(_remainingTime <= 0f))
			{
				_remainingTime -= Time.deltaTime;
				if (_remainingTime <= 0f)
				{
					Stop();
				}
			}
		}
	}
}
