/*
 * Animates the result screen's battle pass gauge. Initialize must run first: it stores the gauge
 * info and shows the level, added points and gauge from before the battle. SetPointupAnimation
 * then starts a coroutine that fills the gauge to full once for each level gained, then fills it
 * to the final value, waits, destroys the panel and calls completeAction.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// リザルトのバトルパスのゲージ
	/// バトル前のレベルとゲージから、今回のポイントを足した後のレベルとゲージまで伸ばし、終わったら閉じて次へ進む。
	/// </summary>
	public class BattlePassResultPanel : MonoBehaviour
	{
		// ゲージが1レベル分伸びる時間
		private const float GAUGE_TIME_PER_LEVEL = 0.5f;
		// 伸びきってから閉じるまで
		private const float WAIT_AFTER_GAUGE = 1.0f;

		[SerializeField]
		private UIProgressBar _gauge;
		[SerializeField]
		private UILabel _levelLabel;
		[SerializeField]
		private UILabel _pointAddLabel;
		[SerializeField]
		private UILabel _nextLevelPointLabel;

		private BattlePassGaugeInfo _gaugeInfo;

		public void Initialize(BattlePassGaugeInfo gaugeInfo)
		{
			_gaugeInfo = gaugeInfo;
			_levelLabel.text = gaugeInfo.BeforeCurrentLevel.ToString();
			_pointAddLabel.text = "+" + gaugeInfo.PointAdd;
			_nextLevelPointLabel.text = gaugeInfo.BeforeLevelNextLevelRequiredPoint.ToString();
			// A pass already at max points shows a full gauge; otherwise the stored value is
			// clamped into 0..1.
			_gauge.value = gaugeInfo.IsBeforeMaxPoint ? 1f : Mathf.Clamp01(gaugeInfo.BeforeGaugeValue);
		}

		/// <summary>ゲージを伸ばし、閉じてから completeAction を呼ぶ</summary>
		public void SetPointupAnimation(Action completeAction)
		{
			StartCoroutine(PointupAnimation(completeAction));
		}

		private IEnumerator PointupAnimation(Action completeAction)
		{
			// レベルが上がる分だけゲージを満タンまで伸ばして次のレベルへ
			for (int level = _gaugeInfo.BeforeCurrentLevel; level < _gaugeInfo.CurrentLevel; level++)
			{
				yield return FillGauge(_gauge.value, 1f);
				_levelLabel.text = (level + 1).ToString();
				_gauge.value = 0f;
			}
			yield return FillGauge(_gauge.value, Mathf.Clamp01(_gaugeInfo.CurrentGaugeValue()));
			_nextLevelPointLabel.text = _gaugeInfo.NextLevelRequiredPoint.ToString();

			yield return new WaitForSeconds(WAIT_AFTER_GAUGE);
			Destroy(gameObject);
			if (completeAction != null)
			{
				completeAction();
			}
		}

		private IEnumerator FillGauge(float from, float to)
		{
			float time = 0f;
			// The time scales with the distance filled: filling from 0.2 to 1 takes 0.5 × 0.8 =
			// 0.4 s. When from is at or above to, the duration is 0, so the loop is skipped and to
			// is set at once.
			float duration = GAUGE_TIME_PER_LEVEL * Mathf.Max(0f, to - from);
			while (time < duration)
			{
				time += Time.deltaTime;
				_gauge.value = Mathf.Lerp(from, to, time / duration);
				yield return null;
			}
			_gauge.value = to;
		}
	}
}
