/*
 * Runs the title-screen setup steps one at a time, in a fixed order, as a coroutine. Each
 * ITitleProc is removed from the list, started, and polled once per frame. The driver moves on
 * when the step reports IsFinished and abandons the sequence when it reports IsCanceled. IsRunning
 * stays true until either ending. The single BattleRecovery instance is shared with the later
 * steps that read its result.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cute;
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// ゲーム初期化
    /// NOTE:処理を変えて処理順を変えることはできます
    /// </summary>
    public class GameSetup
    {
        private TemporaryAssetDeleter _temporaryAssetDeleter;
        private UserInfoRequest m_userInfoRequest;
        private ResourceDownloader m_assetDownloader;
        private readonly BattleRecovery _battleRecovery;
        private MonoBehaviour m_coroutineObj;

        public bool IsRunning { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GameSetup(MonoBehaviour coroutineObj)
        {
            m_coroutineObj = coroutineObj;

            _temporaryAssetDeleter = new TemporaryAssetDeleter();
            m_userInfoRequest = new UserInfoRequest(m_coroutineObj);
            m_assetDownloader = new ResourceDownloader(m_coroutineObj);
            _battleRecovery = new BattleRecovery();
        }

        public IEnumerator StartSetup()
        {
            IsRunning = true;

            // Order matters: BattleRecovery must precede MasterInitializer, StoryRecovery and
            // NextSceneSwitcher, and the downloader must precede FadeCreater.
            List<ITitleProc> procList = new List<ITitleProc>()
            {
                new TraceLogSender(),
                _temporaryAssetDeleter,
                new ResourceDBBreakCheck(),
                m_userInfoRequest,
                new VideoHostingTitleProc(),
                new UserNameInput(m_coroutineObj),
                new SocialAchievementSignIn(),
                m_assetDownloader,
                _battleRecovery,
                new RoomRecovery(),
                new FadeCreater(m_assetDownloader),
                new MasterInitializer(m_coroutineObj, _battleRecovery),
                new MasterDataChecker(m_coroutineObj),
                new GameSettingsInitializer(m_coroutineObj),
                new SaveDataFirstSetting(m_coroutineObj),
                new StoryRecovery(m_coroutineObj, _battleRecovery),
                new NextSceneSwitcher(m_coroutineObj.gameObject, m_coroutineObj, _battleRecovery)
            };

            ITitleProc currentProc = null;
            while (true)
            {
                if (currentProc == null)
                {
                    currentProc = procList.FirstOrDefault();
                    if (currentProc == null)
                    {
                        IsRunning = false;
                        yield break;
                    }

                    procList.Remove(currentProc);

                    // A step already marked finished is skipped without calling Start. Every step
                    // costs at least one frame, because the yield below runs even when Start
                    // finishes the step immediately.
                    if (!currentProc.IsFinished)
                    {
                        currentProc.Start();
                    }
                }

                if (currentProc.IsFinished)
                {
                    currentProc = null;
                }
                else if (currentProc.IsCanceled)
                {
                    IsRunning = false;
                    yield break;
                }
                yield return null;
            }
        }
    }
}
