/*
 * Builds the guild create-or-edit dialog. A static factory loads and instantiates the prefab and
 * wraps it in a medium DialogBase. One of two Init methods then fills the working fields and the
 * main button's action. Unity calls Start only after that synchronous Init call has returned, so
 * Start can copy those fields into the labels and hook up the selector, name-input and breakup
 * buttons. The two drumroll pickers change _activity and _join, and the main button sends the name
 * label text and both enum values to the server as a create or update task.
 */
using Cute;
using System;
using System.Collections.Generic;
using UnityEngine;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
  public class GuildSettingDialog : MonoBehaviour
  {
    private const int MIN_GUILD_NAME_LENGTH = 2;

    /// <summary>
    /// Panel depth given to the breakup confirmation dialog in CreateBreakupDialog.
    /// </summary>
    private const int DEPTH_BREAKUP_DIALOG = 30;

    [SerializeField]
    private UILabel _labelGuildName;

    [SerializeField]
    private UIInputWizard _inputGuildName;

    [SerializeField]
    private UILabel _labelActivity;

    [SerializeField]
    private UIButton _btnSelectActivity;

    [SerializeField]
    private UILabel _labelJoinCondition;

    [SerializeField]
    private UIButton _btnSelectJoinCondition;

    [SerializeField]
    private UILabel _labelNoticeText;

    [SerializeField]
    private GameObject _rootBreakupObj;

    [SerializeField]
    private UIButton _btnBreakup;

    private DialogBase _dialog;

    private string _guildName;

    private GuildDetailInfo.ActivityType _activity;

    private GuildDetailInfo.JoinConditionType _join;

    /// <summary>
    /// Set only by Init_GuildSetting; create mode hides the breakup button, so this stays null
    /// there.
    /// </summary>
    private Action<NetworkTask.ResultCode> _onSuccessBreakupTask;

    public static void Create_GuildCreate(Action OnSuccessGuildCreate)
    {
      GuildSettingDialog.CreateSettingDialog().Init_GuildCreate(OnSuccessGuildCreate);
    }

    public static void Create_GuildSetting(Action<GuildDetailInfo> OnSuccessUpdateSettings, Action<NetworkTask.ResultCode> OnSuccessBreakupTask, GuildDetailInfo guildDetailInfo)
    {
      GuildSettingDialog.CreateSettingDialog().Init_GuildSetting(OnSuccessUpdateSettings, OnSuccessBreakupTask, guildDetailInfo);
    }

    /// <summary>
    /// Shared first step of both factories: the prefab must carry a GuildSettingDialog component,
    /// and CreateDialog runs before the caller's Init so _dialog is ready for it.
    /// </summary>
    private static GuildSettingDialog CreateSettingDialog()
    {
      GameObject original = Resources.Load("UI/layoutParts/Guild/GuildSettingDialog") as GameObject;
      GuildSettingDialog settingDialog = (UnityEngine.Object.Instantiate((UnityEngine.Object) original) as GameObject).GetComponent<GuildSettingDialog>();
      settingDialog.CreateDialog();
      return settingDialog;
    }

    /// <summary>
    /// Wraps this GameObject in a medium-size closable dialog; every later button, title and
    /// display call goes through _dialog.
    /// </summary>
    private void CreateDialog()
    {
      this._dialog = UIManager.GetInstance().CreateDialogClose(false, false);
      this._dialog.SetSize(DialogBase.Size.M);
      this._dialog.SetObj(this.gameObject);
    }

    /// <summary>
    /// Create mode starts with an empty name, ALL activity and FREE join, and disables the first
    /// button until ValidateGuildNameLength sees at least 2 characters.
    /// </summary>
    private void Init_GuildCreate(Action OnSuccessGuildCreate)
    {
      this._dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
      this._dialog.SetTitleLabel(Data.SystemText.Get("Guild_Find_List_0011"));
      this._dialog.SetButtonText(Data.SystemText.Get("Guild_Find_List_0012"));
      this._dialog.SetButtonDelegate((Action) (() => this.OnClickGuildCreate(OnSuccessGuildCreate)), (Action) null, (Action) null, (Action) null);
      this._guildName = string.Empty;
      this._activity = GuildDetailInfo.ActivityType.ALL;
      this._join = GuildDetailInfo.JoinConditionType.FREE;
      this._labelNoticeText.gameObject.SetActive(true);
      this._dialog.SetButtonDisable(true, false, false, false);
      this._rootBreakupObj.gameObject.SetActive(false);
    }

    /// <summary>
    /// Edit mode copies the guild's current values; unlike create mode, the first button is not
    /// disabled here and keeps the state the dialog gave it until the name input raises a change or
    /// deselect.
    /// </summary>
    private void Init_GuildSetting(Action<GuildDetailInfo> OnSuccessUpdateSettings, Action<NetworkTask.ResultCode> OnSuccessBreakupTask, GuildDetailInfo guildDetailInfo)
    {
      this._dialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
      this._dialog.SetTitleLabel(Data.SystemText.Get("Guild_Profile_0004"));
      this._dialog.SetButtonText(Data.SystemText.Get("Common_0003"));
      this._dialog.SetButtonDelegate((Action) (() => this.OnClickUpdateSettings(OnSuccessUpdateSettings)), (Action) null, (Action) null, (Action) null);
      this._guildName = guildDetailInfo.GuildName;
      this._activity = guildDetailInfo.Activity;
      this._join = guildDetailInfo.JoinCondition;
      this._labelNoticeText.gameObject.SetActive(false);
      this._rootBreakupObj.gameObject.SetActive(true);
      this._onSuccessBreakupTask = OnSuccessBreakupTask;
    }

    /// <summary>
    /// Runs after Init, so the fields it reads already hold the mode's values; each handler list is
    /// cleared before adding, so handlers already on the prefab are replaced rather than stacked.
    /// </summary>
    private void Start()
    {
      this._labelGuildName.text = this._guildName;
      this.SetActivity(this._activity);
      this.SetJoinCondition(this._join);
      this._btnSelectActivity.onClick.Clear();
      this._btnSelectActivity.onClick.Add(new EventDelegate(() => this.OnClickSelectActivity()));
      this._btnSelectJoinCondition.onClick.Clear();
      this._btnSelectJoinCondition.onClick.Add(new EventDelegate(() => this.OnClickSelectJoinCondition()));
      this._inputGuildName.onChange.Clear();
      // Both change and deselect revalidate, so the button state follows typing as well as leaving
      // the field.
      this._inputGuildName.onChange.Add(new EventDelegate(() => this.ValidateGuildNameLength()));
      this._inputGuildName.onDeselect.Clear();
      this._inputGuildName.onDeselect.Add(new EventDelegate(() => this.ValidateGuildNameLength()));
      this._btnBreakup.onClick.Clear();
      this._btnBreakup.onClick.Add(new EventDelegate(() => this.OnClickBreakup()));
    }

    private void OnClickGuildCreate(Action onSuccessGuildCreate)
    {
      GuildCreateTask guildCreateTask = new GuildCreateTask();
      // The name comes from the label, not the input component, and both enums go out as their
      // integer values.
      guildCreateTask.SetParameter(this._labelGuildName.text, (int) this._activity, (int) this._join);
      // The success callback ignores the result code, and no failure handler is passed.
      this.StartCoroutine(Toolbox.NetworkManager.Connect((NetworkTask) guildCreateTask, (Action<NetworkTask.ResultCode>) (code => EventExtension.Call(onSuccessGuildCreate)), (Action<NetworkTask.ResultCode>) null, (Action<int>) null, true, false, true, true));
    }

    private void OnClickUpdateSettings(Action<GuildDetailInfo> OnSuccessUpdateSettings)
    {
      GuildUpdateTask guildUpdateTask = new GuildUpdateTask();
      guildUpdateTask.SetParameter(this._labelGuildName.text, (int) this._activity, (int) this._join);
      // On success the caller receives the DetailInfo of the same task instance this lambda
      // captured.
      this.StartCoroutine(Toolbox.NetworkManager.Connect((NetworkTask) guildUpdateTask, (Action<NetworkTask.ResultCode>) (code => EventExtension.Call<GuildDetailInfo>(OnSuccessUpdateSettings, guildUpdateTask.DetailInfo)), (Action<NetworkTask.ResultCode>) null, (Action<int>) null, true, false, true, true));
    }

    public void ValidateGuildNameLength()
    {
      // Reads the label text: "A" has length 1 and keeps the first button disabled, while "AB"
      // enables it.
      if (this._labelGuildName.text.Length < 2)
        this._dialog.SetButtonDisable(true, false, false, false);
      else
        this._dialog.SetButtonDisable(false, false, false, false);
    }

    private void OnClickSelectActivity()
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
      List<string> activityTextList = GuildDetailInfo.GetActivityTextList();
      // Enum values map to drumroll rows with an offset of one: a stored value of 3 selects row 2,
      // and picking row 0 stores value 1, so the text list must follow the enum order starting at
      // value 1.
      int currentIndex = (int) (this._activity - 1);
      this.CreateDrumrollDialog(Data.SystemText.Get("Guild_Find_List_0002"), activityTextList, currentIndex, i => this.SetActivity((GuildDetailInfo.ActivityType) (i + 1)));
    }

    private void OnClickSelectJoinCondition()
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
      List<string> conditionTextList = GuildDetailInfo.GetJoinConditionTextList();
      // Same one-based mapping as the activity picker.
      int currentIndex = (int) (this._join - 1);
      this.CreateDrumrollDialog(Data.SystemText.Get("Guild_Find_List_0003"), conditionTextList, currentIndex, i => this.SetJoinCondition((GuildDetailInfo.JoinConditionType) (i + 1)));
    }

    private void CreateDrumrollDialog(string titleLabel, List<string> textList, int currentIndex, Action<int> onUpdateIndex)
    {
      // Hides the settings dialog while the drumroll is open; both drumroll exits call ReOpen to
      // show it again.
      this._dialog.SetDisp(false);
      int selectedIndex = currentIndex;
      // The selection is tracked in the captured local 'selectedIndex' and committed only when the decision
      // button is pressed.
      DialogBase dia = DrumrollDialog.Create(textList, currentIndex, i => selectedIndex = i, null, null, "");
      dia.SetTitleLabel(titleLabel);
      dia.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);
      dia.onPushButton1 = () =>
      {
        // The setter runs only when the row changed, so confirming the same row leaves the field
        // and label untouched.
        if (selectedIndex != currentIndex)
          EventExtension.Call<int>(onUpdateIndex, selectedIndex);
        this._dialog.ReOpen(true);
        dia.InactiveBackView();
      };
      // Dismissing without a choice discards selectedIndex and only restores the settings dialog.
      dia.onCloseWithoutSelect = () =>
      {
        this._dialog.ReOpen(true);
        dia.InactiveBackView();
      };
    }

    /// <summary>
    /// Keeps the field and its label in step; the field is what the create and update tasks send.
    /// </summary>
    private void SetActivity(GuildDetailInfo.ActivityType type)
    {
      this._activity = type;
      this._labelActivity.text = GuildDetailInfo.GetActivityText(type);
    }

    private void SetJoinCondition(GuildDetailInfo.JoinConditionType type)
    {
      this._join = type;
      this._labelJoinCondition.text = GuildDetailInfo.GetJoinConditionText(type);
    }

    private void OnClickBreakup()
    {
      GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE, false);
      this.CreateBreakupDialog();
    }

    /// <summary>
    /// Builds a small confirmation dialog in which only the first, red button has a handler.
    /// </summary>
    private void CreateBreakupDialog()
    {
      DialogBase dia = UIManager.GetInstance().CreateDialogClose(false, false);
      dia.SetTitleLabel(Data.SystemText.Get("Common_0021"));
      dia.SetText(Data.SystemText.Get("Guild_Member_0019"), false);
      dia.SetSize(DialogBase.Size.S);
      dia.SetPanelDepth(DEPTH_BREAKUP_DIALOG, false);
      dia.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
      dia.SetButtonText(Data.SystemText.Get("Guild_Member_0020"));
      dia.onPushButton1 = () =>
      {
        // Starts the breakup task on this component and then closes the settings dialog; on
        // success the caller's breakup callback receives the result code.
        this.StartCoroutine(Toolbox.NetworkManager.Connect((NetworkTask) new GuildBreakupTask(), this._onSuccessBreakupTask, (Action<NetworkTask.ResultCode>) null, (Action<int>) null, true, false, true, true));
        this._dialog.Close();
      };
    }
  }
}
