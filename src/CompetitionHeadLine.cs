/*
 * Shows the player's current crystal and rupee balances and the competition's entry costs, reading
 * both from the global game data each time the headline is enabled or refreshed. Each currency row
 * is shown only when its cost is non-zero, and both rows are hidden when the competition has no
 * entry cost. The payment icon grid is then laid out again so that only the visible rows remain.
 */
using UnityEngine;

/// <summary>
/// 武闘会ヘッドライン処理.
/// </summary>
public class CompetitionHeadLine : MonoBehaviour
{
	[SerializeField]
	UILabel _crystalNum;
	[SerializeField]
	UILabel _crystalCost;
	[SerializeField]
	GameObject _headLineCrystal;

	[SerializeField]
	UILabel _rupyNum;
	[SerializeField]
	UILabel _rupyCost;
	[SerializeField]
	GameObject _headLineRupy;

	[SerializeField]
	UIGrid _paymentIconGrid;



	/// <summary>
	/// Runs on every enable, so balances and costs reflect the data at that moment rather than when
	/// the object was created.
	/// </summary>
	private void OnEnable()
	{
		UpdateHeadLine();
	}

	/// <summary>
	/// ヘッドラインの更新.
	/// </summary>
	public void UpdateHeadLine()
	{
		int crystalCost 	= Wizard.Data.ArenaData.CompetitionData.crystalCost;
		int rupyCost 		= Wizard.Data.ArenaData.CompetitionData.rupyCost;
		var st 				= Wizard.Data.SystemText;

		// クリスタルコストが存在する場合のみ表示
		if (crystalCost != 0)
		{
			_headLineCrystal.SetActive(true);
		}
		else
		{
			_headLineCrystal.SetActive(false);
		}
		// The balance and the cost label are written only when _crystalNum is assigned. The row's
		// visibility above is decided separately.
		if (_crystalNum != null)
		{
			_crystalNum.text 	= Wizard.PlayerStaticData.UserCrystalCount.ToString();
			// The cost is passed as the single argument of the system text entry. For example,
			// crystalCost 50 supplies "50".
			_crystalCost.text   = st.Get("Competition_0045",
				new string[] {
					crystalCost.ToString()
				}
				);
		}

		// ルピーコストが存在する場合のみ表示
		if (rupyCost != 0)
		{
			_headLineRupy.SetActive(true);
		}
		else
		{
			_headLineRupy.SetActive(false);
		}
		if (_rupyNum != null)
		{
			_rupyNum.text 	= Wizard.PlayerStaticData.UserRupyCount.ToString();
			_rupyCost.text  = st.Get("Competition_0076",
				new string[] {
					rupyCost.ToString()
				}
				);
		}

		// 参加コスト無し
		if (Wizard.Data.ArenaData.CompetitionData.CostType == ConfigArena.COST_TYPE.NONE)
		{
			// A NONE cost type overrides the checks above and hides both rows even when a cost
			// value is non-zero.
			_headLineCrystal.SetActive(false);
			_headLineRupy.SetActive(false);
		}

		// 並び直し
		_paymentIconGrid.Reposition();
	}
}
