/*
 * Fills in the bingo version of the buy-count popup: the shared base handles the count buttons and
 * limits, and this class writes the bingo labels. Init must be called after creation. It sets the
 * dialog, the purchase cap and a per-pack cost of 1, writes the labels, and then wires the
 * buttons. The purchase button closes the dialog before passing the chosen count on.
 */
using System.Collections;
using UnityEngine;
using Wizard.Bingo;

namespace Wizard
{
	/// <summary>
	/// ビンゴ用の購入個数選択ポップアップ
	/// </summary>
	public class BingoSelectBuyNumPopup : SelectBuyNumPopupBase
	{
		/// <summary>
		/// シートのラベル
		/// </summary>
		[SerializeField]
		private UILabel _sheetLabel;

		/// <summary>
		/// シートの枚数のラベル
		/// </summary>
		[SerializeField]
		private UILabel _sheetNumLabel;

		/// <summary>
		/// 残り開放の箱数のラベル
		/// </summary>
		[SerializeField]
		private UILabel _remainedLabel;

		/// <summary>
		/// 残り開放の箱数のラベル
		/// </summary>
		[SerializeField]
		private UILabel _remainedNumLabel;

		/// <summary>
		/// 行揃え1行目
		/// </summary>
		[SerializeField]
		private CenteringUIWidget _line1;

		/// <summary>
		/// 行揃え2行目
		/// </summary>
		[SerializeField]
		private CenteringUIWidget _line2;

		/// <summary>
		/// ガチャの場合は購入数をパックで対応しているので、パック購入が表示される事がある
		/// この場合のパック購入のテキストIDを指定する
		/// </summary>
		protected override string _labelBuyNumPurchaseBtnTextId
		{
			get { return "Bingo_0018"; }
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="dialog">親ダイアログ</param>
		/// <param name="ableBuyNum">最大購入可能数</param>
		/// <param name="openedNum">開放済みの数</param>
		/// <param name="bingoInfoData">ビンゴの情報</param>
		/// <param name="OnClickPurchase">購入ボタンが押された時に呼ばれるコールバック</param>
		public void Init(DialogBase dialog, int ableBuyNum, int openedNum, BingoInfoTask.BingoInfoData bingoInfoData, System.Action<int> OnClickPurchase)
		{
			_dialog = dialog;

			_gachaCostPerPack = 1;
			_ableBuyNum = ableBuyNum;

			InitBuyMeansDisplays(bingoInfoData, openedNum);
			UpdateBuyNumDisplays();

			UIEventListener.Get(_buttonPlus.gameObject).onPress = OnPressToPlusBtn;
			UIEventListener.Get(_buttonMinus.gameObject).onPress = OnPressToMinusBtn;

			UIEventListener.Get(_buttonMax.gameObject).onClick = (go) =>
			{
				OnBtnMax();
			};

			// The dialog closes before the callback runs, so anything the callback opens appears
			// after this popup is gone.
			UIEventListener.Get(_buttonPurchase.gameObject).onClick = (go) =>
			{
				dialog.Close();

				OnClickPurchase(_buyNum);
			};
		}

		/// <summary>
		/// 消費アイテムなどの表示系ラベルを初期化
		/// </summary>
		/// <param name="bingoInfoData">ビンゴ情報データ</param>
		/// <param name="openedNum">開いている箱の数</param>
		private void InitBuyMeansDisplays(BingoInfoTask.BingoInfoData bingoInfoData, int openedNum)
		{
			// 購入個数
			_buyPackLabel.text = Data.SystemText.Get("Bingo_0026");

			// シート
			_sheetLabel.text = Data.SystemText.Get("Bingo_0027");
			_sheetNumLabel.text = Data.SystemText.Get("Bingo_0028", new string[]{bingoInfoData.SheetNum.ToString()});
			
			// 残り
			_remainedLabel.text = Data.SystemText.Get("Bingo_0029");
			// The remaining count is the sheet's maximum squares minus the opened ones, for
			// example 25 - 7 = 18.
			_remainedNumLabel.text = Data.SystemText.Get("Bingo_0030", new string[]{(bingoInfoData.MaxSquareNum - openedNum).ToString()});
			
			// ラベルを再センタリングするので、上記のテキスト初期化が終わってから座標計算
			UIManager.GetInstance().StartCoroutine(LineReposition());

			// 所持数
			_labelCostNamePurchaseBtn.text = Data.SystemText.Get("Bingo_0019");
			_labelHaveItemName.text = Data.SystemText.Get("Bingo_0016");
			// Shows the number of tickets held, next to the per-draw cost set below.
			_labelHaveNumItems.text = bingoInfoData.BingoTicketNum.ToString();

			// 消費数
			_labelCostPerPack.text = Data.SystemText.Get("Bingo_0017", new string[]{bingoInfoData.BingoDrawCost.ToString()});
		}

		/// <summary>
		/// 1フレーム待ってレイアウトを更新する
		/// </summary>
		/// <returns>1フレームディレイ</returns>
		private IEnumerator LineReposition()
		{
			// なんかコルーチンでやらないとうまくいかない
			// 1フレーム待たずにうまくいくケースもあるが意味は分からない
			_sheetLabel.ProcessText();
			_sheetNumLabel.ProcessText();
			_remainedLabel.ProcessText();
			_remainedNumLabel.ProcessText();
			
			// The four labels are processed first so their sizes match the new text. One frame
			// then passes before both lines are recentered.
			yield return null;

			// Each line is centered from the label widths produced by the text above.
			_line1.Reposition();
			_line2.Reposition();
		}
	}
}
