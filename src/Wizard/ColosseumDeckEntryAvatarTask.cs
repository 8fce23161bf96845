/*
 * Builds the avatar deck entry request: the chosen decks are reduced to their IDs and sent as a
 * single JSON array string.
 */
using System.Collections.Generic;

namespace Wizard
{
    /// <summary>
    /// アバター用デッキ登録タスク.
    /// </summary>
	public class ColosseumDeckEntryAvatarTask : BaseTask
	{
	    /// <summary>
	    /// パラメータクラス.
	    /// </summary>
	    public class ColosseumDeckEntryHOFTaskParam : BaseParam {
            /// <summary>
            /// デッキNo列.
            /// </summary>
            public string deck_no_list;
	    }

	    /// <summary>
	    /// コンストラクタ.
	    /// </summary>
		public ColosseumDeckEntryAvatarTask()
		{
			this.type = ApiType.Type.ColosseumAvatarDeckEntry;
		}

	    /// <summary>
	    /// リクエストの更新.
	    /// </summary>
	    /// <param name="deckList">エントリーデッキ</param>
		public void SetParameter(List<DeckData> deckList)
	    {
		    ColosseumDeckEntryHOFTaskParam param = new ColosseumDeckEntryHOFTaskParam();

            // デッキデータリストからデッキ番号配列を作成.
            var deckNoList = new List<int>();
            for( var i = 0; i < deckList.Count; i++ ) {
                deckNoList.Add( deckList[i].GetDeckID() );
            }
            // The field holds JSON text, not a list: decks with IDs 3 and 7 become "[3,7]", and an
            // empty deck list becomes "[]". ID order follows deckList.
            param.deck_no_list = LitJson.JsonMapper.ToJson(deckNoList) ;
		    this.Params = param;
		}
	}
}
