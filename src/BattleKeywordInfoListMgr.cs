using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Wizard;

/// <summary>
/// The keyword window: a scrolling list of the keywords a card text names (Ward, Fanfare...),
/// each with its explanation from the keyword master (Data.Master.BattleKeyWordDic). Card texts
/// mark their keywords with [u]...[/u] (languages shown underlined) or [b]...[/b].
/// </summary>
public class BattleKeywordInfoListMgr : MonoBehaviour
{
	private static readonly Regex KEYWORD_TAG = new Regex(@"\[(u|b)\](.*?)\[/\1\]", RegexOptions.Singleline);
	private static readonly Regex COLOR_TAG = new Regex(@"\[[0-9a-fA-F]{6}\]|\[-\]");
	private static readonly Regex CARD_ID = new Regex(@"(?<!\d)\d{9}(?!\d)");

	private const int DESCRIPTION_OFFSET_Y = -40;
	private const int ROW_WIDTH = 560;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UITable _table;

	private readonly List<NguiObjs> _skillInfoList = new List<NguiObjs>();
	private readonly List<string> _keywordNameList = new List<string>();
	private Action _onResetTableFinish;

	public UIScrollView ScrollView { get { return _scrollView; } }

	/// <summary>
	/// The keywords a text marks, in the order they first appear, each once; colour tags inside
	/// the marks are dropped and another language's wording is read as the master's.
	/// </summary>
	public static List<string> GetKeywords(string skillDescription)
	{
		var keywords = new List<string>();
		if (string.IsNullOrEmpty(skillDescription))
		{
			return keywords;
		}
		var replaceDic = Data.Master.BattleKeywordReplaceDic;
		foreach (Match match in KEYWORD_TAG.Matches(skillDescription))
		{
			string keyword = COLOR_TAG.Replace(match.Groups[2].Value, string.Empty).Trim();
			keyword = replaceDic.GetValueOrDefault(keyword, keyword);
			if (keyword.Length > 0 && !keywords.Contains(keyword))
			{
				keywords.Add(keyword);
			}
		}
		return keywords;
	}

	/// <summary>
	/// The keywords of a card: its text, then its evolved text.
	/// </summary>
	public static List<string> GetKeywords(CardParameter cardParameter)
	{
		var keywords = GetKeywords(cardParameter.ConvertedSkillDescription);
		foreach (var keyword in GetKeywords(cardParameter.ConvertedEvoSkillDescription))
		{
			if (!keywords.Contains(keyword))
			{
				keywords.Add(keyword);
			}
		}
		return keywords;
	}

	/// <summary>
	/// The card ids (nine digits) a keyword's explanation names, in order, each once.
	/// </summary>
	public static List<int> GetCardIdsInDesc(string description)
	{
		var ids = new List<int>();
		if (string.IsNullOrEmpty(description))
		{
			return ids;
		}
		foreach (Match match in CARD_ID.Matches(description))
		{
			int id = int.Parse(match.Value);
			if (!ids.Contains(id))
			{
				ids.Add(id);
			}
		}
		return ids;
	}

	/// <summary>
	/// Fills the list with a row for each keyword the master explains (others are skipped). The
	/// card master id names the card set the text came from; the keyword master serves them all.
	/// </summary>
	public void SetKeywordInfos(IList<string> keywords, CardMaster.CardMasterId cardMasterId)
	{
		NGUITools.DestroyChildren(_table.transform);
		_skillInfoList.Clear();
		_keywordNameList.Clear();

		var keywordDic = Data.Master.BattleKeyWordDic;
		foreach (var keyword in keywords.Distinct())
		{
			string description;
			if (!keywordDic.TryGetValue(keyword, out description))
			{
				continue;
			}
			var row = CreateRow(keyword, description);
			// Names keep the table's name sort in the order of the keywords.
			row.gameObject.name = _skillInfoList.Count.ToString("D3");
			_skillInfoList.Add(row);
			_keywordNameList.Add(keyword);
		}

		_table.onReposition = OnTableReposition;
		_table.Reposition();
	}

	/// <summary>
	/// The list is shown in the dialog (which sizes and closes it); it starts scrolled to the top.
	/// </summary>
	public void SetScrollView(DialogBase dialog)
	{
		_scrollView.ResetPosition();
	}

	public List<string> GetKeyWordNameList()
	{
		return _keywordNameList;
	}

	public List<NguiObjs> GetSkillInfoList()
	{
		return _skillInfoList;
	}

	/// <summary>
	/// Runs once, after the rows have been laid out (at once when they already are).
	/// </summary>
	public void SetResetTableFinishAction(Action action)
	{
		_onResetTableFinish = action;
		if (_skillInfoList.Count > 0)
		{
			_table.Reposition();
		}
	}

	public float GetScrollViewSizeY()
	{
		return _scrollView.panel.GetViewSize().y;
	}

	/// <summary>
	/// Scrolls so that the part of the list at moveY (0 the top, 1 the bottom) shows.
	/// </summary>
	public void SetKeyWordFocus(float moveY)
	{
		_scrollView.SetDragAmount(0f, Mathf.Clamp01(Mathf.Abs(moveY)), false);
	}

	public void SetPanelDepth(int depth)
	{
		var panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = depth;
		}
		_scrollView.panel.depth = depth + 1;
	}

	private void OnTableReposition()
	{
		var action = _onResetTableFinish;
		_onResetTableFinish = null;
		if (action != null && _skillInfoList.Count > 0)
		{
			action();
		}
	}

	/// <summary>
	/// A row: the keyword's name (objs[0], labels[0]) over its explanation (objs[1], labels[1]).
	/// </summary>
	private NguiObjs CreateRow(string keyword, string description)
	{
		var rowObject = NGUITools.AddChild(_table.gameObject);
		var row = rowObject.AddComponent<NguiObjs>();
		var nameLabel = NGUITools.AddChild<UILabel>(rowObject);
		nameLabel.text = keyword;
		nameLabel.width = ROW_WIDTH;
		var descriptionLabel = NGUITools.AddChild<UILabel>(rowObject);
		descriptionLabel.text = description;
		descriptionLabel.width = ROW_WIDTH;
		descriptionLabel.transform.localPosition = new Vector3(0f, DESCRIPTION_OFFSET_Y, 0f);
		row.objs = new List<GameObject> { nameLabel.gameObject, descriptionLabel.gameObject };
		row.labels = new[] { nameLabel, descriptionLabel };
		return row;
	}
}
