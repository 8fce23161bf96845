/*
 * Drives the friend screen's category tab bar. Each tab callback records the chosen category on
 * the shared Friend component, plays the decide sound, moves the cursor under the pressed button
 * and recolours the tab labels, then shows that category's list. A list whose data Friend already
 * holds is shown at once; otherwise a server task runs in a coroutine and its callback fills the
 * list. On open, the screen starts on received applications when any are waiting, else on the
 * friend list, and a badge shows the waiting count.
 */
using UnityEngine;

using Cute;

namespace Wizard.UIFriend
{
    public partial class FriendCategoryMenu : MonoBehaviour
    {
        [SerializeField]
        private Friend FriendScript;

        //VMはInspector側で設定
        [SerializeField]
        protected GameObject MenuCursor;

        //Inspector側で設定
        [SerializeField]
        protected GameObject InitButton;

        [SerializeField]
        protected GameObject[] ButtonObject = new GameObject[System.Enum.GetValues(typeof(Friend.CATEGORY)).Length];

        [SerializeField]
        private UISprite PopSprite;
        [SerializeField]
        private UILabel PopLabel;

        private const int POP_SPRITE_WIDTH = 29;
        private const int POP_SPRITE_WIDTH_OFFSET = 20;
        private const int WAIT_POP_MAX = 99;

        //ビューが読み込まれた時
        public void FriendCategoryMenuInit()
        {
            // The badge is refreshed first; WaitApplyNumber then also decides which tab the screen
            // opens on.
            WaitApplyNumberUpdate();
            if (FriendScript.WaitApplyNumber != 0)
            {
                FriendScript.ChoiceCategory = Friend.CATEGORY.APPLY_RECEIVED;

                // Data already received for this category is reused; the server is asked only when
                // it is not held yet.
                if(FriendScript.isGetServerData(Friend.CATEGORY.APPLY_RECEIVED))
                {
                    FriendScript.SetApplyRecivedPlayerList();
                }
                else
                {
                    //通信
                    ReceiveFriendApplyInfoTask task = new ReceiveFriendApplyInfoTask();
                    task.SetParameter();

                    // The callback stores the mission schedule returned by the task before
                    // building the list, and runs these steps whatever result code it is given.
                    _ = StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
                    {
                        FriendScript.SetMissionPeriod(task.MissionSchedule);
                        FriendScript.SetApplyRecivedPlayerList();
                    }));
                }
            }
            else
            {
                FriendScript.ChoiceCategory = Friend.CATEGORY.FRIEND;

                if(FriendScript.isGetServerData(Friend.CATEGORY.FRIEND))
                {
                    FriendScript.SetFriendPlayerList(NetworkTask.ResultCode.Success);
                }
                else
                {
                    //通信
                    FriendInfoTask task = new FriendInfoTask();
                    task.SetParameter();

                    _ = StartCoroutine(Toolbox.NetworkManager.Connect(task, FriendScript.SetFriendPlayerList));
                }
            }

            // Unlike ClickCommon, this does not rely on UIButton.current; the cursor is placed
            // under the button found in ButtonObject by the chosen category's index.
            MenuCursor.transform.parent = ButtonObject[(int)FriendScript.ChoiceCategory].transform;
            MenuCursor.transform.localPosition = Vector3.zero;

