/*
 * One row of the friend invite list. It shows the friend's name, an invite button only for friends
 * not yet in a guild, and four textures that appear once all of the friend's asset paths show up
 * in the caller's shared loaded list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Cute;
using Cute.DbContract.Data;
using Wizard.Scripts.Network.Data.TaskData.Guild;

namespace Wizard
{
    public class GuildInviteFriendPlate : MonoBehaviour
    {
        [SerializeField]
        private UITexture _textureEmblem;
        [SerializeField]
        private UITexture _textureCountry;
        [SerializeField]
        private UITexture _textureRank;
        [SerializeField]
        private UITexture _textureDegree;

        [SerializeField]
        private UILabel _labelFriendName;
        [SerializeField]
        private UIButton _btnInviteFriend;

        [SerializeField]
        private GameObject _underLineObject;

        /// <summary>
        /// The friend this plate currently shows. `SetFriendTexture` compares against it to detect
        /// that the plate was given another friend.
        /// </summary>
        GuildFriendListTask.InviteFriendData _friendData;

        public void SetFriendData(GuildFriendListTask.InviteFriendData friendData, List<string> loadedList, Action onClickInviteButton)
        {
            _friendData = friendData;
            _labelFriendName.text = friendData.UserInfo.Name;
            SetInviteFriendButton(onClickInviteButton);
            StartCoroutine(SetFriendTexture(friendData.UserInfo, loadedList));
        }
        
        private void SetInviteFriendButton(Action onClick)
        {
            // Handlers are cleared in both branches, so a reused plate never keeps the previous
            // friend's invite action.
            _btnInviteFriend.onClick.Clear();
            if (!_friendData.IsJoinedGuild)
            {
                _btnInviteFriend.gameObject.SetActive(true);
                _btnInviteFriend.onClick.Add(new EventDelegate(() => { onClick.Call(); }));
            }
            else
            {
                _btnInviteFriend.gameObject.SetActive(false);
            }
        }

        public void SetUnderLine(bool isVisible)
        {
            _underLineObject.SetActive(isVisible);
        }

        private IEnumerator SetFriendTexture(GuildUserInfo friendData, List<string> loadedList)
        {
            // Textures are blanked first, so a reused plate does not show the previous friend's
            // images while it waits.
            _textureEmblem.mainTexture = null;
            _textureRank.mainTexture = null;
            _textureDegree.mainTexture = null;
            _textureCountry.mainTexture = null;
            List<string> pathList = friendData.GetUserAssetPathList();
            for (int i = 0; i < pathList.Count; ++i)
            {
                // The list is filled elsewhere as loads finish, so each path is polled once per
                // frame until it appears.
                while (!loadedList.Contains(pathList[i]))
                {
                    yield return null;
                    // If `SetFriendData` has since assigned another friend, this older coroutine
                    // quits instead of overwriting the newer textures.
                    if (friendData.ViewerId != _friendData.UserInfo.ViewerId) { yield break; }
                }
            }
            _textureEmblem.mainTexture = friendData.GetUserEmblemTexture();
            _textureRank.mainTexture = friendData.GetUserRankTexture();
            friendData.InitializeDegreeTexture(_textureDegree);
            _textureCountry.mainTexture = friendData.GetUserCountryTexture();
        }
    }
}
