using System.Collections;

namespace Wizard
{
    public static partial class ScenarioTemporaryVoice
    {
        /// <summary>
        /// Downloads the scenario's temporary voices when it needs any; the caller waits on the
        /// coroutine itself rather than on a callback.
        /// </summary>
        public static IEnumerator DownloadCoroutine(DownloadInfo downloadInfo)
        {
            yield return DownloadCoroutine(downloadInfo, () => { });
        }
    }
}
