/*
 * Runs the flows that move game data between devices, either through a linked Facebook, Google
 * Play or Apple ID account or through a transfer code. Sign-in or an Apple token leads to a
 * GetGameDataBySocialAccountTask lookup, and its callback compares the linked viewer id with the
 * current one to pick a chain of dialogs. Each confirm dialog leads to an Execute method that
 * sends an update task, and the task's callback shows a result dialog. PressedTransitongButton
 * picks the texts and credentials at every step, TransitionFromScreen picks branches, and
 * _appleTokenId carries the Apple token between requests. A finished migration deletes replay and
 * recovery files and resets the software.
 */
using System;
using Cute;
using static Cute.Toolbox;
using RedShellSDK;
using UnityEngine;

namespace Wizard
{
	using static Cute.Toolbox;
	public class AccountTransferHelper
	{
		/// <summary>
		/// Set by CreateAccountTransferDialog and read only by
		/// ShowAccountMagritionConfirmBySocialAccount, where the Setting value turns the
		/// already-linked case into a plain notice and sends the different-account case straight to
		/// the takeover confirmation.
		/// </summary>
		public AccountBase.TransitionOriginalScreen TransitionFromScreen { get; set; }

		/// <summary>
		/// The provider that started the current flow. It is set from outside, and every dialog
		/// text and request parameter after sign-in branches on it, so it must be set before
		/// DataTransfer, DataTransferByFaceBook or GetAppleData runs. A value other than the three
		/// handled types gives dialogs without body text.
		/// </summary>
		public CuteNetworkDefine.ACCOUNT_TYPE PressedTransitongButton;

		/// <summary>
		/// Kept from GetAppleData because the add, disconnect and takeover requests run later,
		/// after button presses, and have to resend the same token.
		/// </summary>
		private string _appleTokenId;

		/// <summary>
		/// Stores the origin screen on this helper before the dialog exists, so later lookups in
		/// the same session branch on it. A fresh AccountBase is cloned from the UIManager prefab
		/// each time, and the result of its Init is returned.
		/// </summary>
		public DialogBase CreateAccountTransferDialog(AccountBase.DisplayType type, AccountBase.TransitionOriginalScreen from, Action close_callback = null)
		{
			TransitionFromScreen = from;
			AccountBase accountBase = UnityEngine.Object.Instantiate(UIManager.GetInstance().AccountBasePrefab);
			return accountBase.Init(type, from, close_callback);
		}

		public void DataTransferByFaceBook()
		{
			UIManager instance = UIManager.GetInstance();
			// Closes the centered loading indicator and then starts the sign-in chain directly,
			// passing a Success code that startFacebookSign never reads.
			instance.closeInSceneCenterLoading(false, false);
			SystemText systemText = Data.SystemText;
			startFacebookSign(NetworkTask.ResultCode.Success);
			return;
		}

