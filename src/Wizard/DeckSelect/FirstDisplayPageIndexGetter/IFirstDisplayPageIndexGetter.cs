using System.Collections.Generic;
// using Wizard.Scripts.UI;  (no such namespace; nothing here used it)

namespace Wizard.DeckSelect.FirstDisplayPageIndexGetter
{
    // 編成画面の初期表示ページのインデックスを指定する
    public interface IFirstDisplayPageIndexGetter
    {
        // 初期表示ページのインデックスを返す
        public int Get(
            List<DeckSelectUI.PageData> pageList,
            Format viewFormat,
            DeckData primaryDisplayDeck,
            bool canUseNonPossessionCard);
    }
}
