/*
 * Keeps a list of dialogs in creation order and treats its last live entry as the current one. The
 * create methods instantiate the shared dialog prefab and append it to the list. The close and
 * clear methods destroy or close entries and then replace or trim the list. Entries can become
 * null once their objects are destroyed elsewhere, so every reader skips or prunes them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Wizard
{
	public class DialogManager
	{
		/// <summary>
		/// The newest dialog is at the end. The clear methods swap in a fresh list rather than
		/// emptying this one.
		/// </summary>
		private List<DialogBase> dialogObjList;

		public DialogBase NowOpenDialog
		{
			get
			{
				int count = dialogObjList.Count;
				// Dead entries are removed in place, and stepping i and count back rechecks the
				// slot that the next item shifted into. For [A, null, null, B], both nulls are
				// removed and B is returned.
				for( int i = 0; i < count; ++i ) { if( dialogObjList[i] == null ) { dialogObjList.RemoveAt( i );  --i; --count; } }

				if( count <= 0 ) { return null; }

				return dialogObjList[count-1];
			}
		}

		/// <summary>
		/// 開いているダイアログがあるかのフラグを返す.
		/// </summary>
		public bool IsNowOpenActiveDialog()
		{
			int dialogSize = dialogObjList.Count;
			for( int i = 0; i < dialogSize; i++ )
			{
				if( dialogObjList[i] == null ) continue;

				// カード詳細ダイアログ
				if( dialogObjList[i].cardDetailDialog == null )
				{
					if( dialogObjList[i].gameObject.activeInHierarchy ) { return true; }
				}
				else
				{
					if( dialogObjList[i].cardDetailDialog.gameObject.activeInHierarchy ) { return true; }
				}
			}
			return false;
		}

		public DialogManager()
		{
			dialogObjList = new List<DialogBase>();
		}

		/// <summary>
		/// カード・アイテム詳細画面ダイアログ作製.
		/// </summary>
		public DialogBase CreateDialogBaseOpenCardDetail( CardDetailUI detailUI )
		{
			DialogBase dialog = GameObject.Instantiate( UIManager.GetInstance().DialogPrefab ) as DialogBase;
			dialog.cardDetailDialog = detailUI;
			dialog.InactiveBackView();
			dialog.gameObject.SetActive( false );
			dialogObjList.Add( dialog );

			return dialog;
		}
		
		/// <summary>
		/// クローズボタン付きダイアログの作製.
		/// </summary>
		/// <param name="isSystem">Is system.</param>
		public DialogBase CreateDialogClose( bool isSystem = false )
		{
			DialogBase dialog = GameObject.Instantiate( UIManager.GetInstance().DialogPrefab ) as DialogBase;
			
			if( isSystem )
			{
				dialog.transform.parent = UIManager.GetInstance().SystemLayerObject.transform;
			}
			else
			{
				dialog.transform.parent = UIManager.GetInstance().FrontLayerObject.transform;
			}
			
			// Assigning the parent keeps the world transform, which is why local position and
			// scale are reset here.
			dialog.transform.localPosition = new Vector3( 0f,0f,0f );
			dialogObjList.Add( dialog );
			
			dialog.transform.localScale = new Vector3( 1f,1f,1f );
			dialog.SetButtonLayout( DialogBase.ButtonLayout.NONE );
			return dialog;
		}
		
		/// <summary>
		/// リストに残ってるダイアログを一斉削除する.
		/// </summary>
		public void dialogAllClear()
		{
			foreach( DialogBase dialog in dialogObjList )
			{
				if( dialog == null ) continue;
				GameObject.Destroy( dialog.gameObject );
			}
			
			dialogObjList = new List<DialogBase>();
		}
		
		
		/// <summary>
		/// リストに残ってるダイアログの表示/非表示を一斉切替する.
		/// </summary>
		public void ActiveChangeDialogAll( bool active )
		{
			foreach( DialogBase dialog in dialogObjList )
			{
				if( dialog == null ) continue;
				dialog.SetActive( active );
			}
		}
		
		/// <summary>
		/// 最後のダイアログ以外閉じます.
		/// </summary>
		public void CloseNotLatestDialogAll()
		{
			DialogBase latestDialog = null;
			
			// Walking from the end means the first live dialog met is the newest. It alone is
			// kept, and dead entries are dropped. For [A, B, null], B stays and A is destroyed.
			for( int i = dialogObjList.Count - 1; i >= 0; i-- )
			{
				DialogBase dialog = dialogObjList[ i ];
				
				if( dialog == null ) { continue; }
				
				if( latestDialog == null ) { latestDialog = dialog; }
				else
				{
					GameObject.Destroy( dialog.gameObject );
				}
			}
			
			dialogObjList = new List<DialogBase>();
			
			if( latestDialog != null ) { dialogObjList.Add( latestDialog ); }
		}
		
		/// <summary>
		/// 最後のダイアログを閉じます.
		/// </summary>
		public bool CloseLatestDialog()
		{
			if( dialogObjList.Count > 0 )
			{
				DialogBase dialog = dialogObjList[ dialogObjList.Count - 1 ];
				
				if( dialog ) { dialog.CloseWithoutSelect(); dialogObjList.Remove( dialog ); }
				else { dialogObjList.RemoveAt( dialogObjList.Count - 1 ); }
				
				// Returns true whenever the list was non-empty, even if only a dead entry was
				// popped.
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// 開いているダイアログがあるかどうか.
		/// </summary>
		public bool isOpenDialog()
		{
			foreach( DialogBase dialog in dialogObjList )
			{
				if( dialog == null ) { continue; }
				else if( dialog.IsOpen() ) { return true; }
			}
			
			return false;
		}
	}
}
