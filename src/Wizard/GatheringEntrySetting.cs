/*
 * Holds the rule chosen for a gathering entry together with a fixed number of numbered deck slots.
 * The constructor fills every slot with an empty deck whose id is its 1-based position. RemoveDeck
 * swaps one slot back to an empty deck with the same id, and DeckOrderChange reorders slots and
 * renumbers them from 1. IsEntryDeckOk passes only when every slot holds a usable deck.
 */
using static Wizard.Data;
using LitJson;
using System.Collections.Generic;
using Wizard.RoomMatch;

namespace Wizard {
  public class GatheringEntrySetting {
    /// <summary>
    /// 設定したルール.
    /// </summary>
    public GatheringRule Rule { get; private set; }

    /// <summary>
    /// 選択したデッキリスト(不要なIDは空デッキが入ります).
    /// </summary>
    public List<DeckData> DeckList { get; set; }

    /// <summary>
    /// ルールからコンストラクタを生成します.
    /// </summary>
    /// <param name="rule">ルール情報.</param>
    public GatheringEntrySetting( GatheringRule rule ) {
      // 設定済みのルール.
      this.Rule = rule;

      // ルールから選択すべきデッキリストを生成
      int needCount = RoomConnectController.RuleSelectDeckCount( rule.BattleParameterInstance.Rule );
      this.DeckList = new List<DeckData>();

      // デッキの個数分初期処理
      for( int i = 0; i < needCount; i++ ) {
        // 空デッキ
        DeckData emptyDeck = new DeckData( rule.BattleParameterInstance.DeckFormat, DeckAttributeType.Invalid );
        // Slot ids start at 1, so a rule needing 3 decks gives ids 1, 2 and 3.
        emptyDeck.SetDeckID( i + 1 );
        this.DeckList.Add( emptyDeck );
      }
    }

    public DeckData GetDeck( int deckId ) {
      return this.DeckList.Find( deck => deck.GetDeckID() == deckId);
    }

    // デッキを削除する(空のデッキ情報に置換する)
    public void RemoveDeck( int deckId ) {
      List<DeckData> oldDeckList = this.DeckList;

      int count = oldDeckList.Count;
      // The format is taken from the first slot, so the list must not be empty; each new empty
      // deck reuses it.
      Format deckFormat = oldDeckList[ 0 ].Format;

      // あたらしい選択デッキの空リストを生成.
      this.DeckList = new List<DeckData>();

      for( int i =0; i < count; i++ ) {

        // A new list is built, so the previous list object is left as it was.
        if ( oldDeckList[ i ].GetDeckID() == deckId ) {
          // 空デッキを入れ替える.
          DeckData emptyDeck = new DeckData( deckFormat, DeckAttributeType.Invalid );
          emptyDeck.SetDeckID( deckId );
          this.DeckList.Add( emptyDeck );
        } else {
          this.DeckList.Add( oldDeckList[ i ] );
        }
      }
    }


    public void DeckOrderChange( List<int> order ) {
      List<DeckData> tempList = this.DeckList;
      int count = tempList.Count;
      this.DeckList = new List<DeckData>();

      foreach ( int deckId in order ) {
        // Each id in order must exist exactly once; a missing or repeated id gives index -1 and
        // the indexer throws.
        int findIndex = tempList.FindIndex( d => d.GetDeckID() == deckId );
        this.DeckList.Add( tempList[ findIndex ] );
        tempList.RemoveAt( findIndex );
      }

      foreach ( DeckData tempDeck in tempList ) {
        // Decks not named in order keep their relative order after the named ones; with ids 1, 2,
        // 3 and order 3, 1 the result is 3, 1, 2.
        this.DeckList.Add( tempDeck );
      }



      // id を修正する
      for ( int i = 0; i < count; i++ ) {
        // Renumbering makes ids match positions again, so in the example above the old deck 3 now
        // has id 1.
        this.DeckList[ i ].SetDeckID( i + 1 );
      }
    }

    /// <summary>
    /// 割当デッキが有効なデッキかどうかを取得する.
    /// </summary>
    /// <returns>無効デッキが含まれる場合は false を返却する.</returns>
    public bool IsEntryDeckOk() {
      // 空デッキは受け付けない
      foreach ( DeckData deckdata in DeckList ) {
        // 配置するデッキが空デッキ
        if ( deckdata.IsNoCard() ) {
          // The first empty or incomplete slot fails the check; an empty list passes.
          return false;
        }
        // デッキのタイプが足りていない
        if ( ! deckdata.GetDeckIsComplete() ) {
          return false;
        }
      }

      return true;
    }
  }
}
