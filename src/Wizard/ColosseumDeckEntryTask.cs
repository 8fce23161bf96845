/*
 * Builds the colosseum deck entry request: the chosen decks are reduced to their IDs, serialized
 * into one JSON array string, and sent together with a flag saying whether the decks may be shown
 * to others.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// コロシアム用デッキ登録タスク.
    /// </summary>
	public class ColosseumDeckEntryTask : BaseTask
	{

	    /// <summary>
	    /// パラメータクラス.
	    /// </summary>
	    public class ColosseumDeckEntryTaskParam : BaseParam {
            /// <summary>
            /// デッキNo列.
            /// </summary>
            public string deck_no_list;

		    /// <summary>
		    /// 公開フラグ
		    /// </summary>
            public bool is_published;
	    }

	    /// <summary>
	    /// コンストラクタ.
	    /// </summary>
		public ColosseumDeckEntryTask()
		{
			this.type = ApiType.Type.ColosseumDeckEntry;
		}

	    /// <summary>
	    /// リクエストの更新.
	    /// </summary>
	    /// <param name="deckList">エントリーデッキ</param>
		/// <param name="isPublished">人に見せる</param> 
		public void SetParameter(List<DeckData> deckList, bool isPublished)
	    {
		    ColosseumDeckEntryTaskParam param = new ColosseumDeckEntryTaskParam();

            // デッキデータリストからデッキ番号配列を作成.
            var deckNoList = new List<int>();
            for( var i = 0; i < deckList.Count; i++ ) {
                deckNoList.Add( deckList[i].GetDeckID() );
            }
            // The ID list becomes JSON text in deckList order, so decks with IDs 1 and 4 give
            // "[1,4]" and an empty list gives "[]".
            param.deck_no_list = JsonMapper.ToJson(deckNoList) ;
			// Unlike the IDs, the publish flag is stored as a plain bool next to the ID string.
			param.is_published = isPublished;
		    this.Params = param;
		}
	}
}
