/*
 * Shows the current guild's profile tab. On open it refreshes guild info, loads the emblem
 * texture, fills the labels, and shows the edit buttons only to the leader. For a leader it also
 * fetches the allowed emblem IDs and builds a hidden emblem picker that the select-emblem dialog
 * reuses. Emblem, setting and description changes each send a network task, store the returned
 * details in the shared guild info, then redraw. The loaded emblem asset paths are tracked so that
 * the previous group is released after a new one loads, and all of them are released on close.
 */
using Cute;
using Wizard.Scripts.Network.Data.TaskData.Guild;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Wizard
{
	public class GuildInfomation : GuildCategoryBase
	{
		[SerializeField]
		private UITexture _textureEmblem = null;

		[SerializeField]
		private UILabel _labelGuildName = null;

		[SerializeField]
		private UILabel _labelMemberNum = null;

		[SerializeField]
		private UILabel _labelActivity = null;

		[SerializeField]
		private UILabel _labelJoinCondition = null;

		[SerializeField]
		private UILabel _labelGuildId = null;

		[SerializeField]
		private UIButton _btnGuildIdCopy = null;

		[SerializeField]
		private UIButton _btnSelectEmblem = null;

		[SerializeField]
		private UIButton _btnSettingGuild = null;

		[SerializeField]
		private UILabel _labelDescription = null;

		[SerializeField]
		private UIButton _btnEditDiscription = null;

		[SerializeField]
		private GameObject _editDiscriptionDialogPrefab = null;

		[SerializeField]
		private FilteringImageSelection _emblemSelectionPrefab = null;

		/// <summary>
		/// Picker instance built from the prefab. It stays null for non-leaders, which is why
		/// CloseCategory checks it before resetting.
		/// </summary>
		private FilteringImageSelection _emblemSelection = null;

		/// <summary>
		/// Asset paths currently loaded for the emblem. LoadEmblemImage adds at most one path per
		/// run, after releasing the earlier ones.
		/// </summary>
		private List<string> _loadedEmblemResourceList = new List<string>();

		/// <summary>
		/// True while an emblem update request is pending, so the dialog's close handler does not
		/// restore the old selection before the result arrives. It is cleared on both success and
		/// error.
		/// </summary>
		private bool _isChangingEmblem = false;

		/// <summary>
		/// The callback runs only after the info is drawn and, for a leader, after the emblem list
		/// has loaded. If the guild status is not JOINING it is never called.
		/// </summary>
		public override void OpenCategory(System.Action onOpenFinCallBack)
		{
			InitButton();

			UpdateGuildInfomation(() =>
			{
				if(_guildManager.GuildInfo.OwnRole == GuildMemberInfo.RoleType.LEADER)
				{
					InitSelectEmblemDialog(onOpenFinCallBack);
				}
				else
				{
					EventExtension.Call(onOpenFinCallBack);
				}
			});
		}

		public override void ReadyCloseCategory()
		{
		}

		public override void CloseCategory()
		{
			UnloadEmblemImage();

			if(_emblemSelection != null)
			{
				// The reset runs on UIManager's coroutine runner because this object is destroyed
				// on the next line, and a coroutine owned by it would stop with it.
				UIManager.GetInstance().StartCoroutine(ResetImageSelection());
			}

			Destroy(this.gameObject);
		}

		private void InitButton()
		{
			// Clearing first keeps repeated opens from stacking duplicate handlers.
			_btnGuildIdCopy.onClick.Clear();
			_btnGuildIdCopy.onClick.Add(new EventDelegate(() => OnClickCopyGuildIddBtn()));

			_btnSelectEmblem.onClick.Clear();
			_btnSelectEmblem.onClick.Add(new EventDelegate(() => OnClickSelectEmblemBtn()));

			_btnSettingGuild.onClick.Clear();
			_btnSettingGuild.onClick.Add(new EventDelegate(() => OnClickSettingGuildBtn()));

			_btnEditDiscription.onClick.Clear();
			_btnEditDiscription.onClick.Add(new EventDelegate(() => OnClickEditDiscriptionBtn()));
		}

		private void InitSelectEmblemDialog(System.Action onFinish = null)
		{
			var task = new GuildEmblemListTask();

			StartCoroutine(
				Toolbox.NetworkManager.Connect(task,
				(result) =>
				{
					CreateEmblemSelection();
					InitEmblemSelection(task.GuildEmblemIdList);

					EventExtension.Call(onFinish);
				}));
		}

		private void CreateEmblemSelection()
		{
			_emblemSelection = NGUITools.AddChild(this.gameObject, _emblemSelectionPrefab.gameObject).GetComponent<FilteringImageSelection>();
			_emblemSelection.gameObject.SetActive(false);
		}

		private void InitEmblemSelection(List<long> guildEmblemIdList)
		{
			var resourceMgr = Toolbox.ResourcesManager;

			// Keeps master emblems whose id is in the server list. Ids with no master entry are
			// dropped.
			var emblemList = Data.Master.EmblemMgr.GetList().Where(emblem => guildEmblemIdList.Contains(emblem._id)).ToList();
			// Sorting by id gives the series a stable order.
			var categoryList = Data.Master.EmblemCategoryIdDic.Values.OrderBy(category => category.Id).ToList();

			_emblemSelection.Initialize(emblemList.Count, categoryList.Count);

			var seriesCount = categoryList.Count;

			for(var index = 0; index < seriesCount; index++)
			{
				var category = categoryList[index];

				_emblemSelection.AddSeries(category.Id, category.Name);
			}

			var itemCount = emblemList.Count;

			for(var index = 0; index < itemCount; index++)
			{
				var emblem = emblemList[index];
				var emblemId = emblem._id.ToString();

				// Each item's key is the emblem id as a string, which OnClickChangeEmblemBtn
				// parses back. The new and favourite state come from the emblem, and UnsetNew is
				// handed to the picker to clear the new flag.
				_emblemSelection.AddItem(emblemId, emblem._categoryId, true,
					resourceMgr.GetAssetTypePath(emblemId, ResourcesManager.AssetLoadPathType.Emblem_M),
					resourceMgr.GetAssetTypePath(emblemId, ResourcesManager.AssetLoadPathType.Emblem_M, true), false, emblem._name,
					null, () => emblem.IsNew, () => Data.Master.EmblemMgr.UnsetNew(emblem._id), null, null, emblem.IsFavorite);
			}

			// Preselects the current emblem using the same string key format as AddItem.
			_emblemSelection.SelectItemWithKey(_guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString());
		}

		private IEnumerator ResetImageSelection()
		{
			// The inner reset also runs on UIManager, and the loop waits on IsDuringReset until it
			// ends.
			UIManager.GetInstance().StartCoroutine(_emblemSelection.Reset());

			while(_emblemSelection.IsDuringReset)
			{
				yield return null;
			}
		}

		private void UpdateGuildInfomation(System.Action onFinish = null)
		{
			_guildManager.UpdateGuildInfo(() =>
			{
				// ギルドに所属していない
				if(_guildManager.GuildInfo.GuildStatus != GuildInfo.eGUILD_STATUS.JOINING)
				{
					// Stops here, so no loading indicator is shown, nothing is drawn and onFinish
					// never runs.
					ErrorDialog.Dialog.Create(4467);
					return;
				}

				// This indicator is closed in the load callback once the labels are filled.
				UIManager.GetInstance().createInSceneCenterLoading(false);

				StartCoroutine(LoadEmblemImage(() =>
				{
					SetGuildInfomation();
					SetGuildDescription();
					SetButtonActive();

					UIManager.GetInstance().closeInSceneCenterLoading();

					EventExtension.Call(onFinish);
				}));
			});
		}

		private IEnumerator LoadEmblemImage(System.Action callBack = null)
		{
			var resourceList = new List<string>();

			var resourcePath = Toolbox.ResourcesManager.GetAssetTypePath(
								_guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString(),
								ResourcesManager.AssetLoadPathType.Emblem_M);

			// The load is skipped when the path is already loaded, for example when redrawing
			// after a description edit with the same emblem.
			if(_loadedEmblemResourceList.Contains(resourcePath) == false)
			{
				resourceList.Add(resourcePath);
			}

			if(resourceList.Count > 0)
			{
				yield return StartCoroutine(Toolbox.ResourcesManager.LoadAssetGroupAsync(resourceList));

				// Releasing after the new load but before recording it drops only the previous
				// emblem. Example: list [3], switch to 7, load 7, release [3], list becomes [7].
				UnloadEmblemImage();

				_loadedEmblemResourceList.AddRange(resourceList);
			}

			EventExtension.Call(callBack);
		}

		private void UnloadEmblemImage()
		{
			if(_loadedEmblemResourceList.Count > 0)
			{
				Toolbox.ResourcesManager.RemoveAssetGroup(_loadedEmblemResourceList);
				_loadedEmblemResourceList.Clear();
			}
		}

		private void SetGuildInfomation()
		{
			var detail = _guildManager.GuildInfo.DetailInfo;

			var emblemTexturePath = Toolbox.ResourcesManager.GetAssetTypePath(detail.GuildEmblemId.ToString(),
							ResourcesManager.AssetLoadPathType.Emblem_M, true);

			// Both redraw paths that load emblems call this after LoadEmblemImage has finished, so
			// the emblem group is loaded before the texture is read.
			_textureEmblem.mainTexture = Toolbox.ResourcesManager.LoadObject(emblemTexturePath) as Texture;
			_labelGuildName.text       = detail.GuildName;
			_labelMemberNum.text       = Data.SystemText.Get("Guild_0005", detail.MemberNum.ToString(), _guildManager.GuildInfo.Common.MaxMemberNum.ToString());
			_labelActivity.text        = detail.GetActivityText();
			_labelJoinCondition.text   = detail.GetJoinConditionText();
			// Groups digits with commas and then swaps them for spaces. For example, 123456789
			// becomes "123,456,789" and then "123 456 789" before GetUserIDHidden.
			_labelGuildId.text         = VideoHostingUtil.GetUserIDHidden(string.Format("{0:#,0}", _guildManager.GuildInfo.DetailInfo.GuildId).Replace(",", " "));
		}

		private void SetGuildDescription()
		{
			var detail = _guildManager.GuildInfo.DetailInfo;

			_labelDescription.text = detail.Description;
		}

		private void SetButtonActive()
		{
			if(_guildManager.GuildInfo.OwnRole == GuildMemberInfo.RoleType.LEADER)
			{
				_btnGuildIdCopy.gameObject.SetActive(true);
				_btnSelectEmblem.gameObject.SetActive(true);
				_btnSettingGuild.gameObject.SetActive(true);
				_btnEditDiscription.gameObject.SetActive(true);
			}
			else
			{
				// Non-leaders keep only the copy button.
				_btnGuildIdCopy.gameObject.SetActive(true);
				_btnSelectEmblem.gameObject.SetActive(false);
				_btnSettingGuild.gameObject.SetActive(false);
				_btnEditDiscription.gameObject.SetActive(false);
			}
		}

		private void OnClickCopyGuildIddBtn()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// Copies the plain id, without the digit grouping shown in the label.
			NativePluginWrapper.SetStringToClipboard(_guildManager.GuildInfo.DetailInfo.GuildId.ToString());
			UIManager.GetInstance().CreateConfirmationDialog(
				Data.SystemText.Get("Guild_Profile_0002")
			);
		}

		private void OnClickSelectEmblemBtn()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			ShowSelectEmblemDialog();
		}

		private void ShowSelectEmblemDialog()
		{
			// Reset on each open, so a flag left from an earlier dialog cannot block the close
			// handler.
			_isChangingEmblem = false;

			var dialog = DialogBase.CreateFilteringImageSelectionDialog(_emblemSelection, "Profile_0004");
			dialog.onPushButton1 += () => OnClickChangeEmblemBtn();
			// Closing without a pending change reselects the current emblem, discarding an
			// unconfirmed pick.
			dialog.OnClose += () =>
			{
				if(_isChangingEmblem == false)
				{
					OnCloseSelectEmblemDialog();
				}
			};
		}

		private void OnClickChangeEmblemBtn()
		{
			var emblemId = _emblemSelection.GetSelectedItemKey();
			
			// With nothing selected, or the same emblem selected, no request is sent and the close
			// handler restores the selection.
			if(string.IsNullOrEmpty(emblemId) == true)
			{
				return;
			}

			if(_guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString() == emblemId)
			{
				return;
			}

			_isChangingEmblem = true;

			var task = new GuildEmblemUpdateTask();
			task.SetParameter(long.Parse(emblemId));

			StartCoroutine(
				Toolbox.NetworkManager.Connect(task,
				(result) => OnSccessEmblemUpdateTask(task.DetailInfo),
				null,
				OnErrorEmblemUpdateTask));
		}

		private void OnSccessEmblemUpdateTask(GuildDetailInfo detailInfo)
		{
			// The server's details are stored first so LoadEmblemImage and SetGuildInfomation read
			// the new emblem id.
			_guildManager.GuildInfo.SetGuildDetailInfo(detailInfo);

			UpdateGuildEmblem();
		}

		private void OnErrorEmblemUpdateTask(int code)
		{
			// The change failed, so the flag is cleared and the picker goes back to the stored
			// emblem.
			_isChangingEmblem = false;
			OnCloseSelectEmblemDialog();
		}

		private void UpdateGuildEmblem()
		{
			UIManager.GetInstance().createInSceneCenterLoading(false);

			StartCoroutine(LoadEmblemImage(() =>
			{
				SetGuildInfomation();
				_isChangingEmblem = false;
				OnCloseSelectEmblemDialog();

				UIManager.GetInstance().closeInSceneCenterLoading();
			}));
		}

		private void OnCloseSelectEmblemDialog()
		{
			_emblemSelection.SelectItemWithKey(_guildManager.GuildInfo.DetailInfo.GuildEmblemId.ToString());
		}

		private void OnClickSettingGuildBtn()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

			// The settings dialog reports an update or a breakup through these two callbacks.
			GuildSettingDialog.Create_GuildSetting(OnSuccessUpdateTask, OnSuccessBreakupTask, _guildManager.GuildInfo.DetailInfo);
		}

		private void OnSuccessUpdateTask(GuildDetailInfo detailInfo)
		{
			UIManager.GetInstance().CreateConfirmationDialog(
				Data.SystemText.Get("Guild_Profile_0005")
			);
			_guildManager.GuildInfo.SetGuildDetailInfo(detailInfo);
			SetGuildInfomation();

			// The category menu is redrawn as well, so it reflects the new details.
			_guildManager.UpdateCategoryMenu(GuildManager.eCATEGORY.GUILD_INFO);
		}

		private void OnSuccessBreakupTask(NetworkTask.ResultCode code)
		{
			UIManager.GetInstance().CreateConfirmationDialog(
				Data.SystemText.Get("Guild_Member_0021")
			).OnClose += () =>
			{
				// ギルドの解散が完了した場合はギルド情報を再取得する
				_guildManager.RefreshGuildInfo();
			};
		}

		private void OnClickEditDiscriptionBtn()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			ShowEditDiscriptionDialog();
		}

		private void ShowEditDiscriptionDialog()
		{
			var dialog = UIManager.GetInstance().CreateDialogClose();
			dialog.SetSize(DialogBase.Size.S);
			dialog.SetTitleLabel(Data.SystemText.Get("Guild_Profile_0007"));
			dialog.SetButtonLayout(DialogBase.ButtonLayout.DecisionBtn);

			var content = Instantiate(_editDiscriptionDialogPrefab);
			dialog.SetObj(content);

			var inputDescription = content.GetComponent<GuildInputDescriptionDialog>();
			inputDescription.InputValue = _guildManager.GuildInfo.DetailInfo.Description;

			// Plain assignment replaces any earlier handler and submits the edited text when the
			// decision button is pressed.
			dialog.onPushButton1 = () => UpdateDescription(inputDescription.InputValue);
		}

		private void UpdateDescription(string descriptionText)
		{
			var task = new GuildUpdateDescriptionTask();
			task.SetParameter(descriptionText);

			StartCoroutine(
				Toolbox.NetworkManager.Connect(task,OnSccessUpdateDescriptionTask));
		}

		private void OnSccessUpdateDescriptionTask(NetworkTask.ResultCode code)
		{
			UIManager.GetInstance().CreateConfirmationDialog(
				Data.SystemText.Get("Guild_Profile_0010")
			);

			// Refetches all guild info and redraws it, with no completion callback.
			UpdateGuildInfomation();
		}
	}
}
