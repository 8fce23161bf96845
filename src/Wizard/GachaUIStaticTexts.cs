/*
 * Fills the fixed captions of the gacha screen's buttons, headers and holdings labels from the
 * system text table, once, in Start. Every label field must be assigned in the inspector, because
 * each is written without a null check.
 */
using static Wizard.Data;
using UnityEngine;

namespace Wizard
{
	// チケットガチャ専用のUI要素の文言を更新するスクリプト.
	public class GachaUIStaticTexts : MonoBehaviour 
	{
		[SerializeField]
		private UILabel 	m_LabelTicketBuy;
		[SerializeField]
		private UILabel 	m_LabelRupyBuy;		
		[SerializeField]
		private UILabel 	m_LabelCrystalBuy;
		
		// ガチャ確率ボタンのラベル.
		[SerializeField]
		private UILabel	 	m_LabelGachaRateBtn;
		
		// デイリーボタンのラベル.
		[SerializeField]
		private UILabel	 	m_LabelDailyBtn;
		
		[SerializeField]
		private UILabel	 	m_LabelDailyBtnCost;	// デイリーの下にある、使用するもの
		
		// 「もう一度引くボタン」のラベル.
		[SerializeField]
		private UILabel	 	m_LabelAutoBtn;
		
		// 「結果確認ボタン」のラベル.
		[SerializeField]
		private UILabel	 	m_LabelOkBtn;
				
		// 「スキップボタン」のラベル.
		[SerializeField]
		private UILabel	 	m_LabelSkipBtn;
				
		[SerializeField]
		private UILabel	 	m_LabelHeadTitleTicket;	
		[SerializeField]
		private UILabel	 	m_LabelHeadTitleRupy;	
		[SerializeField]
		private UILabel	 	m_LabelHeadTitleCrystal;	
		[SerializeField]
		private UILabel	 	m_LabelHeadHaveTicket;	
		[SerializeField]
		private UILabel	 	m_LabelHeadHaveRupy;	
		[SerializeField]
		private UILabel	 	m_LabelHeadHaveCrystal;		
			
		void Start () 
		{
			// Cached once for the many lookups below.
			SystemText st = Data.SystemText;

			this.m_LabelGachaRateBtn.text	= st.Get("Shop_0004");
			this.m_LabelDailyBtn.text		= st.Get("Shop_0049");
			// Uses the same text id as the crystal cost name on the buy-count popup's purchase
			// button.
			this.m_LabelDailyBtnCost.text	= st.Get("Shop_0061");
			this.m_LabelAutoBtn.text		= st.Get("Shop_0024");

			this.m_LabelOkBtn.text			= st.Get("Common_0004");
			this.m_LabelSkipBtn.text		= st.Get("Scenario_0003");
			
			// 使う数.
			string BuyText 					= st.Get("Shop_0095");
			
			// One shared "amount to use" caption goes to all three payment types.
			this.m_LabelTicketBuy.text		= BuyText;
			this.m_LabelRupyBuy.text		= BuyText;
			this.m_LabelCrystalBuy.text		= BuyText;
			
			this.m_LabelHeadTitleTicket.text	= st.Get("Shop_0096");
			this.m_LabelHeadTitleRupy.text		= st.Get("Shop_0097");
			this.m_LabelHeadTitleCrystal.text	= st.Get("Shop_0098");
			
			// These ids match the holdings captions that the buy-count popup uses for tickets,
			// crystals and rupies.
			this.m_LabelHeadHaveTicket.text		= st.Get("Shop_0063");	// いま持っているチケット.
			this.m_LabelHeadHaveCrystal.text	= st.Get("Shop_0064");	// いま持っているクリスタル.
			this.m_LabelHeadHaveRupy.text		= st.Get("Shop_0065");	// いま持っているルピー.
		}
	}
}
