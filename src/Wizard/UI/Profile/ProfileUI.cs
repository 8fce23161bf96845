/*
 * A profile screen. On open it fetches master-rank history, emblem, degree and profile data, then
 * fills a main page and a class page that nine tabs switch between. onFirstStart builds the top
 * bar, tabs and pages once; onOpen runs Init, which uses a lock counter to wait for network
 * callbacks before showing page 0. Page switches fade the pages through StartTweenAlpha and
 * briefly raise a counted touch blocker. Pages add asset paths to a shared load list, which Final
 * releases on close, and a static flag makes a reopened screen wait for that cleanup to finish.
 */
namespace Wizard.UI.Profile
{
    using Cute;
    using static Cute.Toolbox;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using Wizard.UI.Common;

    public class ProfileUI : UIBase
    {
        [SerializeField]
        public int _activePanelDepth = 15;
        [SerializeField]
        private float _appearTime = 0.1f;
        [SerializeField]
        public ClassWinNumList _classWinNumList;
        [SerializeField]
        private ClassPage _classPage;
        [SerializeField]
        public int _inactivePanelDepth = 13;
        /// <summary>
        /// Asset paths the pages register; Final releases them as one group and then clears the
        /// list.
        /// </summary>
        private List<string> _loadList = new List<string>();
        /// <summary>
        /// A count of outstanding waits. Lock adds one, each network callback subtracts one, and
        /// Init polls it until it falls to zero or below.
        /// </summary>
        private int _lockCnt;
        [SerializeField]
        private MainPage _mainPage;
        private const int MAIN_PAGE_NO = 0;
        [SerializeField]
        private float _disappearTime = 0.05f;
        /// <summary>
        /// The number of pending blocker timers. The touch blocker stays visible until every timer
        /// has expired.
        /// </summary>
        private int _preventTouchActiveCnt;
        [SerializeField]
        private GameObject _preventTouchObject;
        private ProfileTask _profileTask;
        private const int PAGE_NO_ONSTART = 0;
        /// <summary>
        /// Static, so it is shared by all instances. It stays true while Final runs, and Init waits
        /// on it so a reopened screen does not start before the old cleanup ends.
        /// </summary>
        private static bool s_isFinalizing;
        [SerializeField]
        private TabList _tabList;

        private void ActivatePreventTouch(float time)
        {
            // A time of zero or less neither raises the blocker nor schedules its removal.
            if (time > 0f)
            {
                this._preventTouchActiveCnt++;
                // Each call schedules its own decrement. For two switches 0.05s apart with 0.1s
                // each, the count goes 1, 2, then 1, and the blocker hides only when it reaches 0.
                base.Invoke("InactivatePreventTouch", time);
                if (!this._preventTouchObject.activeSelf)
                {
                    this._preventTouchObject.SetActive(true);
                }
            }
        }

        public void AddToLoadList(string path)
        {
            this._loadList.Add(path);
        }

        public void AddToLoadList(List<string> pathList)
        {
            this._loadList.AddRange(pathList);
        }

        private void ChangePage(int pageNo, bool isAnimate)
        {
            // Choosing the page already shown does nothing, so PrevPageNo keeps its value.
            if (this.DispPageNo != pageNo)
            {
                this.PrevPageNo = this.DispPageNo;
                this.DispPageNo = pageNo;
                // Page 0 shows the main page; any other number activates the class page, which
                // receives the page number.
                bool isActivate = pageNo == 0;
                this._mainPage.SetActive(isActivate, isAnimate, this.PrevPageNo, this.DispPageNo);
                this._classPage.SetActive(!isActivate, isAnimate, this.PrevPageNo, this.DispPageNo);
                // The blocker covers the longer of the two fades, which is 0.1s with the default
                // values.
                this.ActivatePreventTouch(Mathf.Max(this._appearTime, this._disappearTime));
            }
        }

        private void CommonError_GetMasterMenuInfo()
        {
            this.IsGotMasterMenuInfo = false;
            this.Unlock();
        }

