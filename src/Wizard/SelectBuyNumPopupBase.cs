/*
 * Base popup for choosing how many gacha draws to buy. It keeps the count between 1 and
 * _ableBuyNum and redraws the count, total cost and button states after each change. Plus and
 * minus report press and release: a short tap steps once on release, while holding one button
 * alone steps again every PRESS_TIME_FOR_CHANGE_NUM seconds from Update. _isChangedNum links the
 * two paths so that a hold does not also step on release. Subclasses set _dialog,
 * _gachaCostPerPack and _ableBuyNum before the first UpdateBuyNumDisplays.
 */
using Cute;
using Wizard;
using System;
using DeckUtil = Wizard.DeckUtil;
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
	// クリスタルガチャ・チケットガチャを引く数選択ポップアップの基底クラス.
	public class SelectBuyNumPopupBase : UIBase
	{
		private const int DEFAULT_BUY_NUM = 1;
		
		// クリスタルで引く場合のボタンのスプライト名.
		protected const string BUY_BTN_OFF_CRYSTAL_SPRITE	= "btn_input_03_off";
		protected const string BUY_BTN_ON_CRYSTAL_SPRITE	= "btn_input_03_on";

		// チケットで引く場合のボタンのスプライト名.
		protected const string BUY_BTN_OFF_TICKET_SPRITE	= "btn_input_04_off";
		protected const string BUY_BTN_ON_TICKET_SPRITE		= "btn_input_04_on";

		// ルピーで引く場合のボタンのスプライト名.
		protected const string BUY_BTN_OFF_RUPY_SPRITE	= "btn_input_01_off";
		protected const string BUY_BTN_ON_RUPY_SPRITE		= "btn_input_01_on";
		
		[SerializeField]
		protected UITexture		_PackLogo;
		
		[SerializeField]
		protected UILabel		_buyPackLabel;
		
		[SerializeField]
		protected UITexture		_iconTicket;		// ガチャを引く際に消費するチケットのサムネイル
		
		[SerializeField]
		protected UISprite		_iconCrystal;		// ガチャを引く際に消費するクリスタルのサムネイル
		
		[SerializeField]
		protected UISprite		_iconRupy;

		[SerializeField]
		protected UIButton		_buttonPlus;		// Plusボタン
		
		[SerializeField]
		protected UIButton		_buttonMinus;		// Minusボタン
		
		[SerializeField]
		protected UIButton		_buttonMax;			// Maxボタン
		
		[SerializeField]
		protected UIButton		_buttonPurchase;	// 購入ボタン
		
		[SerializeField]
		protected UILabel		_labelHaveItemName;
		
		[SerializeField]
		protected UILabel		_labelHaveNumItems;	// 所持クリスタル数　or 所持チケット数
		
		[SerializeField]
		protected UILabel		_labelCostPerPack;	// クリスタル or チケットで 一回のガチャあたりの数
		
		[SerializeField]
		protected UILabel		_labelBuyNum;		// ガチャを引く数
		
		[SerializeField]
		protected UILabel		_labelBuyNumPurchaseBtn;

		[SerializeField]
		protected UILabel		_labelCostNamePurchaseBtn;	// クリスタル or チケットの文言
		
		[SerializeField]
		protected UILabel		_labelCostNumPurchaseBtn;	// 合計必要なクリスタル数 or チケット数
		
		[SerializeField]
		protected UILabel		_labelBtnMax;		// Maxボタンのラベル.
		
		[SerializeField]
		private bool			_isOverrideDisableMaxLabelColor;
		
		[SerializeField]
		private Color32			_maxLabelOverrideColor;

		/// <summary>
		/// Text id that is filled with the current count for the purchase button label; subclasses
		/// may override it.
		/// </summary>
		protected virtual string _labelBuyNumPurchaseBtnTextId { get { return "Shop_0046"; } }

		protected DialogBase	_dialog;
		
		protected int			_gachaCostPerPack;	// ガチャ1回当たりの消費トークン（クリスタル、ルピー、チケット）の数.
		protected int			_ableBuyNum;		// 現在購入可能な数.
		
		protected int			_buyNum = DEFAULT_BUY_NUM;

		protected bool _isChangedNum = false;	// 長押しでの加算減算処理が行われたか.
		protected bool _isPressingPlusBtn 	=false;
		protected bool _isPressingMinusBtn	=false;

		/// <summary>
		/// Hold-repeat interval in seconds. Because the field is serialized, the inspector value
		/// takes precedence over 0.4.
		/// </summary>
		[SerializeField]
		protected float PRESS_TIME_FOR_CHANGE_NUM = 0.4f;

		protected float _timePressingPlusBtn 	= 0;
		protected float _timePressingMinusBtn 	= 0;

		protected void OnPressToPlusBtn(GameObject go, bool state)
		{
			this._isPressingPlusBtn = state;
			
			// On release, a single step happens only when no hold-repeat fired and the minus
			// button is not also held. The flag is read here before it is cleared below, so that
			// order matters.
			if (!state)
			{
				if (this._isChangedNum == false && this._isPressingMinusBtn == false)
				{
					this.PlusBuyNum();
				}
			}
			else
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			}
			
			// Both press and release restart the hold timer and clear the repeat flag.
			this._timePressingPlusBtn	= 0;
			this._isChangedNum			= false;
		}
		
		protected void OnPressToMinusBtn(GameObject go, bool state)
		{
			this._isPressingMinusBtn = state;
			
			if (!state)
			{
				if (this._isChangedNum == false && this._isPressingPlusBtn == false)
				{
					this.MinusBuyNum();
				}
			}
			else
			{
				GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);
			}
			
			this._timePressingMinusBtn	= 0;
			this._isChangedNum			= false;
		}
		
		// ガチャを引く数を加算処理.
		protected void Update()
		{
			// Holding both buttons at once repeats nothing. With 0.4s, holding plus for 1.0s steps
			// at 0.4s and 0.8s, taking the count from 1 to 3, and the release adds nothing because
			// _isChangedNum is set.
			if (this._isPressingPlusBtn && !this._isPressingMinusBtn)
			{
				this._timePressingPlusBtn += Time.deltaTime;

				if ( _timePressingPlusBtn >= this.PRESS_TIME_FOR_CHANGE_NUM )
				{
					this._timePressingPlusBtn	= 0f;
					this._isChangedNum			= true;
					
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BAR_SLIDE);

					this.PlusBuyNum();
				}
			}
			else if (this._isPressingMinusBtn && !this._isPressingPlusBtn)
			{
				this._timePressingMinusBtn += Time.deltaTime;

				if ( _timePressingMinusBtn >= this.PRESS_TIME_FOR_CHANGE_NUM )
				{
					this._timePressingMinusBtn	= 0f;
					this._isChangedNum			= true;
					
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BAR_SLIDE);

					this.MinusBuyNum();
				}
			}
		}

		// ガチャを引く数を増やす.
		protected void PlusBuyNum()
		{
			// The guard keeps the count at the limit, even if a release arrives after the button
			// was disabled.
			if (this._buyNum < this._ableBuyNum) 
			{
				this._buyNum++;
				this.UpdateBuyNumDisplays();
			}
		}
	
		// ガチャを引く数を減らす.
		protected void MinusBuyNum()
		{
			// The count never drops below 1.
			if (this._buyNum > 1)
			{
				this._buyNum--;				
				this.UpdateBuyNumDisplays();
			}
		}
		
		protected void SetEnablePlusBtn( bool _isEnable )
		{
			this._buttonPlus.isEnabled = _isEnable;
			
			// Disabling also drops any hold in progress, so repeats stop as soon as the limit is
			// reached.
			if (!_isEnable)
			{
				this._isPressingPlusBtn 	= false;
				this._timePressingPlusBtn 	= 0;
				this._isChangedNum			= false;
			}
		}
		protected void SetEnableMinusBtn( bool _isEnable )
		{
			this._buttonMinus.isEnabled = _isEnable;
			
			if (!_isEnable)
			{
				this._isPressingMinusBtn 	= false;
				this._timePressingMinusBtn 	= 0;
				this._isChangedNum			= false;
			}
		}
		
		// クライアント側には購入ログとか残さない.
		protected void OnBtnPurchase( System.Action<PackConfig, PackChildGachaInfo, int> OnClickPurchase, PackConfig packConfig, PackChildGachaInfo gachaInfo )
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// The callback receives the current count before the dialog closes.
			OnClickPurchase(packConfig, gachaInfo, this._buyNum);
			
			this._dialog.CloseWithoutSelect();
		}
		
		// Maxボタンを押した時の処理.
		protected void OnBtnMax()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TOGGLE_ON);

			// Jumps straight to the limit; the Max button is disabled once the count is already
			// there.
			this._buyNum = this._ableBuyNum;
			this.UpdateBuyNumDisplays();
		}

		protected void UpdateBuyNumDisplays()
		{
			// 引く数.
			int costAll = this._buyNum * this._gachaCostPerPack;
			// The total cost is count times per-draw cost, e.g. 3 draws at 300 each shows 900.
			this._labelBuyNum.text 					= this._buyNum.ToString();
			this._labelBuyNumPurchaseBtn.text 		= Data.SystemText.Get(this._labelBuyNumPurchaseBtnTextId,new string[] {this._buyNum.ToString()});			
			this._labelCostNumPurchaseBtn.text 		= costAll.ToString();
		
			// At or over the limit, Plus and Max are disabled. With a limit of 1 or less, Plus,
			// Max and Minus all end up disabled.
			if (this._buyNum >= this._ableBuyNum)
			{
				this.SetEnablePlusBtn(false);
				this._buttonMax.isEnabled = false;
			}
			else
			{
				this.SetEnablePlusBtn(true);
				this._buttonMax.isEnabled = true;
			}

			if (this._buyNum <= 1)
			{
				this.SetEnableMinusBtn(false);
			}
			else
			{
				this.SetEnableMinusBtn(true);
			}
			
			ShopCommonUtility.SetButtonLabelStyle(_buttonMax, _labelBtnMax);

			// Runs after the shared label styling, so the inspector color replaces it on a
			// disabled Max button.
			if (_isOverrideDisableMaxLabelColor && !_buttonMax.isEnabled)
			{
				_labelBtnMax.color = _maxLabelOverrideColor;
			}
		}
	}
}
