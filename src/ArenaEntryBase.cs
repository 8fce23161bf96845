/*
 * Drives an arena or competition entry panel. Once the my-page request has finished, a coroutine
 * running on UIManager wires the entry and resume buttons, shows one of them, and greys or
 * restores the headline widgets. Subclasses fill the protected flags, text and delegates, and
 * implement EntryDialogCreate to populate the instantiated dialog. EntryBaseInit must run before
 * the first refresh, because UpdateEntryResumeButton reads the headline arrays it fills.
 */
using System;
using System.Collections;
using Cute;
using Wizard;

public abstract class ArenaEntryBase : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	protected UnityEngine.GameObject ArenaEntryDialog;
	
	[UnityEngine.SerializeField]
	protected UnityEngine.GameObject CompetitionEntryDialog;

	[UnityEngine.SerializeField]
	protected UIButton ButtonEntry;
	
	[UnityEngine.SerializeField] 
	protected UIButton ButtonResume;
	
	[UnityEngine.SerializeField]
	protected UnityEngine.GameObject HeadLineObject;
	
	private UIWidget[]          _headlineWidgetArray;
	private UnityEngine.Color[] _headlineWidgetDefaultColorArray;
	/// <summary>
	/// Kept so OnDestroy can stop the coroutine, which runs on UIManager and would otherwise
	/// outlive this panel.
	/// </summary>
	private UnityEngine.Coroutine _initCoroutine;

	protected bool _isFreeEntry;
	protected bool _isCompetition;
	
	protected string[] _labelsText;
	protected string _entryDialogTitleText;

	/// <summary>
	/// Behaviour hooks: _entryFunc, when set, replaces the whole default entry click;
	/// _freeEntryFunc is used only when _isFreeEntry is true; _isJoinFunc decides which button is
	/// shown.
	/// </summary>
	protected System.Action          _initFunc;
	protected System.Action          _resumeFunc;
	protected System.Func<bool>      _isJoinFunc;
	protected System.Action          _freeEntryFunc;
	protected System.Action          _freeBattleFunc;
	protected System.Func<bool>      _isFreeBattleCompetition;
	protected System.Action          _entryFunc;
	
	/// <summary>
	/// Factor applied to each RGB channel of the headline widgets while joined.
	/// </summary>
	private const float GLAY_SCALE = 0.33f;

	protected abstract void EntryDialogCreate(UnityEngine.GameObject inDialog);

	protected virtual void EntryBaseInit(UnityEngine.GameObject costRootObject)
	{
		// Caches every UIWidget under the given root together with its starting colour, so the
		// dimming can later be undone exactly.
		_headlineWidgetArray             = costRootObject.transform.GetComponentsInChildren<UIWidget>();
		_headlineWidgetDefaultColorArray = new UnityEngine.Color[_headlineWidgetArray.Length];
		for(var i = 0; i < _headlineWidgetArray.Length; i++)
		{
			_headlineWidgetDefaultColorArray[i] = _headlineWidgetArray[i].color;
		}
	}

	private void OnEnable()
	{
		UpdateMenu();
	}

	private void OnDestroy()
	{
		if (_initCoroutine != null)
			UIManager.GetInstance().StopCoroutine(_initCoroutine);
	}

	/// <summary>
	/// メニュー情報更新
	/// </summary>
	public void UpdateMenu()
	{
		_initCoroutine = UIManager.GetInstance().StartCoroutine(_InitCoroutine());
	}

	protected virtual IEnumerator _InitCoroutine()
	{
		// Polls once per frame until the my-page request has finished.
		while (!MyPageMenu.IsMyPageRequestEnd)
		{
			yield return null;
		}

		if (_initFunc != null)
		{
			_initFunc();
		}
		// Clearing first keeps repeated UpdateMenu calls from stacking duplicate handlers.
		ButtonEntry.onClick.Clear();
		ButtonEntry.onClick.Add(
			new EventDelegate(
				() =>
				{
					GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
					if (_entryFunc != null)
					{
						_entryFunc();
						return;
					}
					
					if (_isFreeEntry)
					{
						_freeEntryFunc();
						return;
					}

					// Competitions that charge an entry cost get the large dialog; everything else
					// gets the normal size.
					DialogBase.Size size = Wizard.Data.ArenaData.CompetitionData.CostType == ArenaCompetition.EntryCostType.EntryWithCost ?
						DialogBase.Size.Large : DialogBase.Size.Normal;
					
					DialogBase popup = UIManager.GetInstance().CreateDialogClose();
					popup.SetSize(size);
					popup.SetTitleLabel(_entryDialogTitleText);

					UnityEngine.GameObject dialog = UnityEngine.Object.Instantiate(_isCompetition ? CompetitionEntryDialog : ArenaEntryDialog);
					EntryDialogCreate(dialog);

					// Opening a paid competition's entry dialog records its id as the latest seen,
					// then clears the competition badge in data, in the footer and through the
					// subclass hook.
					if (_isCompetition && Wizard.Data.ArenaData.CompetitionData.CostType == ArenaCompetition.EntryCostType.EntryWithCost)
					{
						PlayerPrefsWrapper.SetValue(PlayerPrefsWrapper.COMPETITION_JOIN_BUTTON_LATEST_ID,Wizard.Data.ArenaData.CompetitionData.CompetitionId);
						Wizard.Data.MyPageNotifications.data.IsCompetitionBadge = false;
						UIManager.GetInstance()._Footer.UpdateArenaBadgeIcon();
						UpdateCompetitionEntryBadge();
					}
					
					// ArenaEntryDialogBase checks and closes this popup from its buttons, so it is
					// assigned right after instantiation.
					dialog.GetComponent<ArenaEntryDialogBase>().ParentDialog = popup;
					
					popup.SetObj(dialog.gameObject);
					
					DialogBase.ButtonLayout type = DialogBase.ButtonLayout.CloseBtn;
					popup.SetButtonLayout(type);
				}));
		
		ButtonResume.onClick.Clear();
		ButtonResume.onClick.Add(
			new EventDelegate(
				() =>
				{
					_resumeFunc();
				}));
		
		UpdateEntryResumeButton();

	}

	protected virtual void UpdateCompetitionEntryBadge()
	{
		
	}
	
	protected virtual void UpdateEntryResumeButton()
	{
		
		// Exactly one of entry and resume is visible. When joined, each channel is scaled, so a
		// red of 0.9 becomes 0.297; otherwise the cached colours are restored.
		var isJoin = _isJoinFunc();
		ButtonEntry.gameObject.SetActive(!isJoin);
		ButtonResume.gameObject.SetActive(isJoin);

		if (isJoin)
		{
			for(var i = 0; i < _headlineWidgetArray.Length; i++)
			{
				_headlineWidgetArray[i].color = new UnityEngine.Color(
					_headlineWidgetDefaultColorArray[i].r * GLAY_SCALE,
					_headlineWidgetDefaultColorArray[i].g * GLAY_SCALE,
					_headlineWidgetDefaultColorArray[i].b * GLAY_SCALE,
					255);
			}
		}
		else
		{
			for(var i = 0; i < _headlineWidgetArray.Length; i++)
			{
				_headlineWidgetArray[i].color = _headlineWidgetDefaultColorArray[i];
			}
		}
		
	}

}
