using UnityEngine;

namespace Wizard
{
	/// <summary>
	/// The body of the sealed entry's last confirmation: what the chosen payment costs against
	/// what the player holds.
	/// </summary>
	public class SealedEntryConfirmDialog : MonoBehaviour
	{
		[SerializeField] private ArenaBuyDialog _buyDialog;

		public void Init(SealedMyPageResponseData data, ArenaData.eARENA_PAY payType)
		{
			ArenaEntryDataBase entry = data.EntryData;
			switch (payType)
			{
				case ArenaData.eARENA_PAY.Ticket:
					_buyDialog.SetTicketConfirmDialog(entry.ticketCost, PlayerStaticData.UserChallengeTicketNum, "Sealed_Entry_0001", "icon_sealed_s");
					break;
				case ArenaData.eARENA_PAY.Rupy:
					_buyDialog.SetRupyConfirmDialog(entry.rupyCost, PlayerStaticData.UserRupyCount, "Sealed_Entry_0001");
					break;
				case ArenaData.eARENA_PAY.Crystal:
					_buyDialog.SetClystalConfirmDialog(entry.crystalCost, PlayerStaticData.UserCrystalCount, "Sealed_Entry_0001", entry.ExpirtyInfo);
					break;
			}
		}
	}
}
