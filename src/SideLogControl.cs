/*
 * Keeps one LogItem per line in _logs, in the order shown. ShowLog adds a label, HideLog
 * deactivates labels and RemoveLog or RemoveAllLog destroy them, and the first three restack the
 * visible labels through Rearrange. _lastShowLogCard holds the card of the latest line, so
 * ClearLastShowLogCard can return a StopSideLogVfx for it, or NullVfx when there is none.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Wizard.Battle.View.Vfx;

/// <summary>
/// 画面の端に出すスキル発動のログ (サイドログ)
/// カードごとに「カード名: 説明」のラベルを1行出し、隠す・消すができる。
/// </summary>
public class SideLogControl : MonoBehaviour
{
	/// <summary>1行分のログ</summary>
	private class LogItem
	{
		public BattleCardBase Card;
		public string Description;
		public UILabel Label;
	}

	/// <summary>行の間隔</summary>
	private const float LOG_INTERVAL = 40f;

	private readonly List<LogItem> _logs = new List<LogItem>();

	/// <summary>最後に出したログのカード</summary>
	private BattleCardBase _lastShowLogCard;

	/// <summary>
	/// ログを出す。同じカードの同じ説明がもう出ていれば出さずに false を返す。
	/// isStay のログは消されるまで残る。
	/// </summary>
	public bool ShowLog(BattleCardBase card, SkillBase skill, string description, string cardName, bool isEvol, bool isStay, NetworkBattleReceiver.SideLogSkillInfo newReplaySkillInfo)
	{
		if (card == null || string.IsNullOrEmpty(description))
		{
			return false;
		}
		// Only an active label blocks a repeat, so a hidden line with the same card and
		// description lets a new line be added.
		if (_logs.Any(log => log.Card == card && log.Description == description && log.Label != null && log.Label.gameObject.activeSelf))
		{
			return false;
		}
		var label = NGUITools.AddChild<UILabel>(gameObject);
		label.gameObject.name = "SideLog";
		label.text = string.IsNullOrEmpty(cardName) ? description : cardName + ": " + description;
		_logs.Add(new LogItem
		{
			Card = card,
			Description = description,
			Label = label,
		});
		_lastShowLogCard = card;
		Rearrange();
		return true;
	}

	/// <summary>カードのログを隠す (消すのは RemoveLog)</summary>
	public void HideLog(BattleCardBase card, bool isTransformSelect)
	{
		foreach (var log in _logs.Where(log => log.Card == card))
		{
			if (log.Label != null)
			{
				log.Label.gameObject.SetActive(false);
			}
		}
		Rearrange();
	}

	/// <summary>カードのログを消す</summary>
	public void RemoveLog(BattleCardBase card, bool isTransformSelect)
	{
		// The matches are copied first because DestroyLog removes items from _logs during the
		// loop.
		foreach (var log in _logs.Where(log => log.Card == card).ToList())
		{
			DestroyLog(log);
		}
		if (_lastShowLogCard == card)
		{
			_lastShowLogCard = null;
		}
		Rearrange();
	}

	/// <summary>すべてのログを消す</summary>
	public void RemoveAllLog()
	{
		foreach (var log in _logs.ToList())
		{
			DestroyLog(log);
		}
		// No Rearrange call is needed here because no labels remain.
		_lastShowLogCard = null;
	}

	/// <summary>最後に出したログを隠して消す演出</summary>
	public VfxBase ClearLastShowLogCard()
	{
		var card = _lastShowLogCard;
		if (card == null)
		{
			return NullVfx.GetInstance();
		}
		return new StopSideLogVfx(card, this);
	}

	private void DestroyLog(LogItem log)
	{
		_logs.Remove(log);
		if (log.Label != null)
		{
			Destroy(log.Label.gameObject);
		}
	}

	/// <summary>表示中のログを出した順に上から並べる</summary>
	private void Rearrange()
	{
		int row = 0;
		foreach (var log in _logs)
		{
			if (log.Label == null || !log.Label.gameObject.activeSelf)
			{
				continue;
			}
			// Only visible labels count as rows, so hidden ones leave no gap. For example, the
			// third visible label goes to y = -2 * 40 = -80.
			log.Label.transform.localPosition = new Vector3(0f, -row * LOG_INTERVAL, 0f);
			row++;
		}
	}
}
