/*
 * Entry confirmation dialog for the colosseum. It gives the base dialog its text ids, ticket
 * sprite, ticket count and entry data, and on entry sends ColosseumEntryTask with the base's pay
 * type. On success it closes the parent dialog and hands the result to
 * ColosseumEntry.EntryTaskSuccess, so ColosseumEntryClass must be set by then, which
 * ColosseumEntry.EntryDialogCreate does.
 */
using UnityEngine;
using Cute;
using static Cute.Toolbox;
using Wizard;

/// <summary>
/// 闘技場参加確認ダイアログ
/// </summary>
public class ColosseumEntryDialog : ArenaEntryDialogBase
{
	private static Cute.NetworkManager NetworkManager { get { return Cute.Toolbox.NetworkManager; } }
	/// <summary>
	/// 闘技場LeftPanel
	/// </summary>
	public ColosseumEntry ColosseumEntryClass { get; set; }

	/// <summary>
	///  初期化
	/// </summary>
	protected override void Init()
	{
		_mainTextId            = "Colosseum_0004";
		_ticketSpriteName      = "icon_colosseum_s";
		_arenaNameTextId       = "Colosseum_0006";
		_entryButtonSe		   = Se.TYPE.SYS_BTN_DECIDE;
	}

	protected override int GetTicketNum()
	{
		return PlayerStaticData.UserColosseumTicketNum;
	}

	protected override ArenaEntryDataBase GetEntryData()
	{
		return Data.ArenaData.ColosseumData;
	}

	/// <summary>
	///  エントリー処理
	/// </summary>
	protected override void Entry()
	{
		// _payType is read only after base.Entry() has run.
		base.Entry();

		// タスクを生成
		ColosseumEntryTask task = new ColosseumEntryTask();
		task.SetParameter( _payType );

		// エントリーサーバー通信
		StartCoroutine( NetworkManager.Connect( task, EntryTaskSuccess ) );
	}

	/// <summary>
	///  エントリータスク　成功時（通信成功時のみ）
	///  エントリー終了処理
	/// </summary>
	/// <param name="inResult">戻り値</param>
	private void EntryTaskSuccess( NetworkTask.ResultCode inResult	)
	{
		// The parent dialog is closed before the panel starts its scene change or deck selection.
		ParentDialog.CloseWithoutSelect();

		ColosseumEntryClass.EntryTaskSuccess( inResult	);
	}

	/// <summary>
	/// エントリーしたデッキをセットして遷移
	/// </summary>
	private void DeckSetAndMoveColosseum( DeckData inDeckData, bool isBattleEnd	)
	{
		Data.ArenaData.ColosseumData.DeckList.Clear();

		Data.ArenaData.ColosseumData.DeckList.Add( inDeckData );

		ColosseumDeckEntryTask task = new ColosseumDeckEntryTask();
		task.SetParameter( Data.ArenaData.ColosseumData.DeckList , false );

		UIManager.GetInstance().StartCoroutine( NetworkManager.Connect( task , ( resultCode ) => 
		{
			UIManager.GetInstance().ChangeViewScene( UIManager.ViewScene.Colosseum );
		} ) );
	}
}