            SetButtonColor();
        }


        //各ボタンの機能
        public void FriendButtonCallBack()
        {
            // ChoiceCategory must be set before ClickCommon, since SetButtonColor reads it to pick
            // the highlighted tab.
            FriendScript.ChoiceCategory = Friend.CATEGORY.FRIEND;

            ClickCommon();

            if(FriendScript.isGetServerData(Friend.CATEGORY.FRIEND))
            {
                FriendScript.SetFriendPlayerList(NetworkTask.ResultCode.Success);
            }
            else
            {
                //通信
                FriendInfoTask task = new FriendInfoTask();
                task.SetParameter();

                // SetFriendPlayerList takes the result code itself, so it is passed directly as
                // the callback.
                _ = StartCoroutine(Toolbox.NetworkManager.Connect(task, FriendScript.SetFriendPlayerList));
            }
        }

        public void ApplyButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.APPLY_OUT;

            ClickCommon();

            if(FriendScript.isGetServerData(Friend.CATEGORY.APPLY_OUT))
            {
                FriendScript.SetApplyPlayerList();
            }
            else
            {
                //通信
                SendFriendApplyInfoTask task = new SendFriendApplyInfoTask();
                task.SetParameter();

                _ = StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
                {
                    FriendScript.SetMissionPeriod(task.MissionSchedule);
                    FriendScript.SetApplyPlayerList();
                }));
            }
        }

        public void ApplyReceivedButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.APPLY_RECEIVED;

            ClickCommon();

            if(FriendScript.isGetServerData(Friend.CATEGORY.APPLY_RECEIVED))
            {
                FriendScript.SetApplyRecivedPlayerList();
            }
            else
            {
                //通信
                ReceiveFriendApplyInfoTask task = new ReceiveFriendApplyInfoTask();
                task.SetParameter();

                _ = StartCoroutine(Toolbox.NetworkManager.Connect(task, (code) =>
                {
                    FriendScript.SetMissionPeriod(task.MissionSchedule);
                    FriendScript.SetApplyRecivedPlayerList();
                }));
            }
        }

        public void BattleButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.BATTLE_PLAYER;

            ClickCommon();

            if(FriendScript.isGetServerData(Friend.CATEGORY.BATTLE_PLAYER))
            {
                // The cached path passes Success by hand, matching what the network callback would
                // receive.
                FriendScript.SetBattlePlayerList(NetworkTask.ResultCode.Success);
            }
            else
            {
                //通信
                PlayedTogetherInfoTask task = new PlayedTogetherInfoTask();
                task.SetParameter();

                _ = StartCoroutine(Toolbox.NetworkManager.Connect(task, FriendScript.SetBattlePlayerList));
            }
        }

        public void SearchButtonCallBack()
        {
            FriendScript.ChoiceCategory = Friend.CATEGORY.SEARCH;

            // Search starts no server fetch here; the search view is updated before the shared
            // click handling runs.
            FriendScript.SearchObjectUpdate();

            ClickCommon();
        }

        /// <summary>
        /// Plays the decide sound, reparents the cursor to the button that fired the current NGUI
        /// click and recolours the labels. It relies on UIButton.current, so it is meant to run
        /// inside a button callback.
        /// </summary>
        protected void ClickCommon()
        {
            //効果音
            GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_BTN_DECIDE);

            MenuCursor.transform.parent = UIButton.current.transform;
            MenuCursor.transform.localPosition = Vector3.zero;

            SetButtonColor();
        }

        public void SetButtonColor()
        {
            for(int index = 0; index < ButtonObject.Length; index++)
            {
                UILabel[] labelArray = ButtonObject[index].GetComponentsInChildren<UILabel>();
                // The selected category's button keeps normal text colour; every other button's
                // labels are dimmed to grey.
                if(index == (int)FriendScript.ChoiceCategory)
                {
                    foreach(var label in labelArray)
                    {
                        label.color = LabelDefine.TEXT_COLOR_NORMAL;
                    }
                }
                else
                {
                    foreach(var label in labelArray)
                    {
                        label.color = LabelDefine.TEXT_COLOR_B0B0B0;
                    }
                }
            }
            // Set after the loop so the badge label ends in the normal colour whatever the loop
            // gave it.
            PopLabel.color = LabelDefine.TEXT_COLOR_NORMAL;
        }

        //申請数ポップ
        public void WaitApplyNumberUpdate()
        {
            // A count of zero hides the badge entirely and leaves its text unchanged.
            if(FriendScript.WaitApplyNumber == 0)
            {
                PopLabel.gameObject.SetActive(false);
                return;
            }
            PopLabel.gameObject.SetActive(true);
            int applyNum = FriendScript.WaitApplyNumber;
            string label;
            // Counts above WAIT_POP_MAX are capped: 150 shows "99+", while 42 shows "42" and 99
            // shows "99".
            if(applyNum > WAIT_POP_MAX)
            {
                label = WAIT_POP_MAX.ToString() + "+";
            }
            else
            {
                label = applyNum.ToString();
            }

            PopLabel.text = label;
        }
    }
}
