/*
 * Opens the gacha point exchange screen as an extra-large close dialog titled with the gacha point
 * pack's set name, on the MyPage layer at depth 900 and sorting order 37. It instantiates a copy
 * of the GachaPointExchange prefab and attaches it to the dialog. It then wires
 * CloseExchangeDialog as the close callback together with the caller's pack info callback, and
 * only after that starts CreateCardList. CloseExchangeDialog closes the dialog created by the most
 * recent call.
 */
using Cute;

namespace Wizard
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using System;
	
	public class GachaPointExchangeDialog : MonoBehaviour 
	{
		private const int EXCHANGE_DIALOG_DEPTH = 900;
		private const int EXCHANGE_DIALOG_SORTING_ORDER = 37;
		
		[SerializeField] private GachaPointExchange _gachaPointExchangeOriginal = null;
		
		private DialogBase _dialog;
		
		public void CreateGachaPointExchangeDialog(PackConfig packConfig, System.Action packInfoCallBack)
		{
			_dialog = UIManager.GetInstance ().CreateDialogClose (false, false);
			_dialog.SetSize(DialogBase.Size.XL);
			_dialog.SetTitleLabel(Data.SystemText.Get ("Shop_0160", new string[]{Data.Master.CardSetNameMgr.Get(packConfig.GachaPointData.GachaPointPackId.ToString()).LongName}));
			_dialog.SetLayer("MyPage");
			_dialog.SetPanelSortingOrder(EXCHANGE_DIALOG_SORTING_ORDER);
			_dialog.SetPanelDepth(EXCHANGE_DIALOG_DEPTH, false);

			GachaPointExchange gachaPointExchange = Instantiate(_gachaPointExchangeOriginal);
			_dialog.SetObj(gachaPointExchange.gameObject);
			gachaPointExchange.SetCallBack (CloseExchangeDialog, packInfoCallBack);
			gachaPointExchange.CreateCardList (packConfig);
		}

		public void CloseExchangeDialog()
		{
			_dialog.CloseWithoutSelect ();
		}
	}
}
