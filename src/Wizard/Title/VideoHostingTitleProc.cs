/*
 * A title step for video hosting. When recording or publishing was active or auto-stopped, it
 * shows a privacy dialog, clears the saved flags, re-enables that mode and creates the title HUD.
 * It finishes when that dialog closes, or at once if neither case applies. It never reports
 * cancellation.
 */
using UnityEngine;
using Wizard;

namespace Wizard.Title
{
    public class VideoHostingTitleProc : ITitleProc
    {

        #region Properties
        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }
        #endregion

        #region Public Methods
        public void Start()
        {
            // Recording is checked first and returns early, so when both cases apply only the
            // recording dialog is shown.
            if ( VideoHostingUtil.IsAutoStopRecording() || VideoHostingUtil.GetOptionFlagFromPlayerPrefs( VideoHostingUtil.Option.IsRecording ) )
            {
                VideoHostingUtil.CreateDialogPrivacyAutoStopRecordingTitle( _OnClose );
                // Clearing these saved flags means the flags alone no longer send a later Start
                // into this branch.
                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.AutoStopRecording, false );
                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsRecording, false );
                VideoHostingUtil.SetRecordModeEnable(true);
                VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Title);
                UIManager.GetInstance().GetVideoHostingHUD().SetReqInitFromSystem(true);
                return;
            }
            if (VideoHostingUtil.IsAutoPausePublishing() || VideoHostingUtil.GetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsPublishing))
            {
                VideoHostingUtil.CreateDialogPrivacyAutoPausePublishingTitle(_OnClose);
                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.AutoPausePublishing, false);
                VideoHostingUtil.SetOptionFlagFromPlayerPrefs(VideoHostingUtil.Option.IsPublishing, false);
                VideoHostingUtil.SetPublishModeEnable(true);
                VideoHostingUtil.CheckAndCreateHUD(VideoHostingUtil.HUDScene.Title);
                UIManager.GetInstance().GetVideoHostingHUD().SetReqInitFromSystem(true);
                return;
            }
            IsFinished = true;
        }
        #endregion

        #region Private Methods
        void _OnClose()
        {
            IsFinished = true;
        }
        #endregion
    }
}
