/*
 * Builds a three-currency entry dialog. Start fills labels from the sibling ArenaEntryDialogData
 * and wires the ticket, rupy and crystal buttons. Each button opens a confirmation popup holding
 * an ArenaBuyDialog, whose confirm button calls Entry, and records the chosen currency in
 * _payType. Subclasses supply text ids, the ticket sprite, the ticket count and the cost data
 * through Init, GetTicketNum and GetEntryData. ParentDialog must be set before any button is
 * pressed, because every click checks its scene and Entry closes it.
 */
using Cute;
using UnityEngine;
using Wizard;

public abstract class ArenaEntryDialogBase : MonoBehaviour
{
	private const int CHECK_DIALOG_DEPTH = 10;
	
    ArenaEntryDataBase _entryData;
    ArenaEntryDialogData _dialogData;

    public DialogBase ParentDialog { get; set; }

    /// <summary>
    /// Set when a confirmation popup opens, so the last popup opened wins: opening ticket,
    /// cancelling, then opening rupy leaves Rupy.
    /// </summary>
    protected ArenaData.eARENA_PAY _payType;
    
    public bool        IsCompetition;
    
    protected string _mainTextId;
    protected string _ticketSpriteName;
    protected string _arenaNameTextId;
    
    /// <summary>
    /// Sound played by the confirm button of each confirmation popup; subclasses may replace it.
    /// </summary>
    protected Se.TYPE _entryButtonSe = Se.TYPE.SYS_BTN_DECIDE_TRANS;

    protected abstract void Init();

    protected abstract int GetTicketNum();
    
    protected abstract ArenaEntryDataBase GetEntryData();

    void Start()
    {
	    // Init runs first, so whatever it assigns is in place before the costs and text ids below
	    // are read.
	    Init();
	    _entryData = GetEntryData();
	    
	    _dialogData = GetComponent<ArenaEntryDialogData>();

        SystemText systemText = Wizard.Data.SystemText;
        //メインテキスト

        if (_dialogData._mainText != null)
        {
            _dialogData._mainText.text = systemText.Get(_mainTextId);
        }


        //チケットボタン表示
        if (_dialogData._ticketHaveTitle != null)
        {
            // The ticket block is present only when its title label is assigned; the other ticket
            // labels, the sprite and the button are then used without checks.
            _dialogData._ticketHaveTitle.text = systemText.Get("Arena_0037");
            _dialogData._ticketHaveNum.text = GetTicketNum().ToString();
            _dialogData._ticketHaveUnit.text = systemText.Get("Common_0117");

            _dialogData._ticketButtonTitle.text = systemText.Get("Arena_0004");
            _dialogData._ticketButtonSubTitle.text = systemText.Get("Arena_0038");
            _dialogData._ticketButtonUseNum.text = _entryData.ticketCost.ToString();
            
            _dialogData._ticketSprite.spriteName = _ticketSpriteName;
            
            _dialogData._ticketButton.onClick.Add(
                new EventDelegate(() =>
                {
                    // Clicks act only while the parent dialog is in its WAIT scene; in any other
                    // scene they are ignored.
                    if (ParentDialog.GetNowScene() == DialogBase.DialogScene.WAIT)
                    {
                        OnClickTicketEntryButton();
                    }
                })
            );
        }

        //ルピーボタン
        if (_dialogData._rupyHaveTitle != null)
        {

            // Same optional pattern as the ticket block, keyed on the rupy title label.
            _dialogData._rupyHaveTitle.text = systemText.Get("Shop_0065");
            _dialogData._rupyHaveNum.text = PlayerStaticData.UserRupyCount.ToString();
            _dialogData._rupyHaveUnit.text = systemText.Get("Common_0120");

            _dialogData._rupyButtonTitle.text = IsCompetition ? systemText.Get("Competition_0067") : systemText.Get("Arena_0036");
            _dialogData._rupyButtonSubTitle.text = systemText.Get("Shop_0062");
            _dialogData._rupyButtonUseNum.text = _entryData.rupyCost.ToString();
            _dialogData._rupyButton.onClick.Add(
                new EventDelegate(() =>
                {
                    if (ParentDialog.GetNowScene() == DialogBase.DialogScene.WAIT)
                    {
                        OnClickRupyEntryButton();
                    }
                })
            );
        }


        //クリスタルボタン表示
        _dialogData._crystalHaveTitle.text = systemText.Get("Shop_0064");
        // The crystal block has no null check, so its labels and button must always be assigned.
        _dialogData._crystalHaveNum.text = PlayerStaticData.UserCrystalCount.ToString();
        _dialogData._crystalHaveUnit.text = systemText.Get("Common_0116");

        _dialogData._crystalButtonTitle.text = IsCompetition ? systemText.Get("Competition_0046") : systemText.Get("Arena_0023");
        _dialogData._crystalButtonSubTitle.text = systemText.Get("Shop_0061");
        _dialogData._crystalButtonUseNum.text = _entryData.crystalCost.ToString();
        
        //ルピーかチケットの所持数が足りなかった場合、それぞれのボタンをグレーアウトする
        if (_entryData.ticketCost > GetTicketNum())
        {
	        // A button is greyed out only when the cost exceeds what is owned: cost 2 with 1
	        // ticket disables it, but cost 2 with 2 does not. Crystal is never greyed here; its
	        // shortage is handled on click.
	        SetButtonDisable(_dialogData._ticketButton, _dialogData._ticketButtonTitle);
        }
        if (_entryData.rupyCost > PlayerStaticData.UserRupyCount)
        {
	        SetButtonDisable(_dialogData._rupyButton, _dialogData._rupyButtonTitle);
        }

		_dialogData._crystalButton.onClick.Add(
			new EventDelegate(() =>
			{
				if (ParentDialog.GetNowScene() == DialogBase.DialogScene.WAIT)
				{
					OnClickCrystalEntryButton();
				}
			})
		);
    }
    
