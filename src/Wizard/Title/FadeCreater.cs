/*
 * Fades the title screen out and, once the fade has closed, opens the in-scene loading display and
 * marks the step finished. The title start sound plays only when the ResourceDownloader reports
 * IsDownloaded as false.
 */
using UnityEngine;

namespace Wizard.Title
{
    /// <summary>
    /// フェード生成
    /// </summary>
    public class FadeCreater : ITitleProc
    {
        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }

        private ResourceDownloader _resourceDownloader;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FadeCreater(ResourceDownloader resourceDownloader)
        {
            _resourceDownloader = resourceDownloader;
        }

        public void Start()
        {
            if (!_resourceDownloader.IsDownloaded)
            {
                GameMgr.GetIns().GetSoundMgr().PlaySe(Se.TYPE.SYS_TITLE_START, false);
            }

            UIManager.GetInstance().CreatFadeClose(()=> 
            {
                UIManager.GetInstance().createInSceneLoading(false, false, true, -1);

                // Set inside the fade callback, so GameSetup waits until the fade completes.
                IsFinished = true;
            });
        }
    }
}