        private void CreateTab()
        {
            // Creates nine tabs: index 0 is "Main(Clone)" and 1–8 are "Class_1(Clone)" to
            // "Class_8(Clone)", with sprites "class_tab_00" to "class_tab_08".
            for (int i = 0; i < 9; i++)
            {
                bool isMain = i == 0;
                // This per-iteration copy gives each lambda its own index instead of sharing the
                // loop variable.
                int newIdx = i;
                string tabName = (isMain ? "Main" : ("Class_" + i)) + "(Clone)";
                this._tabList.AddTab(g => this.ChangePage(newIdx, true), "class_tab_" + i.ToString("00")).name = tabName;
            }
        }

        private IEnumerator Final()
        {
            s_isFinalizing = true;
            GameMgr.GetIns().GetSoundMgr().StopVoiceAll(0.5f);
            Cute.Toolbox.ResourcesManager.RemoveAssetGroup(this._loadList);
            this._loadList.Clear();
            // The pages are finalized one after the other, and base.onClose runs only after both
            // have finished.
            yield return this._mainPage.Final();
            yield return this._classPage.Final();
            s_isFinalizing = false;
            base.onClose();
        }

        private void InactivatePreventTouch()
        {
            int preventTouchActiveCnt = this._preventTouchActiveCnt - 1;
            this._preventTouchActiveCnt = preventTouchActiveCnt;
            if ((preventTouchActiveCnt <= 0) && this._preventTouchObject.activeSelf)
            {
                this._preventTouchObject.SetActive(false);
            }
        }

        private IEnumerator Init()
        {
            while (!Global.IS_LOAD_ALLDONE)
            {
                yield return null;
            }
            // Waits out any Final still running from a previous close.
            while (s_isFinalizing)
            {
                yield return null;
            }
            yield return base.StartCoroutine(MasterResetMonthTask.MasterReset());
            this.IsGotMasterMenuInfo = false;
            if (this.IsOpenMasterMenu())
            {
                RankingMasterMyHistoriesTask task = new RankingMasterMyHistoriesTask(RankingMasterMyHistoriesTask.FormatType.Default);
                // Popups are suppressed, so any failure reaches only the callbacks below, which
                // clear IsGotMasterMenuInfo.
                task.SkipCuteTimeOutPopup();
                task.SkipCuteHttpStatusErrorPopup();
                task.SkipAllCuteResultCodeCheckErrorPopup();
                base.StartCoroutine(Toolbox.NetworkManager.Connect(task, new Action<NetworkTask.ResultCode>(this.OnSuccess_GetMasterMenuInfo), new Action<NetworkTask.ResultCode>(this.OnFailure_GetMasterMenuInfo), new Action<int>(this.OnError_GetMasterMenuInfo), true, false, true, true));
                // The lock is released by whichever success, failure or error callback runs.
                this.Lock();
                while (this.IsLocked())
                {
                    yield return null;
                }
            }
            yield return base.StartCoroutine(Toolbox.NetworkManager.Connect(new EmblemInfoTask()));
            yield return base.StartCoroutine(Toolbox.NetworkManager.Connect(new DegreeInfoTask()));
            bool finish = false;
            this._profileTask = new ProfileTask();
            // Only the success callback sets finish, so the wait below continues until the profile
            // request succeeds.
            base.StartCoroutine(Toolbox.NetworkManager.Connect(this._profileTask, delegate (NetworkTask.ResultCode x) {
                finish = true;
            }, null, null, true, false, true, true));
            while (!finish)
            {
                yield return null;
            }
            this._tabList.Reset();
            this._classWinNumList.Init();
            this._mainPage.Init(this._profileTask);
            this._classPage.Init();
            // A second wait, so any lock taken during the page Init calls is released before a
            // page is shown.
            while (this.IsLocked())
            {
                yield return null;
            }
            // Setting both values to -1 makes ChangePage(0) differ from the current page, so it
            // always applies.
            this.PrevPageNo = this.DispPageNo = -1;
            this.ChangePage(0, false);
            UIManager.GetInstance().OnReadyViewScene(true, null, null);
        }

