/*
 * Sets up the 2pick entry view on top of ArenaEntryBase. Awake runs the initialisation, which
 * installs this view's init, resume and join-check callbacks and its dialog title. Entry opens a
 * TwoPickEntryDialog, while resume goes straight to the 2pick scene without payment.
 */
using UnityEngine;

/// <summary>
/// 2pick Entry View.
/// </summary>
public class TwoPickEntry : ArenaEntryBase
{
	[SerializeField]
	protected UILabel[] labels;

    /// <summary>
    /// 起動
    /// </summary>
    void Awake()
    {
        EntryBaseInit(HeadLineObject);
    }

    /// <summary>
    /// The base initialisation runs first, and then the title and callbacks are set.
    /// </summary>
    protected override void EntryBaseInit(GameObject costRootObject)
	{
        base.EntryBaseInit(costRootObject);

        var st = Wizard.Data.SystemText;
		_entryDialogTitleText	= st.Get("Dia_Arena_001_Title");

        // The lambdas bind this instance's private methods so that the base class can call them
        // through its delegate fields.
        _initFunc = () => Init();
        _resumeFunc = () => Resume();
        _isJoinFunc = () => IsJoin();
    }

    protected override void EntryDialogCreate(GameObject inDialogObject)
	{
		inDialogObject.AddComponent<TwoPickEntryDialog>();
    }


    // 再開処理
    void Resume()
    {
        // タッチしました音の再生
        GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
        TwoPickUI.mode = TwoPickUI.eARENA_MODE.TWOPICK;
        // A resumed run sets the pay type to None before the scene change, so no payment method is
        // carried over.
        TwoPickUI.payType = ArenaData.eARENA_PAY.None;
        UIManager.GetInstance().ChangeViewScene(UIManager.ViewScene.TwoPick);
    }

    bool IsJoin()
    {
        return Wizard.Data.ArenaData.TwoPickData.isJoin;
    }

    void Init()
    {
		string[] textIDs = {
			"Arena_Load_0001",
			"Arena_Load_0002",
			"Arena_Load_0003"
		};

		// labels must hold at least three entries, one per text ID in order, or indexing throws.
		for(int i = 0; i < textIDs.Length; ++i)
			labels[i].text = Wizard.Data.Master.GetArenaText(textIDs[i]);
    }
}
