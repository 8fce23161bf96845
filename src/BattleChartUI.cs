/*
 * Draws a row of per-match result markers for a replay by cloning a template column along a line
 * sprite. Create first calls Destroy, then clones m_matchOriginal MatchCount times, spreads the
 * clones across m_line's width, and hides the template and the selector. SetMatch and SetCurrent
 * do nothing until Create has set m_isCreated, and Destroy clears that flag again, so calling
 * Create a second time rebuilds the row instead of duplicating it.
 */
using UnityEngine;

/// <summary>
/// リプレイ用の勝数表示を行う.
/// </summary>
public class BattleChartUI : MonoBehaviour
{
	const string SPRITE_NAME_ORB_WIN = "orb_win";
	const string SPRITE_NAME_ORB_LOSE = "orb_lose";
	const string SPRITE_NAME_ORB_EMPTY = "orb_empty";

	const string SPRITE_NAME_RESULT_WIN = "result_win";
	const string SPRITE_NAME_RESULT_LOSE = "result_lose";

	//- inspector.
	[SerializeField]
	bool m_isCreateOnStart = true;

	[SerializeField]
	int m_matchCount = 3;

	public enum eRESULT
	{
		EMPTY,
		WIN,
		LOSE,
	}

	[System.Serializable]
	class MatchStruct
	{
		[SerializeField]
		public GameObject Parent;

		[SerializeField]
		public UILabel MatchCount;

		[SerializeField]
		public UISprite Orb;

		[SerializeField]
		public UILabel WinLabel;

		[SerializeField]
		public UILabel LoseLabel;
	}

	[System.Serializable]
	class SelecterStruct
	{
		[SerializeField]
		public GameObject Parent;
	}

	[SerializeField]
	MatchStruct m_matchOriginal;

	[SerializeField]
	SelecterStruct m_selecterOriginal;

	[SerializeField]
	UISprite m_line;

	MatchStruct[] m_matchArray;


	bool m_isCreated;
	
	//- property.
	public int MatchCount { get { return this.m_matchCount; } set { this.m_matchCount = value; }}

	//------------------------------.
	// public.
	//------------------------------.
	public void Create()
	{
		this.Destroy();
		this.m_matchArray = new MatchStruct[this.MatchCount];
		
		var localPos = this.m_line.transform.localPosition;
		// The first column sits at the line's position and each next one is one interval further
		// along. For example, a width of 400 with 3 matches gives 200, placing columns at x, x+200
		// and x+400.
		int interval = this.m_line.width / (this.MatchCount - 1);
		//copy.
		this.m_matchOriginal.Parent.SetActive(true);
		for(int i = 0; i < this.m_matchArray.Length; ++i)
		{
			var match = this.m_matchArray[i] = new MatchStruct();
			
			match.Parent = GameObject.Instantiate(this.m_matchOriginal.Parent) as GameObject;
			match.Parent.transform.parent = this.m_matchOriginal.Parent.transform.parent;
			match.Parent.transform.localPosition = localPos;
			match.Parent.transform.localRotation = this.m_matchOriginal.Parent.transform.localRotation;
			match.Parent.transform.localScale = this.m_matchOriginal.Parent.transform.localScale;
			
			// Instantiate keeps child object names, so the template's component names find the
			// matching children in each clone.
			match.MatchCount = this.FindChildFromName<UILabel>(match.Parent, this.m_matchOriginal.MatchCount.name);
			match.Orb = this.FindChildFromName<UISprite>(match.Parent, this.m_matchOriginal.Orb.name);
			match.WinLabel = this.FindChildFromName<UILabel>(match.Parent, this.m_matchOriginal.WinLabel.name);
			match.LoseLabel = this.FindChildFromName<UILabel>(match.Parent, this.m_matchOriginal.LoseLabel.name);
			match.MatchCount.text = Wizard.Data.SystemText.Get("Battle_0209", new string[]{(i + 1).ToString()});
			
			localPos.x += interval;
		}

		//hide original
		this.m_matchOriginal.Parent.SetActive(false);
		this.m_selecterOriginal.Parent.SetActive(false);

		this.m_isCreated = true;
	}

	public void SetMatch(int matchNum, eRESULT result)
	{
		if(!this.m_isCreated){ return; }

		var match = this.m_matchArray[matchNum];
		match.WinLabel.gameObject.SetActive(result == eRESULT.WIN);
		match.LoseLabel.gameObject.SetActive(result == eRESULT.LOSE);

		switch(result)
		{
		case eRESULT.EMPTY:
			match.Orb.spriteName = BattleChartUI.SPRITE_NAME_ORB_EMPTY;
			break;
		case eRESULT.WIN:
			match.Orb.spriteName = BattleChartUI.SPRITE_NAME_ORB_WIN;
			break;
		case eRESULT.LOSE:
			match.Orb.spriteName = BattleChartUI.SPRITE_NAME_ORB_LOSE;
			break;
		}
	}

	public void SetCurrent(int matchNum)
	{
		if(!this.m_isCreated){ return; }

		// The selector is hidden first and shown again only when some index equals matchNum, so a
		// number outside the row leaves it hidden.
		this.m_selecterOriginal.Parent.SetActive(false);
		for(int i = 0; i < this.m_matchArray.Length; ++i)
		{
			var match = this.m_matchArray[i];
			if(i == matchNum)
			{
				this.m_selecterOriginal.Parent.SetActive(true);

				//set position.
				var p = this.m_selecterOriginal.Parent.transform.position;
				p.x = match.Parent.transform.position.x;
				this.m_selecterOriginal.Parent.transform.position = p;
			}

			// The current match and every later one are reset to EMPTY, and later ones also get a
			// smaller orb. For matchNum 1 of 3, column 0 is untouched, column 1 is emptied, and
			// column 2 is emptied with its orb scaled to 0.32.
			if(i >= matchNum)
			{
				this.SetMatch(i, eRESULT.EMPTY);

				if(i > matchNum)
				{
					match.Orb.transform.localScale = Vector3.one * 0.32f;
				}
			}
		}
	}

	/// <summary>
	///  コピーしたオブジェクトの削除
	/// </summary>
	public void Destroy()
	{
		if(this.m_matchArray != null)
		{
			for(int i = 0; i < this.m_matchArray.Length; ++i)
			{
				// Only the clones are destroyed; the template and selector stay in the scene for
				// the next Create.
				if(this.m_matchArray[i].Parent != null)
				{
					GameObject.Destroy(this.m_matchArray[i].Parent);
				}
			}
			this.m_matchArray = null;
		}
		this.m_isCreated = false;
	}

	//------------------------------.
	// private.
	//------------------------------.
	T FindChildFromName<T>(GameObject parent, string name)
	{
		return parent.transform.Find(name).GetComponent<T>();
	}

	// Use this for initialization
	void Start()
	{
		if(this.m_isCreateOnStart)
		{
			this.Create();
		}
	}
}
