/*
 * Finishes immediately only when AssetManager reports no resource database error. With an error,
 * IsFinished stays false and GameSetup keeps waiting on this step.
 */
using static Cute.Toolbox;

namespace Wizard.Title
{
    public class ResourceDBBreakCheck : ITitleProc
    {
        public bool IsFinished { get; private set; }
        public bool IsCanceled { get { return false; } }


        private ResourceDownloader _resourceDownloader;

        public ResourceDBBreakCheck()
        {
        }

        public void Start()
        {
            if (!AssetManager.IsResourceDataBaseError) { this.IsFinished = true; }
        }
    }
}