		/// <summary>
		/// Chains three asynchronous steps: a time-slip rotation check request, then Facebook
		/// sign-in with the nonce held by GetFacebookNonceTask, then the game-data lookup. Each
		/// step starts only from the previous step's callback. The check's result code is ignored,
		/// so sign-in starts even when that request fails.
		/// </summary>
		void startFacebookSign(NetworkTask.ResultCode resultCode)
		{
			MyPageMenu.SetMyPageRefreshDisableOnce();

			CheckTimeSlipRotationPeriodTask checkTimeSlipRotationPeriodTask = new CheckTimeSlipRotationPeriodTask();
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(checkTimeSlipRotationPeriodTask, delegate (NetworkTask.ResultCode resultCode2)
			{
				// The nonce is read from static state on GetFacebookNonceTask, so it must already
				// have been filled by that task before this point.
				SocialServiceUtility.Instance.FbSignIn(GetFacebookNonceTask.Nonce, delegate (bool success)
				{
					if (success)
					{
						GetGameDataBySocialAccountTask getGameDataBySocialAccountTask = new GetGameDataBySocialAccountTask();
						// Facebook lookups send the string "3" as the type, the Facebook auth
						// token, and an empty Firebase token. The Google path does the reverse and
						// sends an empty auth token with a Firebase token.
						getGameDataBySocialAccountTask.SetParameter(SocialServiceUtility.Instance.FaceBookAccountId, 3.ToString(), SocialServiceUtility.Instance.FaceBookAuthenticationToken, "");
						UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(getGameDataBySocialAccountTask, new Action<NetworkTask.ResultCode>(ShowAccountMagritionConfirmBySocialAccount), null, null, true, false, true, true));
						return;
					}

					// A failed sign-in signs out and then shows the same not-found dialog that
					// Apple errors use.
					SocialServiceUtility.Instance.FbSignOut();
					DisplayCannotFindAccountError();
				});
			}, null, null, true, false, true, true));
		}

		/// <summary>
		/// Signs in through the platform social service and, on success, looks up game data by the
		/// service user id, the service type as a string, and the Firebase ID token. The lookup
		/// result arrives later in ShowAccountMagritionConfirmBySocialAccount.
		/// </summary>
		public void DataTransfer(Action close_callback = null)
		{
			SystemText systemText = Data.SystemText;
			UIManager.GetInstance().StartCoroutine(SocialServiceUtility.Instance.SignIn(delegate (bool success)
			{
				if (success)
				{
					GetGameDataBySocialAccountTask getGameDataBySocialAccountTask = new GetGameDataBySocialAccountTask();
					getGameDataBySocialAccountTask.SetParameter(SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType().ToString(), "", SocialServiceUtility.Instance.FirebaseIdToken);
					UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(getGameDataBySocialAccountTask, new Action<NetworkTask.ResultCode>(ShowAccountMagritionConfirmBySocialAccount), null, null, true, false, true, true));
				}
				else
				{
					SocialServiceUtility.Instance.SignOut(null);
					DisplayCannotFindAccountError();
				}
				
				// Runs on both success and failure, but only after the lookup request has been
				// started, not after it finishes. With no argument, the default null is what gets
				// passed to Call.
				close_callback.Call();
			}));
		}

		public void GetAppleData(string tokenId)
		{
			// Must be stored before the request because AddAccountBySocialAccountExecute,
			// DisconnectAccountBySocialAccountExecute and UpdateAccountBySocialAccountExecute read
			// it later.
			_appleTokenId = tokenId;

			UIManager instance = UIManager.GetInstance();
			instance.closeInSceneCenterLoading(false, false);
			GetGameDataBySocialAccountTask getGameDataBySocialAccountTask = new GetGameDataBySocialAccountTask();
			getGameDataBySocialAccountTask.SetParameterAppleId(tokenId);
			instance.StartCoroutine(NetworkManager.Connect(getGameDataBySocialAccountTask, new Action<NetworkTask.ResultCode>(ShowAccountMagritionConfirmBySocialAccount), null, null, true, false, true, true));
		}
		/// <summary>
		/// The error value is not inspected, so any Apple login error shows the same not-found
		/// dialog.
		/// </summary>
		public void DisplayAppleError(AppleLogin.Error error)
		{
			DisplayCannotFindAccountError();
		}

		/// <summary>
		/// Shows an OK-only dialog with no callbacks, so the flow simply ends when the user closes
		/// it.
		/// </summary>
		void DisplayCannotFindAccountError()
		{
			SystemText systemText = Data.SystemText;
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetSize(DialogBase.Size.M);
			prefabDialog.SetTitleLabel(systemText.Get("Account_0013"));
			prefabDialog.SetText(systemText.Get("Account_0014"), false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			prefabDialog.SetPanelDepth(3000, false);
		}

		/// <summary>
		/// Reads the static ChainedPlayData filled by the lookup task and ignores resultCode. An
		/// empty linked viewer id means no game is linked, so the user is offered a link. A match
		/// with the current viewer means the account is already linked here: a notice appears from
		/// Setting, otherwise an unlink offer. Any other id offers a takeover, and also an unlink
		/// when the flow did not start from Setting.
		/// </summary>
		public void ShowAccountMagritionConfirmBySocialAccount(NetworkTask.ResultCode resultCode)
		{
			SystemText systemText = Data.SystemText;
			if (!string.IsNullOrEmpty(GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId))
			{
				// Compares strings ordinally against the current numeric viewer id turned into
				// text. For example, a linked id "123456" matches ViewerId 123456, but "0123456"
				// does not.
				if (string.CompareOrdinal(GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId, Certification.ViewerId.ToString()) == 0)
				{
					DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
					if (this.TransitionFromScreen == AccountBase.TransitionOriginalScreen.Setting)
					{
						dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
						dialogBase.SetTitleLabel(systemText.Get("Account_0020"));
						dialogBase.SetText(systemText.Get("Account_0044"), false);
					}
					else
					{
						dialogBase.SetButtonLayout(DialogBase.ButtonLayout.RedBtn_CancelBtn);
						dialogBase.SetButtonText(systemText.Get("Account_0048"), null, null);
						dialogBase.SetButtonDelegate(delegate
						{
							this.DisconnectAccountBySocialAccountConfirm();
						}, null, null, null);
						// Every formatted text here gets the linked viewer id, user name, rotation
						// rank and unlimited rank in that order, so the text entries must use
						// placeholders {0} to {3} in the same order.
						if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
						{
							dialogBase.SetTitleLabel(systemText.Get("Account_0059"));
							dialogBase.SetText(string.Format(systemText.Get("Account_0060"), new object[]
							{
								GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
							}), false);
						}
						else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
						{
							dialogBase.SetTitleLabel(systemText.Get("Account_0030"));
							dialogBase.SetText(string.Format(systemText.Get("Account_0031"), new object[]
							{
								GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
							}), false);
						}
						else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID)
						{
							dialogBase.SetTitleLabel(systemText.Get("Account_0153"));
							dialogBase.SetText(string.Format(systemText.Get("Account_0154"), new object[]
							{
								GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
							}), false);
						}
					}
					// Size and depth are set after the branch, so both the Setting and the
					// non-Setting dialogs share them.
					dialogBase.SetSize(DialogBase.Size.M);
					dialogBase.SetPanelDepth(3000, false);
				}
				else
				{
					if (this.TransitionFromScreen == AccountBase.TransitionOriginalScreen.Setting)
					{
						// From Setting, the takeover-or-unlink choice is skipped and the takeover
						// confirmation opens straight away.
						this.UpdateAccountBySocialAccountConfirm();
					}
					else
					{
						DialogBase takeoverOrUnlinkDialog = UIManager.GetInstance().CreateDialogClose(false, false);
						takeoverOrUnlinkDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_RedBtn);
						// The blue button leads to the takeover confirmation. The second and third
						// delegates both lead to the unlink confirmation, so either the red button
						// or the remaining delegate slot unlinks.
						takeoverOrUnlinkDialog.SetButtonDelegate(delegate
						{
							this.UpdateAccountBySocialAccountConfirm();
						}, delegate
						{
							this.DisconnectAccountBySocialAccountConfirm();
						}, delegate
						{
							this.DisconnectAccountBySocialAccountConfirm();
						}, null);
						takeoverOrUnlinkDialog.SetButtonText(systemText.Get("Account_0050"), systemText.Get("Account_0054"), null);
						takeoverOrUnlinkDialog.SetTitleLabel(systemText.Get("Account_0052"));
						if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
						{
							takeoverOrUnlinkDialog.SetText(string.Format(systemText.Get("Account_0061"), new object[]
							{
								GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
							}), false);
						}
						else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
						{
							takeoverOrUnlinkDialog.SetText(string.Format(systemText.Get("Account_0051"), new object[]
							{
								GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
							}), false);
						}
						else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID)
						{
							takeoverOrUnlinkDialog.SetText(string.Format(systemText.Get("Account_0155"), new object[]
							{
								GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
								GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
							}), false);
						}
						takeoverOrUnlinkDialog.SetSize(DialogBase.Size.M);
						takeoverOrUnlinkDialog.SetPanelDepth(3000, false);
					}
				}
			}
			else
			{
				// Reached when the account has no linked game. It offers to link the current game
				// to the signed-in account, and every way of declining runs
				// CancelAccountBySocialAccount.
				DialogBase addAccountDialog = UIManager.GetInstance().CreateDialogClose(false, false);
				addAccountDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
				addAccountDialog.SetButtonText(Data.SystemText.Get("Dia_Transfer_006_Button"), null, null);
				addAccountDialog.SetButtonDelegate(delegate
				{
					this.AddAccountBySocialAccountConfirm();
				}, delegate
				{
					this.CancelAccountBySocialAccount();
				}, delegate
				{
					this.CancelAccountBySocialAccount();
				}, null);
				// Closing the dialog without choosing a button also cancels, so the provider
				// session is signed out on that path too.
				addAccountDialog.onCloseWithoutSelect = delegate
				{
					this.CancelAccountBySocialAccount();
				};
				if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
				{
					addAccountDialog.SetText(systemText.Get("Account_0057"), false);
				}
				else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
				{
					addAccountDialog.SetText(systemText.Get("Account_0042"), false);
				}
				else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID)
				{
					addAccountDialog.SetText(systemText.Get("Account_0156"), false);
				}
				addAccountDialog.SetSize(DialogBase.Size.M);
				addAccountDialog.SetPanelDepth(3000, false);
			}
		}

		/// <summary>
		/// Handles the result of the transfer-code lookup from the static ChainedPlayDatas and
		/// ignores resultCode. The same viewer gets an OK notice, a different viewer gets a
		/// confirmation that leads to UpdateAccountByTransferCodeConfirm, and an empty id gets a
		/// not-found text.
		/// </summary>
		public void ShowAccountMagritionConfirmByTransferCode(NetworkTask.ResultCode resultCode)
		{
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			SystemText systemText = Data.SystemText;
			prefabDialog.SetTitleLabel(systemText.Get("Account_0018"));
			if (!string.IsNullOrEmpty(GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId))
			{
				// The == operator on strings is an ordinal comparison, so this matches the same
				// way as the CompareOrdinal check in the social-account path.
				if (GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId == Certification.ViewerId.ToString())
				{
					prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					prefabDialog.SetText(systemText.Get("Account_0076"), false);
				}
				else
				{
					prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
					prefabDialog.SetButtonText(systemText.Get("Dia_Transfer_001_Button"), null, null);
					prefabDialog.SetButtonDelegate(delegate
					{
						this.UpdateAccountByTransferCodeConfirm();
					}, null, null, null);
					// The formatted account summary is followed by a blank line and then a second,
					// fixed text entry.
					prefabDialog.SetText(string.Format(systemText.Get("Account_0019"), new object[]
					{
						GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId,
						GetGameDataByTransitionCode.ChainedPlayDatas.UserName,
						GetGameDataByTransitionCode.ChainedPlayDatas.UserRankRotation,
						GetGameDataByTransitionCode.ChainedPlayDatas.UserRankUnlimited
					}) + "\n\n" + systemText.Get("Account_0091"), false);
				}
			}
			else
			{
				prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
				prefabDialog.SetText(systemText.Get("Account_0009"), false);
			}
			prefabDialog.SetSize(DialogBase.Size.M);
			prefabDialog.SetPanelDepth(3000, false);
		}

		/// <summary>
		/// Second step of linking. It shows the current game's viewer id with the Now* values from
		/// the lookup task. Confirming sends the link request, and the other two delegates sign the
		/// provider out.
		/// </summary>
		private void AddAccountBySocialAccountConfirm()
		{
			SystemText systemText = Data.SystemText;
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			prefabDialog.SetButtonText(systemText.Get("Dia_Transfer_002_Button"), null, null);
			prefabDialog.SetTitleLabel(systemText.Get("Account_0045"));
			prefabDialog.SetText(string.Format(Data.SystemText.Get("Account_0056"), new object[]
			{
				Certification.ViewerId,
				GetGameDataBySocialAccountTask.NowUserName,
				GetGameDataBySocialAccountTask.NowUserRankRotation,
				GetGameDataBySocialAccountTask.NowUserRankUnlimited
			}), false);
			prefabDialog.SetPanelDepth(3000, false);
			prefabDialog.SetButtonDelegate(delegate
			{
				this.AddAccountBySocialAccountExecute();
			}, delegate
			{
				this.CancelAccountBySocialAccount();
			}, delegate
			{
				this.CancelAccountBySocialAccount();
			}, null);
		}

		/// <summary>
		/// Confirms the unlink. Only the blue button has a delegate, so declining here does not
		/// sign the provider out, unlike the add and takeover dialogs.
		/// </summary>
		private void DisconnectAccountBySocialAccountConfirm()
		{
			SystemText systemText = Data.SystemText;
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			prefabDialog.SetButtonText(systemText.Get("Dia_Transfer_003_Button"), null, null);
			prefabDialog.SetTitleLabel(systemText.Get("Account_0049"));
			prefabDialog.SetText(string.Format(systemText.Get("Account_0047"), new object[]
			{
				GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
				GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
				GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
				GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
			}), false);
			prefabDialog.SetPanelDepth(3000, false);
			prefabDialog.SetButtonDelegate(delegate
			{
				this.DisconnectAccountBySocialAccountExecute();
			}, null, null, null);
		}

		/// <summary>
		/// First of two takeover confirmations. It shows the linked account's data and moves to
		/// UpdateAccountBySocialAccountConfirmLast, and declining signs the provider out.
		/// </summary>
		private void UpdateAccountBySocialAccountConfirm()
		{
			SystemText systemText = Data.SystemText;
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			prefabDialog.SetButtonText(systemText.Get("Dia_Transfer_004_Button"), null, null);
			prefabDialog.SetButtonDelegate(delegate
			{
				this.UpdateAccountBySocialAccountConfirmLast();
			}, delegate
			{
				this.CancelAccountBySocialAccount();
			}, delegate
			{
				this.CancelAccountBySocialAccount();
			}, null);
			prefabDialog.SetText(string.Format(Data.SystemText.Get("Account_0019"), new object[]
			{
				GetGameDataBySocialAccountTask.ChainedPlayData.ChainedViewerId,
				GetGameDataBySocialAccountTask.ChainedPlayData.UserName,
				GetGameDataBySocialAccountTask.ChainedPlayData.UserRankRotation,
				GetGameDataBySocialAccountTask.ChainedPlayData.UserRankUnlimited
			}), false);

			prefabDialog.SetTitleLabel(systemText.Get("Account_0018"));
			prefabDialog.SetSize(DialogBase.Size.M);
			prefabDialog.SetPanelDepth(3000, false);
		}

		/// <summary>
		/// Second takeover confirmation. It shows the current account
		/// (PlayerStaticData.UserViewerID and the Now* values) before the request is sent.
		/// </summary>
		private void UpdateAccountBySocialAccountConfirmLast()
		{
			SystemText systemText = Data.SystemText;
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			prefabDialog.SetButtonText(systemText.Get("Dia_Transfer_004_Button"), null, null);
			prefabDialog.SetTitleLabel(systemText.Get("Account_0045"));
			prefabDialog.SetText(string.Format(Data.SystemText.Get("Account_0046"), new object[]
			{
				PlayerStaticData.UserViewerID,
				GetGameDataBySocialAccountTask.NowUserName,
				GetGameDataBySocialAccountTask.NowUserRankRotation,
				GetGameDataBySocialAccountTask.NowUserRankUnlimited
			}), false);
			prefabDialog.SetPanelDepth(3000, false);
			prefabDialog.SetButtonDelegate(delegate
			{
				this.UpdateAccountBySocialAccountExecute();
			}, delegate
			{
				this.CancelAccountBySocialAccount();
			}, delegate
			{
				this.CancelAccountBySocialAccount();
			}, null);
		}

		/// <summary>
		/// Final confirmation for the transfer-code takeover. It shows the current account, and
		/// only the blue button has a delegate.
		/// </summary>
		private void UpdateAccountByTransferCodeConfirm()
		{
			SystemText systemText = Data.SystemText;
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.BlueBtn_CancelBtn);
			prefabDialog.SetButtonText(systemText.Get("Dia_Transfer_005_Button"), null, null);
			prefabDialog.SetTitleLabel(systemText.Get("Account_0045"));
			prefabDialog.SetText(string.Format(Data.SystemText.Get("Account_0046"), new object[]
			{
				PlayerStaticData.UserViewerID,
				GetGameDataByTransitionCode.NowUserName,
				GetGameDataByTransitionCode.NowUserRankRotation,
				GetGameDataByTransitionCode.NowUserRankUnlimited
			}), false);
			prefabDialog.SetSize(DialogBase.Size.M);
			prefabDialog.SetPanelDepth(3000, false);
			prefabDialog.SetButtonDelegate(delegate
			{
				this.UpdateAccountByTransitionCodeExecute();
			}, null, null, null);
		}

		/// <summary>
		/// The task is kept on the UIManager instance rather than in a local variable because the
		/// OnClose handler in ShowAccountChainResult reads its AchievedInfo rewards after the
		/// request completes. The first argument is 1 here, while disconnect passes 2 and takeover
		/// passes 3.
		/// </summary>
		private void AddAccountBySocialAccountExecute()
		{
			UIManager instance = UIManager.GetInstance();
			instance._updateSocialAccountTask = new UpdateSocialAccountTask();
			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
			{
				// Facebook sends type 3 with the auth token, and Google Play sends type 1 with the
				// Firebase token. Apple uses its own setter with the stored token.
				instance._updateSocialAccountTask.SetParameter(1, SocialServiceUtility.Instance.FaceBookAccountId, 3, SocialServiceUtility.Instance.FaceBookAuthenticationToken, "");
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID) {
				instance._updateSocialAccountTask.SetParameterAppleId(1, _appleTokenId);
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
			{
				instance._updateSocialAccountTask.SetParameter(1, SocialServiceUtility.Instance.SocialServiceUserId, 1, "", SocialServiceUtility.Instance.FirebaseIdToken);
			}
			else
			{
				// Any other provider falls back to the platform service type and sends both tokens
				// empty.
				instance._updateSocialAccountTask.SetParameter(1, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType(), "", "");
			}
			instance.StartCoroutine(NetworkManager.Connect(instance._updateSocialAccountTask, new Action<NetworkTask.ResultCode>(ShowAccountChainResult), null, null, true, false, true, true));
		}

		/// <summary>
		/// Only Facebook and Google Play hold a session that gets signed out here. Apple ID and
		/// other types leave no state to clear in this method.
		/// </summary>
		private void CancelAccountBySocialAccount()
		{
			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
			{
				SocialServiceUtility.Instance.FbSignOut();
				return;
			}
			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
			{
				SocialServiceUtility.Instance.SignOut(null);
			}
		}
		/// <summary>
		/// Unlink request with the same per-provider parameters as linking, but with first argument
		/// 2. Its result is shown by ShowAccountDisconnectResult.
		/// </summary>
		private void DisconnectAccountBySocialAccountExecute()
		{
			UpdateSocialAccountTask updateSocialAccountTask = new UpdateSocialAccountTask();
			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
			{
				updateSocialAccountTask.SetParameter(2, SocialServiceUtility.Instance.FaceBookAccountId, 3, SocialServiceUtility.Instance.FaceBookAuthenticationToken, "");
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID) {
				updateSocialAccountTask.SetParameterAppleId(2, _appleTokenId);
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
			{
				updateSocialAccountTask.SetParameter(2, SocialServiceUtility.Instance.SocialServiceUserId, 1, "", SocialServiceUtility.Instance.FirebaseIdToken);
			}
			else
			{
				updateSocialAccountTask.SetParameter(2, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType(), "", "");
			}
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(updateSocialAccountTask, new Action<NetworkTask.ResultCode>(ShowAccountDisconnectResult), null, null, true, false, true, true));
		}

		/// <summary>
		/// Takeover request with first argument 3. Its result goes to ShowAccountMigrationResult,
		/// which ends in a software reset.
		/// </summary>
		private void UpdateAccountBySocialAccountExecute()
		{
			UpdateSocialAccountTask updateSocialAccountTask = new UpdateSocialAccountTask();
			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
			{
				updateSocialAccountTask.SetParameter(3, SocialServiceUtility.Instance.FaceBookAccountId, 3, SocialServiceUtility.Instance.FaceBookAuthenticationToken, "");
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID) {
				updateSocialAccountTask.SetParameterAppleId(3, _appleTokenId);
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
			{
				updateSocialAccountTask.SetParameter(3, SocialServiceUtility.Instance.SocialServiceUserId, 1, "", SocialServiceUtility.Instance.FirebaseIdToken);
			}
			else
			{
				updateSocialAccountTask.SetParameter(3, SocialServiceUtility.Instance.SocialServiceUserId, SocialServiceUtility.GetSocialServiceType(), "", "");
			}
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(updateSocialAccountTask, new Action<NetworkTask.ResultCode>(ShowAccountMigrationResult), null, null, true, false, true, true));
		}

		/// <summary>
		/// The takeover request is wrapped in onFinish so it is sent only after the time-slip
		/// check. It passes 4 with the linked viewer id and password from the transfer-code lookup.
		/// </summary>
		private void UpdateAccountByTransitionCodeExecute()
		{
			Action onFinish = delegate
			{
				UpdateTransitionCodeTask updateTransitionCodeTask = new UpdateTransitionCodeTask();
				updateTransitionCodeTask.SetParameter(4, GetGameDataByTransitionCode.ChainedPlayDatas.ChainedViewerId, GetGameDataByTransitionCode.ChainedPlayDatas.Password);
				UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(updateTransitionCodeTask, new Action<NetworkTask.ResultCode>(ShowAccountMigrationResult), null, null, true, false, true, true));
			};

			CheckTimeSlipRotationPeriod(onFinish);
		}

		/// <summary>
		/// On the Title scene, onFinish runs at once and synchronously with no request. Elsewhere
		/// it runs from the check's callback whatever result code comes back.
		/// </summary>
		private static void CheckTimeSlipRotationPeriod(Action onFinish)
		{
			if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Title)
			{
				onFinish.Call();
				return;
			}

			CheckTimeSlipRotationPeriodTask checkTimeSlipRotationPeriodTask = new CheckTimeSlipRotationPeriodTask();
			UIManager.GetInstance().StartCoroutine(NetworkManager.Connect(checkTimeSlipRotationPeriodTask, delegate (NetworkTask.ResultCode resultCode2)
			{
				onFinish.Call();
			}, null, null, true, false, true, true));
		}

		/// <summary>
		/// After unlinking, Facebook and Google Play are signed out and titled per provider. Apple
		/// gets only a title, and the body text is shared by all providers.
		/// </summary>
		public void ShowAccountDisconnectResult(NetworkTask.ResultCode resultCode)
		{
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			SystemText systemText = Data.SystemText;

			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
			{
				SocialServiceUtility.Instance.FbSignOut();
				prefabDialog.SetTitleLabel(systemText.Get("Account_0062"));
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
			{
				SocialServiceUtility.Instance.SignOut(null);

				prefabDialog.SetTitleLabel(systemText.Get("Account_0034"));
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID)
			{
				prefabDialog.SetTitleLabel(systemText.Get("Account_0157"));
			}

			prefabDialog.SetText(systemText.Get("Account_0036"), false);
			prefabDialog.SetSize(DialogBase.Size.M);
			prefabDialog.SetPanelDepth(3000, false);
		}

		/// <summary>
		/// Shows a provider-specific link-success notice. Its OnClose then looks for rewards on the
		/// task stored by AddAccountBySocialAccountExecute and shows a reward dialog only when at
		/// least one reward exists.
		/// </summary>
		public void ShowAccountChainResult(NetworkTask.ResultCode resultCode)
		{
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			SystemText systemText = Data.SystemText;

			if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.FACEBOOK)
			{
				prefabDialog.SetTitleLabel(systemText.Get("Account_0058"));
				prefabDialog.SetText(systemText.Get("Account_0063"), false);
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.GOOGLE_PLAY)
			{
				prefabDialog.SetTitleLabel(systemText.Get("Account_0015"));
				prefabDialog.SetText(systemText.Get("Account_0016"), false);
			}
			else if (PressedTransitongButton == CuteNetworkDefine.ACCOUNT_TYPE.APPLE_ID)
			{
				prefabDialog.SetTitleLabel(systemText.Get("Account_0158"));
				prefabDialog.SetText(systemText.Get("Account_0159"), false);
			}

			prefabDialog.OnClose = delegate ()
			{
				// The null check comes first so that the rewards count is read only when the task
				// exists, because && stops evaluating once the first test is false.
				if (UIManager.GetInstance()._updateSocialAccountTask != null &&
					UIManager.GetInstance()._updateSocialAccountTask.AchievedInfo._rewards.Count > 0)
				{
					DialogBase dialogBase = UIManager.GetInstance().CreateDialogClose(false, false);
					dialogBase.SetTitleLabel(systemText.Get("Story_0029"));
					dialogBase.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
					// On the Title scene only a small text dialog appears. Elsewhere a loading
					// indicator is created and a reward view is added as a child of the dialog.
					if (UIManager.GetInstance().GetCurrentScene() == UIManager.ViewScene.Title)
					{
						dialogBase.SetSize(DialogBase.Size.S);
						dialogBase.SetText(systemText.Get("Mission_0040"), false);
					}
					else
					{
						UIManager.GetInstance().createInSceneCenterLoading(false, false, true, null);
						dialogBase.SetSize(DialogBase.Size.M);
						RewardBase rewardView = global::NGUITools.AddChild(dialogBase.gameObject, UIManager.GetInstance().GetRewardDialogPrefab().gameObject).GetComponent<RewardBase>();
						// Adds rewards in list order. EndCreate is called once, after the last
						// one.
						for (int i = 0; i < UIManager.GetInstance()._updateSocialAccountTask.AchievedInfo._rewards.Count; i++)
						{
							rewardView.AddReward(UIManager.GetInstance()._updateSocialAccountTask.AchievedInfo._rewards[i]);
						}
						rewardView.EndCreate();
					}
				}
			};
			prefabDialog.SetSize(DialogBase.Size.M);
			prefabDialog.SetPanelDepth(3000, false);
		}

		/// <summary>
		/// Static so that both the social-account and the transfer-code takeover can use it as
		/// their callback. Replay files are deleted when the dialog is shown, before OK is pressed,
		/// and resultCode is not read.
		/// </summary>
		public static void ShowAccountMigrationResult(NetworkTask.ResultCode resultCode)
		{
			DialogBase prefabDialog = UIManager.GetInstance().CreateDialogClose(false, false);
			prefabDialog.SetButtonLayout(DialogBase.ButtonLayout.OkBtn);
			SystemText systemText = Data.SystemText;
			prefabDialog.SetTitleLabel(systemText.Get("Account_0020"));
			// The OK button's delegate is the route shown here to AccountMigrationResultReset.
			prefabDialog.SetButtonDelegate(delegate
			{
				AccountTransferHelper.AccountMigrationResultReset();
			}, null, null, null);
			prefabDialog.SetText(systemText.Get("Account_0021"), false);
			prefabDialog.SetSize(DialogBase.Size.M);
			prefabDialog.SetPanelDepth(3000, false);
			prefabDialog.SetFadeButtonEnabled(false);
			NewReplayBattleMgr.DeleteReplayFiles();
		}

		/// <summary>
		/// Deletes the battle recovery file before calling SoftwareReset.exec, so the deletion
		/// happens before the reset.
		/// </summary>
		public static void AccountMigrationResultReset()
		{
			Wizard.Battle.Recovery.RecoveryRecordManagerBase.DeleteRecoveryFile();
			SoftwareReset.exec(null, false);
		}
	}
}
