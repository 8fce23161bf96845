/*
 * Shows the join screen with two tabs: entering a gathering ID and browsing received invitations.
 * InitializeUI must run before Initialize, because Initialize wires the ID input's callback and
 * SetViewMode toggles that input. A successful ID lookup opens a separate join confirmation built
 * from its prefab. The invitation list is destroyed and recreated on every tab switch, so showing
 * the invite tab always rebuilds it.
 */
using UnityEngine;

namespace Wizard
{
	public class GatheringEntry : MonoBehaviour
    {
        /// <summary>
        /// The numeric values double as indexes into _categoryLabel: 0 for ID input, 1 for
        /// invitations.
        /// </summary>
        private enum ViewMode
        {
            ID_INPUT,
            INVITE
        }

        [SerializeField]
        private GameObject _idInputPrefab;

        [SerializeField]
        private GameObject _entryConfirmPrefab;

        [SerializeField]
        private GameObject _receiveInviteListPrefab;

        [SerializeField]
        private UIButton _changeViewIdInputButton;

        [SerializeField]
        private UIButton _changeViewInviteButton;

        [SerializeField]
        private GameObject _activeTabSprite;

        [SerializeField]
        private GameObject _inviteBadge;

        [SerializeField]
        private UILabel[] _categoryLabel;

		/// <summary>入力部分</summary>
		private GatheringIDInput _input;

		/// <summary>加入するかどうかの最終確認の処理</summary>
		private GatheringEntryConfirm _entryConfirm;

		/// <summary>招待されたギャザリング一覧</summary>
		private GatheringReceiveInviteList _receiveInviteList;

        /// <summary>
        /// 自身を設定のプレハブを使って生成する
        /// </summary>
        public void InitializeUI()
        {
            _input = NGUITools.AddChild(gameObject, _idInputPrefab).GetComponent<GatheringIDInput>();
        }

        public void Initialize(GatheringGetSelfInfoTask task)
        {
			_input.OnGetInfo = info => OnGetEntryGetheringInfo(info);
            _changeViewIdInputButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickShowIdInputButton();
            }));
            _changeViewInviteButton.onClick.Add(new EventDelegate(() =>
            {
                OnClickInviteButton();
            }));
            // The badge starts from the self-info result and is later updated through
            // UpdateInviteBadge.
            _inviteBadge.SetActive(task.HasInvite);
            SetViewMode(ViewMode.ID_INPUT);
        }

		private void OnGetEntryGetheringInfo(GatheringGetInfoTask task)
		{
			// The confirmation object is created without a parent.
			// GatheringEntryConfirm.StartConfirm builds its own dialog around it.
			GameObject entryConfirmObject = Object.Instantiate(_entryConfirmPrefab);
			_entryConfirm = entryConfirmObject.GetComponent<GatheringEntryConfirm>();
			_entryConfirm.StartConfirm(task);
		}

		private void OnClickShowIdInputButton()
		{
			GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
			SetViewMode(ViewMode.ID_INPUT);
		}

        private void OnClickInviteButton()
        {
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);
            SetViewMode(ViewMode.INVITE);
        }

		private void SetViewMode(ViewMode mode)
		{
            // Any earlier invite list is removed before either tab is shown, so at most one list
            // object exists at a time.
            if (_receiveInviteList != null)
            {
                GameObject.Destroy(_receiveInviteList.gameObject);
            }
            _input.gameObject.SetActive(mode == ViewMode.ID_INPUT);
			switch (mode)
			{
				case ViewMode.ID_INPUT:
					// The highlight sprite is moved under the chosen tab button, and its local
					// position is reset to zero at the end so it sits on that button.
					_activeTabSprite.transform.parent = _changeViewIdInputButton.transform;
					break;

                case ViewMode.INVITE:
                    _activeTabSprite.transform.parent = _changeViewInviteButton.transform;
                    _receiveInviteList = NGUITools.AddChild(gameObject, _receiveInviteListPrefab).GetComponent<GatheringReceiveInviteList>();
                    _receiveInviteList.Show(this);
                    break;
			}

			for (int ii = 0; ii < _categoryLabel.Length; ++ii)
			{
				if (ii == (int)mode)
				{
					_categoryLabel[ii].color = LabelDefine.TEXT_COLOR_NORMAL;
				} else
				{
					_categoryLabel[ii].color = LabelDefine.TEXT_COLOR_B0B0B0;
				}
			}
            _activeTabSprite.transform.localPosition = Vector3.zero;
        }

        public void ReOpenInvite()
        {
            SetViewMode(ViewMode.INVITE);
        }

        public void UpdateInviteBadge(GatheringGetReceiveInviteTask task)
        {
            // The badge stays visible while at least one invitation remains.
            _inviteBadge.SetActive(task.InviteList.Count > 0);
        }
    }
}
