/*
 * Shows the player's ticket, rupy and crystal counts next to the colosseum's entry costs,
 * refreshing on enable and whenever ColosseumEntry calls UpdateHeadLine. Each pair is updated only
 * when its count label is assigned, and its cost label is then used without its own null check.
 */
using UnityEngine;
using Wizard;

/// <summary>
/// 決闘場ヘッドライン
/// </summary>
public class ColosseumHeadLine : MonoBehaviour
{
	[SerializeField]
	private UILabel _ticketNum = null;		// チケット所持枚数
	[SerializeField]
	private UILabel _ticketCost = null;		// チケットコスト
	[SerializeField]
	private  UILabel _rupyNum = null;		// ルピー所持枚数
	[SerializeField]
	private  UILabel _rupyCost = null;		// ルピーコスト
	[SerializeField]
	private  UILabel _crystalNum = null;	// クリスタル所持枚数
	[SerializeField]
	private  UILabel _crystalCost = null;	// クリスタルコスト

	void OnEnable()
	{
		UpdateHeadLine();
	}

	public void UpdateHeadLine()
	{
		int ticketCost = Data.ArenaData.ColosseumData.ticketCost;
		int rupyCost = Data.ArenaData.ColosseumData.rupyCost;
		int crystalCost = Data.ArenaData.ColosseumData.crystalCost;

		SystemText msgTable = Data.SystemText;

		if( _ticketNum != null )
		{
			_ticketNum.text = PlayerStaticData.UserColosseumTicketNum.ToString();
			// The cost goes into the template as a one-element string array.
			_ticketCost.text = msgTable.Get( "Arena_0045" , new string[]{ ticketCost.ToString() } );
		}

		if( _rupyNum != null )
		{
			_rupyNum.text = PlayerStaticData.UserRupyCount.ToString();
			_rupyCost.text = msgTable.Get( "Arena_0047" , new string[]{ rupyCost.ToString() } );
		}

		if( _crystalNum != null )
		{
			_crystalNum.text = PlayerStaticData.UserCrystalCount.ToString();
			_crystalCost.text = msgTable.Get( "Arena_0046" , new string[]{ crystalCost.ToString() } );
		}
	}
}