        public bool IsOpenMasterMenu()
        {
            // True if the player holds master rank in either Rotation or Unlimited.
            return (PlayerStaticData.IsMasterRank(Format.Rotation) || PlayerStaticData.IsMasterRank(Format.Unlimited));
        }

        public override bool IsUseCommonBackground()
        {
            return true;
        }

        public void Lock()
        {
            this._lockCnt++;
        }

        private bool IsLocked()
        {
            return (this._lockCnt > 0);
        }

        private void OnError_GetInfo(int code)
        {
            this.Unlock();
        }

        private void OnError_GetMasterMenuInfo(int code)
        {
            this.CommonError_GetMasterMenuInfo();
        }

        private void OnFailure_GetInfo(NetworkTask.ResultCode code)
        {
            this.Unlock();
        }

        private void OnFailure_GetMasterMenuInfo(NetworkTask.ResultCode code)
        {
            this.CommonError_GetMasterMenuInfo();
        }

        public override void onFirstStart()
        {
            this.IsShowFooterMenu = true;
            UIManager.ChangeViewSceneParam viewSceneParam = new UIManager.ChangeViewSceneParam();
            viewSceneParam.MyPageMenuIndex = 6;
            // The top bar is placed on the "MyPage" layer.
            UIManager.GetInstance().CreateTopBar(base.gameObject, Data.SystemText.Get("OtherTop_0001"), UIManager.ViewScene.MyPage, true, viewSceneParam, false).gameObject.layer = LayerMask.NameToLayer("MyPage");
            this.CreateTab();
            this._classWinNumList.Create();
            this._mainPage.Create(this);
            this._classPage.Create(this);
            base.onFirstStart();
        }

        private void OnSuccess_GetInfo(NetworkTask.ResultCode code)
        {
            this.Unlock();
        }

        private void OnSuccess_GetMasterMenuInfo(NetworkTask.ResultCode code)
        {
            // True only when the history data exists and entry 0 or entry 1 has at least one
            // ranking history.
            this.IsGotMasterMenuInfo = (Data.RankingMasterMyHistories != null) && ((Data.RankingMasterMyHistories[0].rankingHistories.Count > 0) || (Data.RankingMasterMyHistories[1].rankingHistories.Count > 0));
            this.Unlock();
        }

        protected override void onClose()
        {
            // Cleanup runs as a coroutine on the UIManager instance rather than on this screen.
            UIManager.GetInstance().StartCoroutine(this.Final());
        }

        protected override void onOpen()
        {
            base.onOpen();
            base.StartCoroutine(this.Init());
        }

        public bool IsGotMasterMenuInfo { get; private set; }

        public int PrevPageNo { get; private set; }

        public int DispPageNo { get; private set; }

        public void RemoveFromLoadList(string path)
        {
            this._loadList.Remove(path);
        }

        public void RemoveFromLoadList(List<string> pathList)
        {
            // List.Remove deletes only the first match, so a path added twice survives a single
            // removal.
            for (int i = 0; i < pathList.Count; i++)
            {
                this.RemoveFromLoadList(pathList[i]);
            }
        }

        public float StartTweenAlpha(TweenAlpha ta, bool isAppear, bool isAnimate)
        {
            // When animated, the page fades from 0 to 1 over _appearTime, or from 1 to 0 over
            // _disappearTime.
            if (isAnimate)
            {
                ta.from = isAppear ? 0f : 1f;
                ta.to = isAppear ? 1f : 0f;
                ta.duration = isAppear ? this._appearTime : this._disappearTime;
            }
            else
            {
                // When not animated, from and to are set to the target value with zero duration,
                // so the alpha jumps at once.
                ta.to = ta.from = isAppear ? 1f : 0f;
                ta.duration = 0f;
            }
            ta.ResetToBeginning();
            ta.PlayForward();
            // The duration is returned so callers can wait for the fade to finish.
            return ta.duration;
        }

        public void Unlock()
        {
            this._lockCnt--;
        }
    }
}