    private void SetButtonDisable(UIButton in_Button, UILabel in_Label)
    {
	    // A zero tween duration keeps the colour change to the disabled state from being animated.
	    in_Button.GetComponent<UIButton>().isEnabled = false;
	    in_Label.color = LabelDefine.TEXT_COLOR_BUTTON_DISABLE;
	    in_Button.GetComponent<TweenColor>().duration = 0f;
    }

	void OnClickTicketEntryButton()
	{
		// Counts are read at click time, so the popup shows current holdings rather than those
		// seen in Start.
		int haveTicket = GetTicketNum();

		SystemText systemText = Wizard.Data.SystemText;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		
		DialogBase popup = UIManager.GetInstance().CreateDialogClose();
		popup.SetTitleLabel(systemText.Get("Arena_0005"));
		popup.SetPanelDepth(10, false);

		ArenaBuyDialog dialogData = Object.Instantiate(_dialogData.BuyDialogObject).GetComponent<ArenaBuyDialog>();
		popup.SetObj(dialogData.gameObject);
		dialogData.SetTicketConfirmDialog(_entryData.ticketCost, haveTicket,_arenaNameTextId, _ticketSpriteName);

        popup.onPushButton1 = Entry;
		popup.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		popup.SetButtonText(systemText.Get("Dia_Arena_003_Button"));
		popup.ClickSe_Btn1 = _entryButtonSe;
		
        _payType = ArenaData.eARENA_PAY.Ticket;
        
	}

	void OnClickCrystalEntryButton()
	{
		// Crystal entry checks loot-box regulation first, then shortage; either case opens its own
		// popup and returns without setting _payType.
		if (PlayerStaticData.IsLootBoxRegulation(_entryData.LootBoxType))
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
			LootBoxDialogUtility.CreateLootBoxRegulationDialog(_entryData.LootBoxType);
			return;
		}
		
		if (_entryData.crystalCost > PlayerStaticData.UserCrystalCount)
		{
			// Confirming the shortage popup also closes the entry dialog.
			ShopCommonUtility.CreateCrystalShortagePopup().onPushButton1 += () => { ParentDialog.Close(); };
			return;
		}

		int haveCrystal = PlayerStaticData.UserCrystalCount;

		SystemText systemText = Wizard.Data.SystemText;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
		
		DialogBase popup = UIManager.GetInstance().CreateDialogClose();
		popup.SetTitleLabel(systemText.Get("Arena_0005"));
		popup.SetPanelDepth(10, false);

		ArenaBuyDialog dialogData = Object.Instantiate(_dialogData.BuyDialogObject).GetComponent<ArenaBuyDialog>();
		popup.SetObj(dialogData.gameObject);

		// Expiry info is passed only to the crystal confirmation.
		var expiryInfo = _entryData.ExpirtyInfo;
		
		dialogData.SetClystalConfirmDialog(_entryData.crystalCost, haveCrystal,_arenaNameTextId, expiryInfo);
				
		string btnText = IsCompetition ? systemText.Get("Competition_0036") : systemText.Get("Dia_Arena_004_Button");
		popup.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		popup.SetButtonText(btnText);
		popup.ClickSe_Btn1 = _entryButtonSe;
		
		popup.onPushButton1 = Entry;
        _payType = ArenaData.eARENA_PAY.Crystal;


	}
	
	void OnClickRupyEntryButton()
	{
		
		int haveRupy = PlayerStaticData.UserRupyCount;

		SystemText systemText = Wizard.Data.SystemText;
		GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);

		DialogBase popup = UIManager.GetInstance().CreateDialogClose();
		
		popup.SetTitleLabel(systemText.Get("Arena_0005"));
		popup.SetPanelDepth(10, false);

		ArenaBuyDialog dialogData = Object.Instantiate(_dialogData.BuyDialogObject).GetComponent<ArenaBuyDialog>();
		popup.SetObj(dialogData.gameObject);
		dialogData.SetRupyConfirmDialog(_entryData.rupyCost, haveRupy, _arenaNameTextId);
		
		popup.onPushButton1 = Entry;
		popup.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
		
		string btnText = IsCompetition ? systemText.Get("Competition_0036") : systemText.Get("Dia_Arena_005_Button");
		popup.SetButtonText(btnText);
		popup.ClickSe_Btn1 = _entryButtonSe;

		_payType = ArenaData.eARENA_PAY.Rupy;
	}


	protected virtual void Entry()
	{
		// The base behaviour only closes the parent dialog without a selection; overrides can read
		// _payType to learn which currency was confirmed.
		ParentDialog.CloseWithoutSelect();
	}


}
